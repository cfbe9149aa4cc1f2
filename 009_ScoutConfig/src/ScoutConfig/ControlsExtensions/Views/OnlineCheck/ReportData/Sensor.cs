/*
 * One reported sensor, with its name, port, current value, a boolean status, its settings and any
 * nested sub-sensors.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class Sensor
    {
        public string Name { get; set; }
        public string Port { get; set; }
        public string Value { get; set; }
        public bool Status { get; set; }
        public SensorSetting[] SensorSetting { get; set; }
        public SubSensor[] SubSensors { get; set; }
    }
}
