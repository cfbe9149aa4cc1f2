/*
 * Turns a modem's server connection state into a site icon: Connecting and Connected get their own
 * images, while NoConnect and any unlisted state show the over icon.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using Scout.MT600.Packs.DataPacks;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Media.Imaging;

	[ValueConversion(typeof(ModemStatePack.ServerConnectState), typeof(BitmapImage))]
	public class ModemConnectionStateImageConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// The value is unboxed straight to ServerConnectState with no type check, so a null
			// value throws instead of yielding null as the other image converters do.
			var val = (ModemStatePack.ServerConnectState)value;
			Uri resourceUri = new Uri("/ScoutConfig;component/Resources/small/Siteover_small.png", UriKind.Relative);
			// States not listed keep the over icon set above, the same as NoConnect.
			switch (val) {
				case ModemStatePack.ServerConnectState.NoConnect:
					resourceUri = new Uri("/ScoutConfig;component/Resources/small/Siteover_small.png", UriKind.Relative);
					break;
				case ModemStatePack.ServerConnectState.Connecting:
					resourceUri = new Uri("/ScoutConfig;component/Resources/small/Siteems_small.png", UriKind.Relative);
					break;
				case ModemStatePack.ServerConnectState.Connected:
					resourceUri = new Uri("/ScoutConfig;component/Resources/small/Sitegood_small.png", UriKind.Relative);
					break;
			}

			// A new BitmapImage is built from the relative pack URI on every call, so each
			// conversion returns a separate image object.
			BitmapImage resourceUriImage = new BitmapImage(resourceUri);

			return resourceUriImage;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
