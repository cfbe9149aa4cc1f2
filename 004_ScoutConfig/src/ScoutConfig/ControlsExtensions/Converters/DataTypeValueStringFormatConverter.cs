namespace ScoutConfig.ControlsExtensions.Converters {
	using Scout.Common.Enums;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	[ValueConversion(typeof(DataTypesWithCaption), typeof(string))]
	public class DataTypeValueStringFormatConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var converter = value as DataTypesWithCaption;
			if (converter != null) {
				// One zero placeholder per digit of precision is appended after the decimal point, so a precision of 2 gives
				// "#,##0.00". The result is a format string, not a formatted value.
				return "#,##0." + new string('0', System.Convert.ToInt32(converter.Precision));
			}
			else {
				return "";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
