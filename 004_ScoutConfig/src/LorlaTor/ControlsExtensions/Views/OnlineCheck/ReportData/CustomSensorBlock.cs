/*
 * Report block holding two sensor arrays, HorizonSensors and Sensors; both are null until
 * assigned.
 */
namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class CustomSensorBlock
    {
        private Sensor[] _horizonSensors;
        private Sensor[] _sensors;

        public Sensor[] HorizonSensors { get => _horizonSensors; set => _horizonSensors = value; }
        public Sensor[] Sensors { get => _sensors; set => _sensors = value; }
    }
}
