/*
 * Plain data holders nesting sensors: a block holds sensors, and each sensor holds name/value
 * settings plus sub-sensors carrying settings of their own.
 */
using Newtonsoft.Json;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class Sensor
    {
        public string Name { get; set; }
        public string Port { get; set; }
        public string Value { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// Array properties stay null, not empty, until assigned, so callers must check before
        /// iterating.
        /// </summary>
        public SensorSetting[] SensorSetting { get; set; }
        public SubSensor[] SubSensors { get; set; }
    }

    public class SensorBlock
    {
        public Sensor[] Sensors { get; set; }
    }

    public class SensorSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class SubSensor
    {
        public string Name { get; set; }
        public string SubSensorNumber { get; set; }
        /// <summary>
        /// Uses the same name/value setting type as sensors.
        /// </summary>
        public SensorSetting[] SubSensorSetting { get; set; }
    }
}
