/*
 * Reads and writes a dimmer on/off state held in the single State byte of the StateBytePack base,
 * viewing it as the DimmerStates enum. DimmerState only casts State both ways, so it keeps no
 * storage of its own. ToShortString appends the localized state after the base text, and
 * DimmerStatesEnumExtensions turns each enum value into its resource string.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// состояние с затемнением
    /// </summary>
    public class DimmerStatePack : StateBytePack
    {
        /// <summary>
        /// Состояние
        /// </summary>
        public enum DimmerStates : byte
        {
            /// <summary>
            /// Выключен
            /// </summary>
            Off = 0x00,

            /// <summary>
            /// включен
            /// </summary>
            On = 0x01,
        }

        /// <summary>
        /// Состояние затемнения
        /// </summary>
        public DimmerStates DimmerState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The byte is cast without a range check, so a State of 0x05 yields an undefined
                // DimmerStates value rather than an error.
                return (DimmerStates)State;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                State = (byte)value;
            }
        }

        /// <summary>
        /// Возвращает строку содержащую информацию о состоянии затемнения
        /// </summary>
        /// <returns>строку</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var builder = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(builder, Resources.DimmerStatePack_DimmerState, DimmerState.ToLocalizationString());
            return builder.ToString();
        }
    }

    public static class DimmerStatesEnumExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this DimmerStatePack.DimmerStates type)
        {
            switch (type)
            {
                case DimmerStatePack.DimmerStates.Off:
                    return Resources.DimmerStatePack_DimmerStates_OFF;
                case DimmerStatePack.DimmerStates.On:
                    return Resources.DimmerStatePack_DimmerStates_ON;
                default:
                    // Undefined values, such as a state byte of 5, fall back to the enum's own
                    // text, which is the number "5".
                    return type.ToString();
            }
        }
    }
}
