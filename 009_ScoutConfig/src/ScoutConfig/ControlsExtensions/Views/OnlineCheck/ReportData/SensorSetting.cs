/*
 * A name/value pair describing one setting of a sensor or sub-sensor.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class SensorSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
