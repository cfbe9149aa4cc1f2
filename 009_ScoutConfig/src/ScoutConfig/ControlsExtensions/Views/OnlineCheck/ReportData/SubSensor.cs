/*
 * A nested part of a sensor, with its own number string and setting list.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class SubSensor
    {
        public string Name { get; set; }
        public string SubSensorNumber { get; set; }
        public SensorSetting[] SubSensorSetting { get; set; }
    }
}
