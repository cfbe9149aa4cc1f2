/*
 * Extends the scaled signed state text with a vertical-acceleration phrase chosen by the sign of
 * State.
 */
using System.Text;
using System.Runtime.CompilerServices;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    public class AccelZPack : StateShortPack
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var buffer = new StringBuilder(base.ToShortString());

            buffer.Append(", ");

            if (State == 0)
                buffer.Append(string.Format(Resources.AccelZPack_ToShortString_NoAccelZ));

            // A negative State means downward and is formatted as its magnitude, so -5 gives down
            // with 5; a positive State means up.
            if (State < 0)
                buffer.Append(string.Format(Resources.AccelZPack_ToShortString_AccelDown, -State));

            if (State > 0)
                buffer.Append(string.Format(Resources.AccelZPack_ToShortString_AccelUp, State));

            return buffer.ToString();
        }
    }
}
