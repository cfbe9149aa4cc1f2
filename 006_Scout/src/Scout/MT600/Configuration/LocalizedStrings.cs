namespace Scout.MT600.Configuration
{
	/// <summary>
	/// Format strings of the errors that reading and writing settings report.
	/// </summary>
	public static class LocalizedStrings
	{
		/// <summary>{0}: the wire parameter.</summary>
		public const string LOCSTRFRM_WireParameterParsingError2 = "Error parsing the wire parameter {0}";

		/// <summary>{0}: wire, {1}: protocol, {2}: error, {3}: device type, {4}: firmware version.</summary>
		public const string LOCSTRFRM_SensorParametersParsingError = "Error parsing the sensor parameters of wire {0} (protocol {1}): {2}. Device type {3}, firmware {4}";

		/// <summary>{0}: wire, {1}: protocol, {2}: data type, {3}: error, {4}: device type, {5}: firmware version.</summary>
		public const string LOCSTRFRM_SensorParamParsingError = "Error parsing the sensor parameter of wire {0} (protocol {1}, data type {2}): {3}. Device type {4}, firmware {5}";

		public const string LOCSTRFRM_ConstructingNewSettingException = "Error constructing the new settings";

		public const string LOCSTRFRM_ErrorRewriteAppSetting = "Error rewriting the settings";

		/// <summary>{0}: the preference.</summary>
		public const string LOCSTRFRM_PreferenceValueWriteError = "Error writing the value of {0}";

		/// <summary>{0}: the parameter, {1}: the wire.</summary>
		public const string LOCSTRFRM_PortParameterWriteError = "Error writing the parameter {0} of wire {1}";

		/// <summary>{0}: the parameter, {1}: the data type, {2}: the wire.</summary>
		public const string LOCSTRFRM_SensorParameterWriteException = "Error writing the sensor parameter {0} ({1}) of wire {2}";
	}
}
