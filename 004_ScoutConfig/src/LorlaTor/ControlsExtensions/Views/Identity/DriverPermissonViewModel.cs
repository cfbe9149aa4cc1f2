/*
 * Wraps one DriverPermissions value together with a readable caption for binding, so a list of
 * these can show names while keeping the underlying value available.
 */
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.Identificator;
using LorlaTor.MVVM;

namespace LorlaTor.ControlsExtensions.Views.Identity
{
    public class DriverPermissonViewModel : ViewModelBase
    {
        private string name;
        public string Name
        {
            get { return name; }
            set 
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        private DriverPermissions permission;
        public DriverPermissions Permission
        {
            get { return permission; }
            set 
            {
                permission = value;
                OnPropertyChanged("Permission");
            }
        }

        public DriverPermissonViewModel(DriverPermissions permission)
        {
            // The caption is computed only here; assigning Permission later leaves Name unchanged.
            Name = DriverPermissionHelper.ToCaption(permission);
            Permission = permission;
        }
    }

}
