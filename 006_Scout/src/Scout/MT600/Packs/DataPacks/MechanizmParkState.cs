/*
 * Exposes the inherited State byte as a park flag: 0x01 means parked and 0x00 means not parked.
 * ParkState is a typed view of that one byte, and ToShortString adds its localized name after the
 * base text.
 */
using System.Text;
using Scout.MT600.Properties;
namespace Scout.MT600.Packs.DataPacks
{
    public class MechanizmParkState : StateBytePack
    {
        public enum ParkStates : byte
        {
            Park = 0x01,
            NotParck = 0x00
        }
        public ParkStates ParkState
        {
            // Any byte passes through unchecked, so a State of 0x02 reads back as ParkStates value
            // 2.
            get { return (ParkStates)State; }
            set { State = (byte)value; }
        }

        public override string ToShortString()
        {
            // Starts from the base short text, so the park line follows whatever fields
            // StateBytePack already writes.
            var builder = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(builder, Resources.MechanizmParkState_ParkState, ParkState.ToLocalizationString());
            return builder.ToString();
        }
    }

    public static class ParckEnumExtensions
    {
        public static string ToLocalizationString(this MechanizmParkState.ParkStates type)
        {
            switch (type)
            {
                case MechanizmParkState.ParkStates.Park:
                    return Resources.MechanizmParkState_ParkStates_Park;
                case MechanizmParkState.ParkStates.NotParck:
                    return Resources.MechanizmParkState_ParkStates_Not_Park;
                // Any other byte value, such as 0x02, is shown as its number text.
                default:
                    return type.ToString();
            }
        }
    }
}
