/*
 * Reads the state byte of a state pack as whether the vehicle roof is closed or open and renders
 * it as localized text in the pack descriptions.
 */
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class OcsExPack : StateBytePack
    {
        /// <summary>Состояние крыши автомобиля</summary>
        public enum OpenCaseStates : byte
        {
            /// <summary>Крыша закрыта</summary>
            Closed,
            /// <summary>Крыша открыта</summary>
            Opened,
        }

        /// <summary>Состояние крыши автомобиля</summary>
        public OpenCaseStates OpenCaseState
        {
            // 0 is Closed and 1 is Opened; the setter writes the enum straight back into the
            // shared State byte.
            get { return (OpenCaseStates)State; }
            set { State = (byte)value; }
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(sb, Properties.Resources.OcsPack_OpenCaseState, OpenCaseState.ToLocalizationString());
            return sb.ToString();
        }
    }

    public static class OcsExEnumExtensions
    {
        public static string ToLocalizationString(this OcsExPack.OpenCaseStates type)
        {
            switch (type)
            {
                case OcsExPack.OpenCaseStates.Opened: return Properties.Resources.OcsPack_OpenCaseStates_Opened;
                case OcsExPack.OpenCaseStates.Closed: return Properties.Resources.OcsPack_OpenCaseStates_Closed;
                // Bytes other than 0 and 1 print as their number through Enum.ToString.
                default: return type.ToString();
            }

        }
    }
}
