namespace ScoutConfig.ControlsExtensions.Converters {
	using Scout.MT600.Packs.DataPacks;
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Media.Imaging;

	[ValueConversion(typeof(StateBytePack), typeof(BitmapImage))]
	public class IgnitionImageConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var converter = value as StateBytePack;
			if (converter != null) {
				// The raw state byte is cast straight to IgnitionStates. Only Wait gets its own
				// icon. Wait is a state of another version of the protocol; here On gets that icon.
				var val = converter.State;
				Uri resourceUri = new Uri("/ScoutConfig;component/Resources/small/AC0_small.png", UriKind.Relative);
				switch ((IgnitionPack.IgnitionStates)val) {
#if OTHER_VERSION
					case IgnitionPack.IgnitionStates.Wait:
#else
					case IgnitionPack.IgnitionStates.On:
#endif
						resourceUri = new Uri("/ScoutConfig;component/Resources/small/ACP_small.png", UriKind.Relative);
						break;
					// Every other state, including values with no named member, shows the off
					// icon.
					default: // Off:
						resourceUri = new Uri("/ScoutConfig;component/Resources/small/AC0_small.png", UriKind.Relative);
						break;
				}

				// A new BitmapImage is built on every conversion. The URI is a pack path into the
				// ScoutConfig assembly's resources.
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
