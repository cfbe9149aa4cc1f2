/*
 * Builds the connection-settings section of the online-check report as a fixed, ordered list of
 * label/value rows. It uses the Info row type defined alongside the general-information section.
 * All values come in through the constructor and are stored as given. The Russian labels are
 * fixed, so the section always holds the same ten rows in the same order.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class ConnectionSettingsBlock
    {
        public Info[] Infos { get; set; }

        /// <summary>
        /// Every parameter defaults to an empty string, so an omitted argument gives a row with a
        /// blank value rather than null; an explicit null is stored unchanged.
        /// </summary>
        public ConnectionSettingsBlock(string ipAddress1 = "",
                                       string port1 = "",
                                       string ipAddress2 = "",
                                       string port2 = "",
                                       string ipAddress3 = "",
                                       string port3 = "",
                                       string firmware = "",
                                       string status = "",
                                       string satelliteCount = "",
                                       string detailing = "")
        {
            // Rows are positional. All three port rows carry the identical label, so only a port
            // row's place right after its server address row shows which server it belongs to, and
            // reordering would mismatch them.
            Infos = new[]
            {
                new Info
                {
                    Name = "IP Адрес (сервер 1)",
                    Value = ipAddress1
                },
                new Info
                {
                    Name = "Порт",
                    Value = port1
                },

                new Info
                {
                    Name = "IP Адрес (сервер 2)",
                    Value = ipAddress2
                },

                new Info
                {
                    Name = "Порт",
                    Value = port2
                },

                new Info
                {
                    Name = "IP Адрес (сервер 3)",
                    Value = ipAddress3
                },

                new Info
                {
                    Name = "Порт",
                    Value = port3
                },

                new Info
                {
                    Name = "Прошивка",
                    Value = firmware
                },

                new Info
                {
                    Name = "Статус подключения к серверу",
                    Value = status
                },

                new Info
                {
                    Name = "Видимость спутников",
                    Value = satelliteCount
                },

                new Info
                {
                    Name = "Детализация",
                    Value = detailing
                }
            };
        }
    }
}
