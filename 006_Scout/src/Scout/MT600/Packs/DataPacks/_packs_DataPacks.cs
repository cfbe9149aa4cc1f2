/*
 * Defines data packs that read a raw State value from their base classes as typed properties (a
 * date, two flag bits, a power source) and render short descriptions with localized labels. Each
 * ToShortString starts from the base class's short string and then appends its own labelled
 * fields. The two extension classes turn enum values into localized resource strings and fall back
 * to the enum's own text when a value has no mapping.
 */
using System;
using System.Linq;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public static class ErrorFlagsTypeExtensions
    {
        /// <summary>
        /// Maps each listed error type to its localized resource string. A value with no case, such
        /// as an undefined number or a combination of values, goes to the default branch and the
        /// enum's plain text is returned.
        /// </summary>
        public static string ToLocalizationString(this ErrorFlagsPack.ErrorType type)
        {
            switch (type)
            {
                case ErrorFlagsPack.ErrorType.RealClockError:
                    return Properties.Resources.StateFlagsPack_IsRealClockError;
                case ErrorFlagsPack.ErrorType.MainMemoryError:
                    return Properties.Resources.StateFlagsPack_IsMainMermoryError;
                case ErrorFlagsPack.ErrorType.ReservMemoryError:
                    return Properties.Resources.StateFlagsPack_IsReservMermoryError;
                case ErrorFlagsPack.ErrorType.OutputVoltageError:
                    return Properties.Resources.StateFlagsPack_OutputVoltageError;
                case ErrorFlagsPack.ErrorType.BattaryVoltageError:
                    return Properties.Resources.StateFlagsPack_BattaryVoltageError;
                case ErrorFlagsPack.ErrorType.NavigationError:
                    return Properties.Resources.StateFlagsPack_IsSystemNavigationError;
                case ErrorFlagsPack.ErrorType.SystemModemError:
                    return Properties.Resources.StateFlagsPack_IsSystemModemError;
                case ErrorFlagsPack.ErrorType.AccelgageError:
                    return Properties.Resources.StateFlagsPack_AccelgageError;
                case ErrorFlagsPack.ErrorType.OpenCaseSensor:
                    return Properties.Resources.StateFlagsPack_OpenCaseSensor;
                case ErrorFlagsPack.ErrorType.PortInputOutputError:
                    return Properties.Resources.StateFlagsPack_PortInputOutputError;
                case ErrorFlagsPack.ErrorType.CanError:
                    return Properties.Resources.StateFlagsPack_CanError;
                case ErrorFlagsPack.ErrorType.Rs485Error:
                    return Properties.Resources.StateFlagsPack_Rs485Error;
                case ErrorFlagsPack.ErrorType.NavigationFixError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_NavigationFixError;
                case ErrorFlagsPack.ErrorType.NavigationAntennaShort:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_NavigationAntennaShort;
                case ErrorFlagsPack.ErrorType.ModemConnectError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemConnectError;
                case ErrorFlagsPack.ErrorType.ModemSimCheckError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemSimCheckError;
                case ErrorFlagsPack.ErrorType.ModemRegistrationError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemRegistrationError;
                case ErrorFlagsPack.ErrorType.ModemSmsError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemSmsError;
                case ErrorFlagsPack.ErrorType.ModemGprsError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemGprsError;
                case ErrorFlagsPack.ErrorType.ModemServerConnectError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemServerConnectError;
                case ErrorFlagsPack.ErrorType.ExtPwrShortError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ExtPwrShortError;
                case ErrorFlagsPack.ErrorType.OnewWireShortError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_OnewWireShortError;
                case ErrorFlagsPack.ErrorType.ModemInvalidStateError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_ModemInvalidStateError;
                case ErrorFlagsPack.ErrorType.MeashurelogError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_MeashurelogError;
                case ErrorFlagsPack.ErrorType.MeashoreBacktimeError:
                    return Properties.Resources.ErrorFlagsTypeExtensions_ToLocalizationString_MeashoreBacktimeError;
                default:
                    break;
            }
            // Enum.ToString yields the member name for a defined value and the number otherwise,
            // so every input still produces readable text.
            return type.ToString();
        }
    }

    /// <summary>
    /// Treats the unsigned State as a count of whole seconds after DataPack.PosixNullDate, which is
    /// itself a tick count.
    /// </summary>
    public class DateTimePack : StateUIntPack
    {
        public DateTime DateState
        {
            // A second is TimeSpan.TicksPerSecond (10,000,000) ticks, so State = 60 gives a
            // DateTime one minute after the base date. The DateTime(long) constructor leaves Kind
            // as Unspecified.
            get { return new DateTime(DataPack.PosixNullDate + (this.State * TimeSpan.TicksPerSecond)); }
            // Integer division drops sub-second ticks, so a time 1.9 seconds after the base date
            // stores 1 and reads back as one second after it.
            set { State = (uint)((value.Ticks - DataPack.PosixNullDate) / TimeSpan.TicksPerSecond); }
        }
        #region Overrides of BasePack

        /// <summary>
        /// Отображает объект в виде строки с краткой информацией.
        /// </summary>
        public override string ToShortString()
        {
            var str = new StringBuilder(base.ToShortString());
            // Appends the label and the DateState text after the base summary.
            AddFieldToStringBuilder(str, Properties.Resources.DateTimePack_DateState, DateState.ToString());
            return str.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Stores two flags in the State byte: bit 0 is SetState and bit 1 is FactState. Each setter
    /// changes only its own bit and keeps the other bits.
    /// </summary>
    public class DiscreteWithFillBackPack : StateBytePack
    {
        public bool SetState
        {
            get { return (State & 0x01) == 0x01; }
            // Clearing ANDs with 0xFE, which keeps every bit but bit 0. For example, State 0x03
            // with SetState = false becomes 0x02, and FactState stays true.
            set { State = (byte)(value ? (State | 0x01) : (State & 0xFE)); }
        }
        public bool FactState
        {
            get { return (State & 0x02) == 0x02; }
            // The mask 0xFD clears only bit 1. Setting ORs in 0x02, so setting it again leaves
            // State unchanged.
            set { State = (byte)(value ? (State | 0x02) : (State & 0xFD)); }
        }
        #region Overrides of BasePack

        /// <summary>
        /// Отображает объект в виде строки с краткой информацией.
        /// </summary>
        public override string ToShortString()
        {
            // Both flags are appended in a fixed order after the base summary: SetState first,
            // then FactState.
            var str = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(str, Properties.Resources.DiscreteWithFillBackPack_SetState, SetState.ToString());
            AddFieldToStringBuilder(str, Properties.Resources.DiscreteWithFillBackPack_FactState, FactState.ToString());
            return str.ToString();
        }

        #endregion
    }

    /// <summary>
    /// A pack that carries no payload. Both of its string forms end with the localized "no data"
    /// marker.
    /// </summary>
    public class NoDataPack : DataPack
    {
        #region Overrides of BasePack
        
        public override string ToString()
        {
            // The full string is the base ToString followed by this pack's short string, so the
            // marker appears in both forms.
            var str = new StringBuilder(base.ToString());
            str.Append(ToShortString());
            return str.ToString();
        }

        /// <summary>
        /// Отображает объект в виде строки с краткой информацией.
        /// </summary>
        public override string ToShortString()
        {
            var str = new StringBuilder(base.ToShortString());
            str.Append(Properties.Resources.NoDataPack_NoData);
            return str.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Reads the State byte as a power source. The enum values follow declaration order: Main = 0,
    /// Reserv = 1, Usb = 2.
    /// </summary>
    public class PowerStatePack : StateBytePack
    {
        /// <summary>
        /// Источники питания
        /// </summary>
        public enum PowerState : byte
        {
            /// <summary>
            /// Основной
            /// </summary>
            Main,
            /// <summary>
            /// Резервный
            /// </summary>
            Reserv,
            /// <summary>
            /// Питание через USB
            /// </summary>
            Usb
        }

        public PowerState StatePower
        {
            // The cast does not check the value. A byte of 5 becomes an undefined PowerState and
            // is later shown as "5" by the extension's fallback.
            get { return (PowerState)State; }
            set { State = (byte)value; }
        }
        #region Overrides of BasePack

        /// <summary>
        /// Отображает объект в виде строки с краткой информацией.
        /// </summary>
        public override string ToShortString()
        {
            var str = new StringBuilder(base.ToShortString());
            // Uses the localizing extension defined below rather than the enum name, so the label
            // follows the resource culture.
            AddFieldToStringBuilder(str, Properties.Resources.PowerStatePack_StatePower, StatePower.ToLocalizationString());
            return str.ToString();
        }

        #endregion
    }
    public static class PowerSatateEnumExtensions
    {
        /// <summary>
        /// Returns the localized name for each of the three defined sources. Any other numeric
        /// value skips the switch and reaches the fallback below.
        /// </summary>
        public static string ToLocalizationString(this PowerStatePack.PowerState type)
        {
            switch (type)
            {
                case PowerStatePack.PowerState.Reserv:
                    return Properties.Resources.ModemState_PowerState_Reserv;
                case PowerStatePack.PowerState.Main:
                    return Properties.Resources.ModemState_PowerState_Main;
                case PowerStatePack.PowerState.Usb:
                    return Properties.Resources.ModemState_PowerState_Usb;
                
            }
            // Reached only for values outside Main, Reserv and Usb. ToString then returns the
            // number as text.
            return type.ToString();
        }
    }
}
