/*
 * Report block of general job and vehicle information, built the same way as the connection block.
 * The constructor turns thirteen optional strings into an ordered array of label and value pairs.
 * These cover the performing company, full name, phone, work time and number, terminal id, owner,
 * gosNumber, SIM, brand, model, vehicle type and comment. Omitted arguments default to empty
 * strings, so all thirteen rows are present after construction.
 */
namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class GeneralInformationBlock
    {
        private Info[] _infos;

        public Info[] Infos { get => _infos; set => _infos = value; }

        public GeneralInformationBlock(string performingСompany = "", string fullName = "", string phoneNumber = "",
            string workTime = "", string workNumber = "", string terminalId = "",
            string owningСompany = "", string gosNumber = "", string simNumber = "",
            string brand = "", string model = "", string vehicleType = "", string comment = "")
        {
            // Labels are fixed Russian captions paired by position with the arguments. A null
            // passed explicitly stays null in Value rather than becoming empty.
            Infos = new[] {
                new Info{ Name = "Выполняющая организация", Value = performingСompany},
                new Info{ Name = "ФИО", Value = fullName},
                new Info{ Name = "Номер телеофона заказчика", Value =  phoneNumber},
                new Info{ Name = "Время работ на объекте", Value =  workTime},
                new Info{ Name = "Рабочий номер объекта", Value =  workNumber},
                new Info{ Name = "ID терминала", Value =  terminalId},
                new Info{ Name = "Владелец терминала", Value = owningСompany},
                new Info{ Name = "Гос номер ТС", Value =  gosNumber},
                new Info{ Name = "Номер SIM-карты", Value =  simNumber},
                new Info{ Name = "Марка ТС", Value =  brand},
                new Info{ Name = "Модель ТС", Value =  model},
                new Info{ Name = "Тип ТС", Value =  vehicleType},
                new Info{ Name = "Комментарий от заказчика", Value =  comment},
            };
        }
    }
}
