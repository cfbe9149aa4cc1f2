/*
 * Top-level data object for the online check report. It groups the general information, the
 * connection settings, the custom sensors and four sensor blocks for discrete, analog, digital and
 * CAN data. With no constructor logic, every block is null until the caller assigns it.
 */
using Scout.MT600.Packs;

namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class OnlineCheckReportDataSource
    {
        private GeneralInformationBlock _generalInformation;
        private ConnectionSettingsBlock _connectionSettings;
        private SensorBlock _discreteSensors;
        private SensorBlock _analogSensors;
        private CustomSensorBlock _customSensorBlock;
        private SensorBlock _digitalSensors;
        /// <summary>
        /// Can uses the same SensorBlock type as the discrete, analog and digital blocks, while
        /// custom sensors use CustomSensorBlock.
        /// </summary>
        private SensorBlock _can;

        public GeneralInformationBlock GeneralInformation { get => _generalInformation; set => _generalInformation = value; }
        public ConnectionSettingsBlock ConnectionSettings { get => _connectionSettings; set => _connectionSettings = value; }
        public SensorBlock DiscreteSensors { get => _discreteSensors; set => _discreteSensors = value; }
        public SensorBlock AnalogSensors { get => _analogSensors; set => _analogSensors = value; }
        public CustomSensorBlock CustomSensorBlock { get => _customSensorBlock; set => _customSensorBlock = value; }
        public SensorBlock DigitalSensors { get => _digitalSensors; set => _digitalSensors = value; }
        public SensorBlock Can { get => _can; set => _can = value; }
    }
}
