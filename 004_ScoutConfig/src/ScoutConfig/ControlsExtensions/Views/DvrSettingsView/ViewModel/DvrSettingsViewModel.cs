/*
 * A view model for requesting camera pictures and saving them: four camera commands share
 * GetCamPicture and a fifth command calls SavePictureToFile. CanExecute returns true for every
 * command. IsEnableCamButtons starts true and GetCamPicture sets it to false, raising a change so
 * bound buttons follow. Pictures starts as an empty observable collection.
 */
using ScoutConfig.MVVM;
using ScoutConfig.Terminal;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

namespace ScoutConfig.ControlsExtensions.Views.DvrSettingsView.ViewModel
{
    public class DvrSettingsViewModel : ViewModelBase
    {
        public DelegateCommand<object> GetCamPict1 { get; set; }
        public DelegateCommand<object> GetCamPict2 { get; set; }
        public DelegateCommand<object> GetCamPict3 { get; set; }
        public DelegateCommand<object> GetCamPict4 { get; set; }

        public DelegateCommand<object> SavePicture { get; set; }

        public bool _isEnableCamButtons;

        public ObservableCollection<PictureInfo> Pictures { get; set; }
        public PictureInfo SelectedPicture { get; set; }
        public bool IsEnableCamButtons {
            get
            {
                return _isEnableCamButtons;
            }
            set
            {
                _isEnableCamButtons = value;
                // Raising the change lets bound buttons update their enabled state.
                OnPropertyChanged("IsEnableCamButtons");
            }
        }

        public DvrSettingsViewModel()
        {
            // All four camera commands call the same method; the camera is told apart only by the
            // command parameter.
            GetCamPict1 = new DelegateCommand<object>(GetCamPicture, CanExecute);
            GetCamPict2 = new DelegateCommand<object>(GetCamPicture, CanExecute);
            GetCamPict3 = new DelegateCommand<object>(GetCamPicture, CanExecute);
            GetCamPict4 = new DelegateCommand<object>(GetCamPicture, CanExecute);

            SavePicture = new DelegateCommand<object>(SavePictureToFile, CanExecute);
          

            Pictures = new ObservableCollection<PictureInfo>();

            IsEnableCamButtons = true;

        
        }

        private void GetCamPicture(object param)
        {
            // Convert.ToByte takes the parameter as a number or numeric string; a value above 255
            // or non-numeric text throws.
            byte camId = Convert.ToByte(param);
            IsEnableCamButtons = false;
            Thread SendCamReqThread = new Thread(ThreadSendCamReq);
        }

        private static void ThreadSendCamReq()
        {
            try
            {
               
            }
            catch 
            { }

        }

       

        private void SavePictureToFile(object obj)
        {
        }

        private bool CanExecute(object param)
        {
            // Returns true for any parameter, so CanExecute never disables these commands.
            return true;
        }
    }

}
