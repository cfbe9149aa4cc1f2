/*
 * Report block of connection settings. The constructor turns ten optional strings into an ordered
 * array of label and value pairs: three address and port pairs, then firmware, status, satellite
 * count and detailing. Every argument defaults to an empty string, so an omitted value still
 * yields a row with an empty value.
 */
namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class ConnectionSettingsBlock
    {
        private Info[] _infos;

        public Info[] Infos { get => _infos; set => _infos = value; }

        public ConnectionSettingsBlock(string ipAddress1 = "", string port1 = "", string ipAddress2 = "",
            string port2 = "", string ipAddress3 = "", string port3 = "", string firmware = "",
            string status = "", string satelliteCount = "", string detailing = "")
        {
            // Labels are fixed Russian captions paired by position with the arguments, and the
            // array keeps the order written here. A null passed explicitly stays null in Value.
            Infos = new[] {
                new Info{ Name = "IP-адрес 1", Value = ipAddress1},
                new Info { Name = "Порт 1", Value = port1 },
                new Info{ Name = "IP-адрес 2", Value =  ipAddress2},
                new Info { Name = "Порт 2", Value = port2 },
                new Info{ Name = "IP-адрес 3", Value =  ipAddress3},
                new Info { Name = "Порт 3", Value = port3 },
                new Info{ Name = "Прошивка", Value =  firmware},
                new Info{ Name = "Статус", Value =  status},
                new Info{ Name = "Количество спутников", Value =  satelliteCount},
                new Info{ Name = "Детализация", Value =  detailing},
            };
        }
    }
}
