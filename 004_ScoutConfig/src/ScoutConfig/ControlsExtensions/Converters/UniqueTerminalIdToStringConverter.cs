/*
 * Formats a terminal id for display according to the MainWindowFormType passed as the converter
 * parameter. Local and Server each pick one id field, while Emulator and other values use
 * ToString.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using Scout.Common.Libraries.Data;
	using ScoutConfig.SharedClasses;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	[ValueConversion(typeof(UniqueTerminalId), typeof(string))]
	public class UniqueTerminalIdToStringConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A value that is not an id, or a missing parameter, passes through unchanged. A
			// string parameter makes the cast below throw.
			if (value is UniqueTerminalId && parameter != null) {
				switch ((MainWindowFormType)parameter) {
					case MainWindowFormType.Local:
						// Номер при создании. Упрощенка.
						return ((UniqueTerminalId)value).NetNumber;
					case MainWindowFormType.Server:
						// Серийный Ид.
						return ((UniqueTerminalId)value).SerialId;
					case MainWindowFormType.Emulator:
						return ((UniqueTerminalId)value).ToString();
					default:
						return ((UniqueTerminalId)value).ToString();
				}
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
