/*
 * Packs two 8-bit readings into the inherited State: SetState in bits 0 to 7 and FactState in bits
 * 8 to 15, and each setter keeps the other byte.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Text;

    public class VoltageWithFillBackPack : StateIntPack
    {
        public ushort SetState
        {
            get
            {
                // For a State of 0x1234, SetState is 0x34 (52) and FactState is 0x12 (18).
                return (ushort)(State & 0x00ff);
            }

            set
            {
                State = (State & 0xff00) | (value & 0x00ff);
            }
        }

        public ushort FactState
        {
            get
            {
                return (ushort)((State & 0xff00) >> 8);
            }

            set
            {
                // Only the low 8 bits of the value are kept, so 300 is stored as 44.
                State = (State & 0x00ff) | ((value << 8) & 0xff00);
            }
        }

        public override string ToShortString()
        {
            StringBuilder str = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(str, Properties.Resources.DiscreteWithFillBackPack_SetState, SetState.ToString());
            AddFieldToStringBuilder(str, Properties.Resources.DiscreteWithFillBackPack_FactState, FactState.ToString());

            return str.ToString();
        }
    }
}
