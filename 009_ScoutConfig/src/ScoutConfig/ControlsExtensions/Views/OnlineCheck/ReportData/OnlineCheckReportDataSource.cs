/*
 * Gathers every section of the online-check report into one object: general and connection info
 * rows, the discrete, analog, digital and CAN sensor blocks, and a custom block that has an extra
 * horizon list.
 */
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class OnlineCheckReportDataSource
    {
        public GeneralInformationBlock GeneralInformation { get; set; }
        public ConnectionSettingsBlock ConnectionSettings { get; set; }
        public SensorBlock DiscreteSensors { get; set; }
        public SensorBlock AnalogSensors { get; set; }
        public CustomSensorBlock CustomSensorBlock { get; set; }
        public SensorBlock DigitalSensors { get; set; }
        public SensorBlock Can { get; set; }
    }
}
