/*
 * Reads the single state byte of a state pack as an alarm flag and turns it into localized text
 * for the pack descriptions.
 */
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class AlarmPack : StateBytePack
    {
        /// <summary>Тревога сработала</summary>
        public enum AlarmStates : byte
        {
            /// <summary>Тревога не сработала</summary>
            NoAlarm,
            /// <summary>Тревога сработала</summary>
            Alarm,
        }

        /// <summary>Тревога сработала</summary>
        public AlarmStates AlarmState
        {
            // Any byte passes the cast without error, so a State of 5 becomes an unnamed
            // AlarmStates value.
            get { return (AlarmStates)State; }
            set { State = (byte)value; }
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(sb, Properties.Resources.Alarm_state, AlarmState.ToLocalizationString());
            return sb.ToString();
        }
    }

    public static class AlarmEnumExtensions
    {
        public static string ToLocalizationString(this AlarmPack.AlarmStates type)
        {
            switch (type)
            {
                case AlarmPack.AlarmStates.Alarm: return Properties.Resources.AlarmStates_Alarm;
                case AlarmPack.AlarmStates.NoAlarm: return Properties.Resources.AlarmStates_NoAlarm;
                // Unnamed values fall back to Enum.ToString, which for 5 gives the text "5", so
                // unexpected bytes still appear in the output.
                default: return type.ToString();
            }

        }
    }
}
