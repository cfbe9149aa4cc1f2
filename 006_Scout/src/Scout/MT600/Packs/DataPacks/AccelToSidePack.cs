/*
 * Extends the scaled signed state text with a sideways-acceleration phrase chosen by the sign of
 * State.
 */
using System.Text;
using System.Runtime.CompilerServices;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    public class AccelToSidePack : StateShortPack
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var buffer = new StringBuilder(base.ToShortString());

            buffer.Append(", ");

            if (State == 0)
                buffer.Append(string.Format(Resources.AccelToSidePack_ToShortString_NoAccelToSide));

            // A negative State counts as left and passes its magnitude, so State -3 formats as
            // left with 3; the three sign checks exclude each other.
            if (State < 0)
                buffer.Append(string.Format(Resources.AccelToSidePack_ToShortString_AccelToSideLeft, -State));

            if (State > 0)
                buffer.Append(string.Format(Resources.AccelToSidePack_ToShortString_AccelToSideRight, State));

            return buffer.ToString();
        }
    }
}
