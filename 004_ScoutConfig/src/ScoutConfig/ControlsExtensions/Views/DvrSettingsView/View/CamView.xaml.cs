/*
 * A window that shows one image decoded from raw encoded bytes and lets the user save those same
 * bytes to a file they choose.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace ScoutConfig.ControlsExtensions.Views.DvrSettingsView.View
{
    /// <summary>
    /// Interaction logic for CamView.xaml
    /// </summary>
    public partial class CamView : Window
    {
        public byte[] _imageDataBytes;
        public CamView(byte[] imageData)
        {
            _imageDataBytes = imageData;
            InitializeComponent();

            // Null or empty data leaves the image control blank instead of failing to decode.
            if (imageData != null && imageData.Length > 0)
            {
                BitmapImage camViewImg = new BitmapImage();

                using (MemoryStream ms = new MemoryStream(imageData))
                {
                    ms.Position = 0;
                    camViewImg.BeginInit();
                    camViewImg.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                    // when the using block ends without losing the picture.
                    camViewImg.CacheOption = BitmapCacheOption.OnLoad;
                    camViewImg.UriSource = null;
                    camViewImg.StreamSource = ms;
                    camViewImg.EndInit();

                }
                // Freezing makes the bitmap read-only, which also lets it be used from other
                // threads.
                camViewImg.Freeze();
                imageCamView.Source = camViewImg;
            }
        }


        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            if (_imageDataBytes != null && _imageDataBytes.Length > 0)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                

                if (saveFileDialog.ShowDialog() == true)
                {
                    // Writes the original bytes unchanged, not a re-encoded copy of the displayed
                    // bitmap.
                    File.WriteAllBytes(saveFileDialog.FileName, _imageDataBytes);
                }
            }
        }
    }
}
