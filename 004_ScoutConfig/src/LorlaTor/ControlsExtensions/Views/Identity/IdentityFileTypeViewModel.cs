/*
 * Wraps one transfer file type with a display name, so a bound list can show a caption while
 * keeping the underlying value for the selection.
 */
using Scout.MT600.Packs;
using LorlaTor.MVVM;

namespace LorlaTor.ControlsExtensions.Views.Identity
{
    public class IdentityFileTypeViewModel : ViewModelBase
    {       
        #region Variables
        private string _name;
        private TransferFileType _fileType;
        #endregion
        /// <summary>
        /// Name comes from the caption helper and is set before FileType, so each setter raises its
        /// own change notice; neither setter checks whether the value actually changed.
        /// </summary>
        public IdentityFileTypeViewModel(TransferFileType fileType)
        {
            Name = TransferFileTypeHelper.ToCaption(fileType);
            FileType = fileType;
        }
        #region Properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public TransferFileType FileType
        {
            get
            {
                return _fileType;
            }
            set
            {
                _fileType = value;
                OnPropertyChanged("FileType");
            }
        }
        #endregion Properties
    }
}
