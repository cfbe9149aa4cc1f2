/*
 * Edits one Identificator as a hex identity string plus a permission byte whose bits are exposed
 * as bool flag properties for binding. The constructor that takes an Identificator turns its Id
 * into a token string and copies its permissions. GetIdentitifikator goes the other way and builds
 * a new Identificator from the byte and the parsed text. Changing the byte raises change
 * notifications for all seven flag properties so that every bound control refreshes. IdentityText
 * accepts only text that the hex converter can parse.
 */
using Scout.Common.Libraries.Converting;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Configuration;
using ScoutConfig.MVVM;
using System;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    public class IdentificatorViewModel : ViewModelBase
    {
        private string _identityText = "";
        /// <summary>
        /// Bit field in which each DriverPermissions value is used as a bit index, not as a mask.
        /// </summary>
        private byte _permission;

        /// <summary>
        /// Any change to the byte can flip any flag, so the setter notifies every flag property
        /// rather than only the one that changed.
        /// </summary>
        private byte Permission
        {
            get { return _permission; }
            set
            {
                _permission = value;
                OnPropertyChanged(nameof(IsAttachments));
                OnPropertyChanged(nameof(IsDriver));
                OnPropertyChanged(nameof(IsFueler));
                OnPropertyChanged(nameof(IsOutput1));
                OnPropertyChanged(nameof(IsOutput2));
                OnPropertyChanged(nameof(IsOutput3));
                OnPropertyChanged(nameof(IsOutput4));
            }
        }

        public string IdentityText
        {
            get { return _identityText; }
            set
            {
                try
                {
                    // The result is thrown away because the call serves only as validation; on
                    // failure the old text stays and an ArgumentException reaches the caller or
                    // binding.
                    HexStringConverter.FromHexString(value);
                }
                catch (Exception)
                {
                    throw new ArgumentException("Some hex string expected");
                }
                _identityText = value;
                OnPropertyChanged(nameof(IdentityText));
            }
        }

        public bool IsFueler
        {
            // Each flag reads or writes a single bit through the helpers below, so one flag never
            // changes another.
            get { return GetPermissionState(Identificator.DriverPermissions.IS_FUELER); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_FUELER, value);
            }
        }

        public bool IsDriver
        {
            get { return GetPermissionState(Identificator.DriverPermissions.IS_DRIVER); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_DRIVER, value);
            }
        }
        public bool IsOutput1
        {
            get { return GetPermissionState(Identificator.DriverPermissions.IS_OUTPUT1); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_OUTPUT1, value);
            }
        }
        public bool IsOutput2
        {
            get { return GetPermissionState(Identificator.DriverPermissions.IS_OUTPUT2); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_OUTPUT2, value);
            }
        }
        public bool IsOutput3
        {
            get { return GetPermissionState(Identificator.DriverPermissions.IS_OUTPUT3); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_OUTPUT3, value);
            }
        }
        public bool IsOutput4
        {
            get { return GetPermissionState(Identificator.DriverPermissions.IS_OUTPUT4); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_OUTPUT4, value);
            }
        }
        public bool IsAttachments
        {
            get { return GetPermissionState(Identificator.DriverPermissions.IS_AUF); }
            set
            {
                SetPermissionState(Identificator.DriverPermissions.IS_AUF, value);
            }
        }

        private bool GetPermissionState(Identificator.DriverPermissions permision)
        {
            // Example: an enum value of 3 gives the mask 1 << 3 = 8, binary 00001000.
            byte shiftedPermission = (byte)(1 << (int)permision);
            return ((shiftedPermission & Permission) > 0 ? true : false);
        }

        private void SetPermissionState(Identificator.DriverPermissions permission, bool enabled)
        {
            byte shiftedPermission = (byte)(1 << (int)permission);
            // The bit is tested before adding or subtracting, so the arithmetic acts like OR and
            // AND-NOT. With Permission 5 (0101), enabling mask 2 gives 7, and enabling it again
            // changes nothing. Without the test, a second += would carry into the next bit.
            if (enabled && ((shiftedPermission & Permission) == 0))
            {
                Permission += shiftedPermission;
            }
            else if ((enabled == false) && ((shiftedPermission & Permission) > 0))
            {
                Permission -= shiftedPermission;
            }
        }


        public IdentificatorViewModel()
        {
            
        }

        public IdentificatorViewModel(Identificator identificator)
        {
            // This goes through the validating setter, so a token that is not parseable hex makes
            // the constructor throw ArgumentException.
            IdentityText = DriverTokenConverter.ConvertToRud00TokenOrDefault(identificator.Id);
            Permission = identificator.Permissions;
        }


        public Identificator GetIdentitifikator()
        {
            // The text is parsed with the inverted-hex reader, not the FromHexString call used for
            // validation.
            return new Identificator(Permission, HexStringConverter.FromInvertHexString(_identityText));
        }

    }
}
