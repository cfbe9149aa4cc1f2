/*
 * Reads and writes a seat belt on/off state stored as the single State byte of the StateBytePack
 * base. SeatBeltState casts that byte to and from SeatBeltStates, 0x00 for Off and 0x01 for On, so
 * it holds no separate storage. ToShortString adds the localized state after the base text, using
 * SeatBeltStatesEnumExtensions to pick the resource string.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// состояние ремня безопасности
    /// </summary>
    public class SeatBeltStatePack : StateBytePack
    {
        /// <summary>
        /// Состояние
        /// </summary>
        public enum SeatBeltStates : byte
        {
            /// <summary>
            /// отключен
            /// </summary>
            Off = 0x00,

            /// <summary>
            /// включен
            /// </summary>
            On = 0x01,
        }
        
        /// <summary>
        /// Состояние ремня безопасности
        /// </summary>
        public SeatBeltStates SeatBeltState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // No range check is made, so a byte such as 0x03 becomes an undefined
                // SeatBeltStates value instead of throwing.
                return (SeatBeltStates)State;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                State = (byte)value;
            }
        }

        /// <summary>
        /// Возвращает строку содержащую информацию о ремне безопасности
        /// </summary>
        /// <returns>строку</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var builder = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(builder, Resources.SeatBeltStatesStatePack_SeatBeltStatesState, SeatBeltState.ToLocalizationString());
            return builder.ToString();
        }
    }

    public static class SeatBeltStatesEnumExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this SeatBeltStatePack.SeatBeltStates type)
        {
            switch (type)
            {
                case SeatBeltStatePack.SeatBeltStates.Off:
                    return Resources.SeatBeltStatesStatePack_SeatBeltStatesStates_OFF;
                case SeatBeltStatePack.SeatBeltStates.On:
                    return Resources.SeatBeltStatesStatePack_SeatBeltStatesStates_ON;
                default:
                    // Values outside Off and On print as their number, for example "3", so the
                    // short string still shows an unexpected byte.
                    return type.ToString();
            }
        }
    }
}
