/*
 * Backs the DVR panel: camera commands fetch a snapshot for a camera number in the background,
 * decode it into a frozen BitmapSource and report progress through Status. GetCamPict disables the
 * camera buttons and shows the status first, runs LuaAdapter.Instance.LuaGetSnapshot on a task,
 * then in the continuation decodes the bytes, re-enables the buttons and sets a success or error
 * status. Pictures, SelectedPicture and SavePicture are exposed for binding alongside this
 * snapshot state.
 */
using System;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using ScoutConfig.Common.MVVM;
using ScoutConfig.StandManagerPanel;
using System.Windows;


namespace ScoutConfig.ControlsExtensions.Views.DvrSettingsView.ViewModel
{
    public class DvrSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field of IsEnableCamButtons; writing it directly skips the change notification
        /// the property raises.
        /// </summary>
        public bool _isEnableCamButtons;
       
        private BitmapSource _bitmapSource;
       
        public DelegateCommand<object> GetCamPict1 { get; set; }
        public DelegateCommand<object> GetCamPict2 { get; set; }
        public DelegateCommand<object> GetCamPict3 { get; set; }
        public DelegateCommand<object> GetCamPict4 { get; set; }
        public DelegateCommand<object> SavePicture { get; set; }
        
        public ObservableCollection<PictureInfo> Pictures { get; set; }
        public PictureInfo SelectedPicture { get; set; }
        
        private bool _isVisibleStatus { get; set; }
        
        public bool IsVisibleStatus
        {
            get { return _isVisibleStatus; }
            set
            {
                _isVisibleStatus = value;
                OnPropertyChanged("IsVisibleStatus");
            }
        }

        private string _status { get; set; }
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        
        public bool IsEnableCamButtons
        {
            get { return _isEnableCamButtons; }
            set
            {
                _isEnableCamButtons = value;
                OnPropertyChanged("IsEnableCamButtons");
            }
        }
        
        public DvrSettingsViewModel()
        {
            // All four camera commands share one handler and can always execute; the camera number
            // comes from the command parameter, not from which command fired.
            GetCamPict1 = new DelegateCommand<object>(GetCamPict, p => true);
            GetCamPict2 = new DelegateCommand<object>(GetCamPict, p => true);
            GetCamPict3 = new DelegateCommand<object>(GetCamPict, p => true);
            GetCamPict4 = new DelegateCommand<object>(GetCamPict, p => true);
            SavePicture = new DelegateCommand<object>(SaveCamPict, p => true);
            Pictures = new ObservableCollection<ControlsExtensions.Views.DvrSettingsView.PictureInfo>();
            // Buttons start enabled and the status line hidden until the first request.
            IsEnableCamButtons = true;
            IsVisibleStatus = false;
        }

        public BitmapSource BitmapSource
        {
            get { return _bitmapSource; }
            set
            {
                _bitmapSource = value;
                OnPropertyChanged("BitmapSource");
            }
        }
      
        #region Method GetCamPict(object)

        private void GetCamPict(object parameter)
        {
            // Buttons are disabled before the request so another snapshot can't be started until
            // the continuation re-enables them.
            IsEnableCamButtons = false;
            IsVisibleStatus = true;
            this.Status = "Статус: в обработке...";

            // Convert.ToByte accepts the parameter as a number or numeric string, e.g. a XAML
            // CommandParameter of "2" gives camera 2.
            byte camNumber = Convert.ToByte(parameter);
            byte[] imageBytes = null;

            Task.Factory.StartNew(() =>
                                       {
                                           imageBytes = LuaAdapter.Instance.LuaGetSnapshot(camNumber);
                                       }).
                           ContinueWith((t) =>
                                            {
                                                // The continuation runs whether the fetch succeeded
                                                // or threw; after a throw imageBytes is still null,
                                                // LoadImage returns null and the Length check
                                                // throws, so the catch sets the error status and
                                                // restores the buttons.
                                                try
                                                {
                                                    BitmapSource = LoadImage(imageBytes);
                                                    IsEnableCamButtons = true;
                                                    // An empty array decodes to a null image yet still
                                                    // counts as a completed call, so it is reported with
                                                    // the error status rather than success.
                                                    if (imageBytes.Length == 0)
                                                    {
                                                        this.Status = "Статус: произошла ошибка. Попробуйте еще раз.";
                                                    }
                                                    else
                                                    {
                                                        this.Status = "Статус: успешно";
                                                    }
                                                }
                                                catch
                                                {
                                                    this.Status = "Статус: Произошла ошибка. Попробуйте еще раз.";
                                                    IsEnableCamButtons = true;
                                                }

                                            });
        }
        #endregion

        /// <summary>
        /// Decodes encoded image bytes into a bitmap held fully in memory; null or empty input
        /// gives null instead of throwing.
        /// </summary>
        private static BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            var image = new BitmapImage();
            using (var mem = new MemoryStream(imageData))
            {
                mem.Position = 0;
                image.BeginInit();
                // PreservePixelFormat keeps the stored pixel format instead of letting WPF convert
                // it.
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            // Freezing makes the bitmap read-only and readable from other threads; the
            // continuation in GetCamPict runs on a pool thread, so the UI thread can still use the
            // image it assigns.
            image.Freeze();
            return image;
        }

        private void SaveCamPict(object parameter)
        {

        }

    }
}
