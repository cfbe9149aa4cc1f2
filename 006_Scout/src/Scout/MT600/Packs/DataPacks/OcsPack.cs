/*
 * Interprets a state-byte pack as an open or closed case and describes it with localized text. The
 * enum property only reinterprets the inherited State value, and the extension method turns that
 * enum into a resource string for the short description.
 */
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    public class OcsPack : StateBytePack
    {
        public OpenCaseStates OpenCaseState
        {
            // The cast is unchecked, so a state byte of 2 yields an undefined enum value, which
            // ToLocalizationString then prints as "2".
            get { return (OpenCaseStates) State; }
            set { State = (byte) value; }
        }

        public override string ToShortString()
        {
            StringBuilder res = new StringBuilder(base.ToShortString());

            AddFieldToStringBuilder(res, Resources.OcsPack_OpenCaseState, OpenCaseState.ToLocalizationString());

            return res.ToString();
        }

        public enum OpenCaseStates : byte
        {
            Closed = 0,
            Opened = 1
        }
    }

    public static class OcsEnumExtensions
    {
        public static string ToLocalizationString(this OcsPack.OpenCaseStates type)
        {
            switch (type)
            {
                    case OcsPack.OpenCaseStates.Opened:
                    return Resources.OcsPack_OpenCaseStates_Opened;
                    case OcsPack.OpenCaseStates.Closed:
                    return Resources.OcsPack_OpenCaseStates_Closed;
                default:
                    return type.ToString();
            }
        }
    }
}
