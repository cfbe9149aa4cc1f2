/*
 * Groups two sensor lists, HorizonSensors and Sensors, for one report section.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class CustomSensorBlock
    {
        public Sensor[] HorizonSensors { get; set; }
        public Sensor[] Sensors { get; set; }
    }
}
