/*
 * When Dump is set, appends it to the event text on a new line, decoded as text in code page 1251.
 */
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600.Packs
{
    public class DebugDataPack : EventPack
    {
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder(base.ToString());
            if (Dump != null)
            {
                sb.Append('\n');
                sb.Append(Encoding.GetEncoding(1251).GetString(Dump, 0, Dump.Length));
            }
            return sb.ToString();
        }
    }
}
