/*
 * Turns a navigation pack into a GMap.NET PointLatLng taken from its Latitude and Longitude, for
 * one-way bindings only.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using GMap.NET;
	using Scout.MT600.Packs.DataPacks;
	using ScoutConfig.Terminal;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using Telerik.Windows.Controls.Map;

	[ValueConversion(typeof(NaviPack), typeof(Location))]
	public class PackToPointLatLng : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A DataPackExtension is unwrapped to its Pack first, so both the wrapper and a bare
			// NaviPack work; a wrapper holding some other pack type gives null.
			var converter = (value is DataPackExtension) ? ((DataPackExtension)value).Pack as NaviPack : value as NaviPack;
			if (converter != null) {
				return new GMap.NET.PointLatLng(converter.Latitude, converter.Longitude);
			} else {
				return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
