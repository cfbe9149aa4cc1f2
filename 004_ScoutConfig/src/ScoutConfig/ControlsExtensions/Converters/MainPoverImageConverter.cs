/*
 * Maps a data pack's reading to one of two voltage icons for one-way bindings, and returns null
 * when the bound value is not a DataPackExtension.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using ScoutConfig.Terminal;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Media.Imaging;

	[ValueConversion(typeof(DataPackExtension), typeof(BitmapImage))]
	public class MainPoverImageConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var converter = value as DataPackExtension;
			if (converter != null) {
				var dataType = converter.Pack.DataType;
				// The reading is SourceValue if set, else Value, else 0, multiplied by the data
				// type's Factor; for example, Value 120 with Factor 0.1 gives 12.0.
				var val = (converter.SourceValue ?? converter.Value ?? 0) * dataType.Factor;
				Uri resourceUri = new Uri("/ScoutConfig;component/Resources/small/Voltage0_small.png", UriKind.Relative);
				// The bounds 4.5, 5.5, 10.5, 15.0 and 21 are inclusive and 27 is not, so 12.0
				// falls in the middle band and gets the second icon.
				if ((val >= 4.5 && val <= 5.5) || (val >= 10.5 && val <= 15.0) || (val >= 21 && val < 27)) {
					resourceUri = new Uri("/ScoutConfig;component/Resources/small/Voltage_small.png", UriKind.Relative);
				}

				BitmapImage resourceUriImage = new BitmapImage(resourceUri);
				return resourceUriImage;
			} else {
				return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
