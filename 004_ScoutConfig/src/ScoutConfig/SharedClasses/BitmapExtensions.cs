/*
 * Converts a GDI+ bitmap into a WPF image source sized to the bitmap's width and height, using a
 * temporary native GDI bitmap handle.
 */
using ScoutConfigNET.UI.Utils;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScoutConfig.SharedClasses
{
    public static class BitmapExtensions
    {
        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            var handle = bitmap.GetHbitmap();
            try
            {
                var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty,
                BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));

                return source;
            }
            finally
            {
                // Runs even when the conversion throws, so the handle from GetHbitmap is always
                // released rather than leaking one GDI object per call.
                NativeMethods.DeleteObject(handle);
            }
        }
    }
}
