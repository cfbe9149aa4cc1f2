/*
 * Wraps one card identificator for editing: its id as hex text and its permission byte as eight
 * bool flags, one flag per bit. Each flag reads or changes a single bit of the private byte, and
 * every write to that byte notifies all eight flags. GetIdentitifikator turns the edited state
 * back into an Identificator.
 */
using System;
using ScoutConfig.Common.MVVM;
using Scout.MT600.Configuration;
using Scout.Common.Libraries.Converting;
using Scout.Common.Libraries.Converting.HexStrings;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    public class IdentificatorViewModel : ViewModelBase
    {
        private string _identityText;
        /// <summary>
        /// Text that the hex converter rejects throws ArgumentException. The old value is kept and
        /// no notification is raised.
        /// </summary>
        public string IdentityText
        {
            get { return _identityText; }
            set
            {
                try
                {
                    HexStringConverter.FromHexString(value);
                }
                catch (Exception)
                {
                    throw new ArgumentException("Параметр должен соответствовать строке Hex");
                }
                _identityText = value;
                OnPropertyChanged("IdentityText");
            }
        }

        /// <summary>
        /// Holds the flags as bits. It is 0 after the parameterless constructor, so every flag
        /// reads false.
        /// </summary>
        private byte _permission;
        private byte Permission
        {
            get { return _permission; }
            set 
            { 
                // A write can change several bits at once, as the constructor's copy does, so all
                // eight flag names are raised.
                _permission = value;
                OnPropertyChanged("IsFueler");
                OnPropertyChanged("IsDriver");
                OnPropertyChanged("IsOutput1");
                OnPropertyChanged("IsOutput2");
                OnPropertyChanged("IsOutput3");
                OnPropertyChanged("IsOutput4");
                OnPropertyChanged("IsAttachments");
                OnPropertyChanged("IsMasterCard");
            }
        }

        public bool IsFueler
        {
            get { return CheckPermission(Identificator.DriverPermissions.Fueler); }
            set { SetPermission(Identificator.DriverPermissions.Fueler, value); }
        }

        public bool IsDriver
        {
            get { return CheckPermission(Identificator.DriverPermissions.Driver); }
            set { SetPermission(Identificator.DriverPermissions.Driver, value); }
        }

        public bool IsOutput1
        {
            get { return CheckPermission(Identificator.DriverPermissions.Output1); }
            set { SetPermission(Identificator.DriverPermissions.Output1, value); }
        }

        public bool IsOutput2
        {
            get { return CheckPermission(Identificator.DriverPermissions.Output2); }
            set { SetPermission(Identificator.DriverPermissions.Output2, value); }
        }

        public bool IsOutput3
        {
            get { return CheckPermission(Identificator.DriverPermissions.Output3); }
            set { SetPermission(Identificator.DriverPermissions.Output3, value); }
        }

        public bool IsOutput4
        {
            get { return CheckPermission(Identificator.DriverPermissions.Output4); }
            set { SetPermission(Identificator.DriverPermissions.Output4, value); }
        }

        public bool IsAttachments
        {
            get { return CheckPermission(Identificator.DriverPermissions.Attachments); }
            set { SetPermission(Identificator.DriverPermissions.Attachments, value); }
        }

        public bool IsMasterCard
        {
            get { return CheckPermission(Identificator.DriverPermissions.MasterCard); }
            set { SetPermission(Identificator.DriverPermissions.MasterCard, value); }
        }

        private bool CheckPermission(Identificator.DriverPermissions permission)
        {
            // The enum value is the bit index. For a value of 3 the mask is 8, and with Permission
            // 10 (binary 1010) the test gives 8 & 10 = 8, so true.
            return ((byte)(1 << (int)permission) & Permission) > 0;
        }

        private void SetPermission(Identificator.DriverPermissions permission, bool isOn)
        {
            // The mask is added only when its bit is clear and subtracted only when it is set, so
            // the arithmetic never carries or borrows into another bit. Example: Permission 2 with
            // mask 8 becomes 10 when turned on, stays 10 on a second on, and returns to 2 when
            // turned off. A no-op raises no notifications.
            byte p = (byte)(1 << (int)permission);
            if (isOn && (p & Permission) == 0)
            {
                Permission = (byte)(Permission + p);
                return;
            }
            if (!isOn && (p & Permission) > 0)
            {
                Permission = (byte)(Permission - p);
            }
        }

        public IdentificatorViewModel()
        {
        }

        public IdentificatorViewModel(Identificator identificator)
        {
            // This goes through the IdentityText setter, so converted text that fails the hex
            // check makes the constructor throw.
            IdentityText = DriverTokenConverter.ConvertToRud00TokenOrDefault(identificator.Id);
            Permission = identificator.Permissions;
        }

        public Identificator GetIdentitifikator()
        {
            // Builds a new Identificator on each call from the current byte and the text read back
            // with the inverting hex conversion.
            return new Identificator(Permission, HexStringConverter.FromInvertHexString(_identityText));            
        }

    }
}
