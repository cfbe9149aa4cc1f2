/*
 * Wraps one driver permission value for binding in a view, pairing it with the caption
 * DriverPermissionHelper.ToCaption produces for it. Both setters store the value and raise a
 * change notification through ViewModelBase.
 */
using ScoutConfig.Common.MVVM;
using static Scout.MT600.Configuration.Identificator;
using Scout.MT600.Configuration;
 
namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    public class DriverPermissonViewModel : ViewModelBase
    {
        private string _name;
        private DriverPermissions _permission;

        /// <summary>
        /// Вид права доступа
        /// </summary>
        public DriverPermissonViewModel(DriverPermissions permission)
        {
            // Name is set before Permission, so a listener on Permission already sees the matching
            // caption. The caption is computed only here and is not refreshed if Permission is set
            // again later.
            Name = DriverPermissionHelper.ToCaption(permission);
            Permission = permission;
        }

        /// <summary>
        /// Имя права доступа
        /// </summary>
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

        /// <summary>
        /// Право доступа
        /// </summary>
        public DriverPermissions Permission
        {
            get
            {
                return _permission;
            }
            set
            {
                _permission = value;
                OnPropertyChanged("Permission");
            }
        }
    }
}
