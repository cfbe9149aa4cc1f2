/*
 * A one-way converter that returns Visible for every input. The value, target type, parameter and
 * culture are never read, and converting back throws NotSupportedException.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using Scout.MT600;
	using ScoutConfig.SharedClasses;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;

	[ValueConversion(typeof(bool), typeof(Visibility))]
	public class DataLogItemToVisibilityConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
