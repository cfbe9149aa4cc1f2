/*
 * Defines the general-information section of the online-check report and the Info name/value row
 * that this section and the connection-settings section both use. The constructor turns its
 * thirteen string arguments into thirteen rows with fixed Russian labels, covering who did the
 * work and when, the terminal and SIM card, and the vehicle. The rows are held in a public
 * settable array, so callers may replace the whole list after construction.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class GeneralInformationBlock
    {
         public Info[] Infos { get; set; }

         /// <summary>
         /// Defaults are empty strings, so any field left out shows as a blank row. The "С" in
         /// performingСompany and owningСompany is a Cyrillic letter, which matters when searching
         /// for or passing these parameters by name.
         /// </summary>
         public GeneralInformationBlock(string performingСompany = "",
                                       string fullName = "",
                                       string phoneNumber = "",
                                       string workTime = "",
                                       string workNumber = "",
                                       string terminalId = "",
                                       string owningСompany = "",
                                       string gosNumber = "",
                                       string simNumber = "",
                                       string brand = "",
                                       string model = "",
                                       string vehicleType = "",
                                       string comment = "")
         {
             // Array order is the display order, and each argument maps to exactly one row, so
             // adding a field means adding both a parameter and a row here.
             Infos = new[]
             {
                 new Info
                 {
                     Name = "Компания-исполнитель работ",
                     Value = performingСompany
                 },
                 new Info
                 {
                     Name = "ФИО монтажника",
                     Value = fullName
                 },

                 new Info
                 {
                     Name = "Контактный телефон",
                     Value = phoneNumber
                 },

                 new Info
                 {
                     Name = "Дата и время выполнения работ",
                     Value = workTime
                 },

                 new Info
                 {
                     Name = "№ заявки/работы",
                     Value = workNumber
                 },

                 new Info
                 {
                     Name = "ID терминала",
                     Value = terminalId
                 },

                 new Info
                 {
                     Name = "Компания-владелец ТС",
                     Value = owningСompany
                 },

                 new Info
                 {
                     Name = "Гос. номер ТС",
                     Value = gosNumber
                 },

                 new Info
                 {
                     Name = "№ сим-карты",
                     Value = simNumber
                 },

                 new Info
                 {
                     Name = "Марка ТС",
                     Value = brand
                 },

                 new Info
                 {
                     Name = "Модель ТС",
                     Value = model
                 },

                 new Info
                 {
                     Name = "Тип ТС",
                     Value = vehicleType
                 },

                 new Info
                 {
                     Name = "Общий комментарий по работе",
                     Value = comment
                 }
             };
         }
    }

    /// <summary>
    /// A single labelled value: Name is the display label and Value is the text shown beside it.
    /// Neither is validated.
    /// </summary>
    public class Info
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
