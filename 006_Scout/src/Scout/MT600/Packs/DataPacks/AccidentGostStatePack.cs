/*
 * Reads one 32-bit state word after the data header and exposes it as bit fields. The low 16 bits
 * hold the ASI15 value in thousandths, and bits 16 to 20 hold five flags. Each private setter
 * rewrites only its own bits and leaves the rest of State unchanged.
 */
using System.Globalization;
using System.Text;
using System.Runtime.CompilerServices;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    public class AccidentGostStatePack : StateUIntPack
    {
        /// <summary>
        /// The getter scales the low 16 bits by 0.001, so 1500 reads as 1.5. The setter multiplies
        /// by 1000, truncates to uint and masks to 16 bits, so values above 65.535 wrap.
        /// </summary>
        public double Asi15Value { [MethodImpl(MethodImplOptions.NoInlining)] get { return ((State & 0xFFFF)*0.001); } [MethodImpl(MethodImplOptions.NoInlining)] private set { var v = value;var x = (uint) (v*1000); State = (State & 0xFFFF_0000) | (x & 0xFFFF); } }

        /// <summary>
        /// Each flag property tests or sets one bit with a mask; clearing uses the complement of
        /// the mask so the other bits survive.
        /// </summary>
        public bool Asi15Excess { [MethodImpl(MethodImplOptions.NoInlining)] get { return (State & (1u << 16)) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] private set { State = value ? State | (1u << 16) : State & ~(1u << 16); } }
        public bool FrontCollision { [MethodImpl(MethodImplOptions.NoInlining)] get { return (State & (1u << 17)) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] private set { State = value ? State | (1u << 17) : State & ~(1u << 17); } }
        public bool SideCollision { [MethodImpl(MethodImplOptions.NoInlining)] get { return (State & (1u << 18)) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] private set { State = value ? State | (1u << 18) : State & ~(1u << 18); } }
        public bool BackCollision { [MethodImpl(MethodImplOptions.NoInlining)] get { return (State & (1u << 19)) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] private set { State = value ? State | (1u << 19) : State & ~(1u << 19); } }
        public bool Capsize { [MethodImpl(MethodImplOptions.NoInlining)] get { return (State & (1u << 20)) != 0; } [MethodImpl(MethodImplOptions.NoInlining)] private set { State = value ? State | (1u << 20) : State & ~(1u << 20); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var buffer = new StringBuilder();

            AddFieldToStringBuilder(buffer, Resources.AccidentGostSensorState_ASI15, Asi15Value.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(buffer, Resources.AccidentGostSensorState_ASI15_EXCESS, Asi15Excess.ToString());
            AddFieldToStringBuilder(buffer, Resources.AccidentGostSensorState_FRONT_COLLISION, FrontCollision.ToString());
            AddFieldToStringBuilder(buffer, Resources.AccidentGostSensorState_SIDE_COLLISION, SideCollision.ToString());
            AddFieldToStringBuilder(buffer, Resources.AccidentGostSensorState_BACK_COLLISION, BackCollision.ToString());
            AddFieldToStringBuilder(buffer, Resources.AccidentGostSensorState_CAPSIZE, Capsize.ToString());

            return buffer.ToString();
        }
    }
}
