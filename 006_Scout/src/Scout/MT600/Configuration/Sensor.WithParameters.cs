namespace Scout.MT600.Configuration
{
	using System.Collections.Generic;

	using Scout.Common.Enums;

	public partial class Sensor
	{
		/// <summary>
		/// A sensor of the given type that keeps the given parameters instead of the defaults.
		/// </summary>
		public Sensor(List<SensorCapability> sensorCapability, DataType dataType, SensorParameters sensorParameters)
			: this(sensorCapability, dataType)
		{
			this.Parameters = sensorParameters.Parameters;
		}
	}
}
