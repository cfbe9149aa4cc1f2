/*
 * Decodes the power controller's status byte, kept as State in the StateBytePack base, into five
 * independent on/off flags, one bit each from 0x01 to 0x10. Each getter tests its bit, and each
 * setter sets it with OR or clears it with AND against the complement mask. Writing one flag
 * therefore leaves the other bits unchanged, including the unused 0x20 to 0x80. ToShortString
 * appends all five flags in a fixed order after the base text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Состояние контроллера питания
    /// </summary>
    public class PowerStatusPack : StateBytePack
    {
        /// <summary>
        /// режим энергосбережения
        /// </summary>
        public Boolean EnergyEconomy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Example: a State of 0x0B (binary 00001011) gives EnergyEconomy, OutputPowerState
                // and GsmModemState true, and GpsState and OutputSensorState false.
                return ((State & 0x01) == 0x01);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting true ORs the bit in, so setting it twice leaves State as it was; for
                // example, 0x0A becomes 0x0B.
                if (value)
                {
                    State |= 0x01;
                }
                else
                {
                    // 0xFE is the complement of 0x01, so only bit 0 is cleared; a State of 0x0B
                    // becomes 0x0A.
                    State &= 0xFE;
                }
            }
        }

        /// <summary>
        /// Состояние выходного напряжения
        /// </summary>
        public Boolean OutputPowerState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((State & 0x02) == 0x02);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value)
                {
                    State |= 0x02;
                }
                else
                {
                    State &= 0xFD;
                }
            }
        }

        /// <summary>
        /// Включен ли gps
        /// </summary>
        public Boolean GpsState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only bit 2 (0x04) is tested; a State of 0x04 alone reads as GPS on, with the
                // other four flags off.
                return ((State & 0x04) == 0x04);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value)
                {
                    State |= 0x04;
                }
                else
                {
                    State &= 0xFB;
                }
            }
        }

        /// <summary>
        /// Включен ли модем
        /// </summary>
        public Boolean GsmModemState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((State & 0x08) == 0x08);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value)
                {
                    State |= 0x08;
                }
                else
                {
                    State &= 0xF7;
                }
            }
        }

        /// <summary>
        /// Состояние выходного напряжения и состояние датчика протечки топлива
        /// </summary>
        public Boolean OutputSensorState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((State & 0x10) == 0x10);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value)
                {
                    State |= 0x10;
                }
                else
                {
                    // 0xEF clears only bit 4; because each of the five masks touches a single bit,
                    // the flags may be set in any order.
                    State &= 0xEF;
                }
            }
        }

        /// <summary>
        /// Возвращает строку содержащую информацию
        /// </summary>
        /// <returns>строку</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var builder = new StringBuilder(base.ToShortString());

            // Each field uses the same On/Off resource pair, so the text differs only by the field
            // label; the order of these calls fixes the order in the output.
            AddFieldToStringBuilder(builder, Resources.PowerControlStatePack_EnergyEconomy, EnergyEconomy ? Resources.PowerControlStatePack_ToShortString_On : Resources.PowerControlStatePack_ToShortString_Off);
            AddFieldToStringBuilder(builder, Resources.PowerControlStatePack_OutputPowerState, OutputPowerState ? Resources.PowerControlStatePack_ToShortString_On : Resources.PowerControlStatePack_ToShortString_Off);
            AddFieldToStringBuilder(builder, Resources.PowerControlStatePack_GpsState, GpsState ? Resources.PowerControlStatePack_ToShortString_On : Resources.PowerControlStatePack_ToShortString_Off);
            AddFieldToStringBuilder(builder, Resources.PowerControlStatePack_GsmModemState, GsmModemState ? Resources.PowerControlStatePack_ToShortString_On : Resources.PowerControlStatePack_ToShortString_Off);
            AddFieldToStringBuilder(builder, Resources.PowerControlStatePack_OutputSensorState, OutputSensorState ? Resources.PowerControlStatePack_ToShortString_On : Resources.PowerControlStatePack_ToShortString_Off);
            return builder.ToString();
        }
    }
}
