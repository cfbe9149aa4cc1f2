using System;
using System.Windows;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.SharedClasses;
using System.Windows.Media.Imaging;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    // 009 holds the built StatusImageConverter; this copy stays out of the build.
#if OLDER_VERSION_004
    [ValueConversion(typeof(Byte), typeof(BitmapImage))]
    public class StatusImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            // Same code extraction as the small icon converter. Other values fall back to code 0,
            // giving unit_state_0.png.
            Byte code = value is Byte ? (Byte)value : value is DataPackExtension ? (((DataPackExtension)value).Pack is StatusPack ? ((StatusPack)((DataPackExtension)value).Pack).ImageCode : (Byte)0) : (Byte)0;
            return new BitmapImage(new Uri(String.Format("Resources/ico/unit_state_{0}.png", code), UriKind.Relative));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
#endif
    [ValueConversion(typeof(Scout.MT600.EventLog.EventErrorState), typeof(String))]
    public class EventErrorStateToStringConverter : IValueConverter
    {
        /// <summary>
        /// Returns an image even though the declared target is String. States outside the four
        /// listed get the gray icon. Values that are not an EventErrorState give null.
        /// Critical, Warning and Fixed are states of another version of the event log; here only
        /// Error has its own icon.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Scout.MT600.EventLog.EventErrorState)
            {
                switch ((Scout.MT600.EventLog.EventErrorState)value)
                {
#if OTHER_VERSION
                    case Scout.MT600.EventLog.EventErrorState.Critical:
                        return new BitmapImage(new Uri("Resources/ico/red.png"));
#endif
                    case Scout.MT600.EventLog.EventErrorState.Error:
                        return new BitmapImage(new Uri("Resources/ico/orange.png", UriKind.Relative));
#if OTHER_VERSION
                    case Scout.MT600.EventLog.EventErrorState.Warning:
                        return new BitmapImage(new Uri("Resources/ico/yellow.png"));
                    case Scout.MT600.EventLog.EventErrorState.Fixed:
                        return new BitmapImage(new Uri("Resources/ico/checked.png"));
#endif
                    default:
                        return new BitmapImage(new Uri("Resources/ico/gray.png", UriKind.Relative));
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns false for any target type other than bool. A null value throws on the cast.
            if (targetType != typeof(Boolean)) return false;
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns Collapsed for any target type other than Visibility. True hides the element
            // and false shows it.
            if (targetType != typeof(Visibility)) return Visibility.Collapsed;
            return ((bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException(); 
        }
    }
}
