/*
 * Window that shows one image decoded from raw encoded bytes and lets the user save those same
 * bytes unchanged to a file; null or empty data leaves the image blank and makes saving do
 * nothing.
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

            if ((imageData == null || imageData.Length == 0))
            {
                return;
            }

            var source = new BitmapImage();
            using (var stream = new MemoryStream(imageData))
            {
                source.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the MemoryStream can be
                // disposed as soon as the using block ends.
                source.CacheOption = BitmapCacheOption.OnLoad;
                source.StreamSource = stream;
                source.EndInit();
            }
            source.Freeze();

            imageCamView.Source = source;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            if (_imageDataBytes == null || _imageDataBytes.Length == 0)
                return;

            var sfd = new SaveFileDialog();

            // ShowDialog returns a nullable bool; only an explicit OK writes the file, while
            // cancelling or closing the dialog skips it.
            if (sfd.ShowDialog() == true)
            {
                File.WriteAllBytes(sfd.FileName, _imageDataBytes);
            }
        }
    }
}
