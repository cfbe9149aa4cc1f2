/*
 * Reads the state byte of a state pack as an on or off flag for the beam headlights and formats it
 * as localized text. The flag and the shared State byte are two views of the same storage, so
 * setting either one changes the other.
 */
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class BeamHeadlightsStatePack : StateBytePack
    {
        /// <summary>Состояние системы контроля прохождения габаритных огней</summary>
        public enum BeamHeadlightsStates : byte
        {
            /// <summary>Габаритные огни не работают</summary>
            Off,
            /// <summary>Габаритные огни работают</summary>
            On,
        }

        /// <summary>Состояние системы контроля прохождения габаритных огней</summary>
        public BeamHeadlightsStates BeamHeadlightsState
        {
            // 0 maps to Off and 1 to On; any other byte is kept as an unnamed enum value rather
            // than rejected.
            get { return (BeamHeadlightsStates)State; }
            set { State = (byte)value; }
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(sb, Properties.Resources.BeamHeadlightsStatePack_BeamHeadlightsState, BeamHeadlightsState.ToLocalizationString());
            return sb.ToString();
        }
    }

    public static class BeamHeadlightsEnumExtensions
    {
        public static string ToLocalizationString(this BeamHeadlightsStatePack.BeamHeadlightsStates type)
        {
            switch (type)
            {
                case BeamHeadlightsStatePack.BeamHeadlightsStates.Off: return Properties.Resources.BeamHeadlightsStatePack_BeamHeadlightsStates_OFF;
                case BeamHeadlightsStatePack.BeamHeadlightsStates.On: return Properties.Resources.BeamHeadlightsStatePack_BeamHeadlightsStates_ON;
                // Any byte other than 0 or 1 prints as its number, for example 2 prints "2", so
                // unexpected device values remain visible.
                default: return type.ToString();
            }
        }
    }
}
