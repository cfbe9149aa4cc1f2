/*
 * Turns a VirtualWorkMode into a small bitmap icon. The image location comes from
 * SharedStaticClass.GetImagePathByWorkMode, and the image is decoded at 24 by 24 pixels.
 */
using System;
using System.Windows.Data;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof (VirtualWorkMode), typeof (System.Windows.Media.Imaging.BitmapImage))]
    public class WorkModeImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Any other value, including null, yields null and no icon.
            if (value is VirtualWorkMode)
            {
                var mode = (VirtualWorkMode) value;
                Uri image = SharedStaticClass.GetImagePathByWorkMode(mode);
                var bitmap = new System.Windows.Media.Imaging.BitmapImage();
                // UriSource and the decode sizes must be set between BeginInit and EndInit, which
                // applies them together when the bitmap is initialised.
                bitmap.BeginInit();
                bitmap.UriSource = image;
                // Setting both decode dimensions forces 24 by 24 regardless of the source aspect
                // ratio and keeps only that small size in memory.
                bitmap.DecodePixelHeight = 24;
                bitmap.DecodePixelWidth = 24;
                bitmap.EndInit();
                return bitmap;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null, so the conversion works one way only.
            return null;
        }
    }
}
