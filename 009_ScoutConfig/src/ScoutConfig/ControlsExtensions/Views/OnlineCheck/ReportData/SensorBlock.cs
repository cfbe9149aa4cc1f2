/*
 * Wraps a single array of sensors as one report section.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class SensorBlock
    {
        public Sensor[] Sensors { get; set; }
    }
}
