/*
 * Exposes the single State byte of the StateBytePack base as a gap-weight on/off state and appends
 * its localized text to the short description. GapWeightState only casts State both ways, so it
 * shares storage with the base, and GapWeightEnumExtensions maps each value to its resource
 * string.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// состояние с просветом
    /// </summary>
    public class GapWeightPack : StateBytePack
    {
        /// <summary>
        /// Состояние
        /// </summary>
        public enum GapWeightStates : byte
        {
            /// <summary>
            /// Выключен
            /// </summary>
            Off = 0x01,

            /// <summary>
            /// включен
            /// </summary>
            On = 0x00,
        }

        /// <summary>
        /// Состояние просвета
        /// </summary>
        public GapWeightStates GapWeightState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike the other on/off packs, a state byte of 0x00 reads as On and 0x01 as Off;
                // any other byte passes through as an undefined value.
                return (GapWeightStates)State;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                State = (byte)value;
            }
        }

        /// <summary>
        /// Возвращает строку содержащую информацию о состоянии просвета
        /// </summary>
        /// <returns>строку</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var builder = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(builder, Resources.GapWeightPack_GapWeightState, GapWeightState.ToLocalizationString());
            return builder.ToString();
        }
    }

    public static class GapWeightEnumExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this GapWeightPack.GapWeightStates type)
        {
            switch (type)
            {
                case GapWeightPack.GapWeightStates.Off:
                    return Resources.GapWeightPack_GapWeightStates_OFF;
                case GapWeightPack.GapWeightStates.On:
                    return Resources.GapWeightPack_GapWeightStates_ON;
                default:
                    // Bytes other than 0 and 1 have no case and print as their numeric text, for
                    // example "2".
                    return type.ToString();
            }
        }
    }
}
