/*
 * Converts a GDI+ bitmap into a WPF image source by way of a GDI bitmap handle, which is released
 * once WPF has built its copy.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace ScoutConfig.SharedClasses
{
    public static class BitmapExtensions
    {
        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            // GetHbitmap creates a GDI object that the caller must free, so the finally block
            // passes the handle to NativeMethods.DeleteObject even when the conversion throws.
            var handle = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                      handle,
                      IntPtr.Zero,
                      Int32Rect.Empty,
                      System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
            }
            finally { NativeMethods.DeleteObject(handle); }
        }
    }
}
