/*
 * Pairs one transfer file type with its display caption, so a selector can list the types by name.
 * Both properties raise change notifications.
 */
using ScoutConfig.Common.MVVM;
using Scout.MT600.Packs;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    public class IdentityFileTypeViewModel : ViewModelBase
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        private TransferFileType _fileType;
        public TransferFileType FileType
        {
            get { return _fileType; }
            set { _fileType = value; OnPropertyChanged("FileType"); }
        }

        public IdentityFileTypeViewModel(TransferFileType fileType)
        {
            // The caption is set only here. Setting FileType later does not update Name.
            Name = TransferFileTypeHelper.ToCaption(fileType);
            FileType = fileType;
        }
    }
}
