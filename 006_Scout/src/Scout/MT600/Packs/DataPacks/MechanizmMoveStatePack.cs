/*
 * Exposes the inherited State byte of a StateBytePack as a moving-or-stopped flag, and adds its
 * localized name to the short text. MoveState reads and writes that same byte, so a change through
 * either one shows up in the other.
 */
using System.Text;
using Scout.MT600.Properties;
namespace Scout.MT600.Packs.DataPacks
{
    public class MechanizmMoveStatePack : StateBytePack
    {
        public enum MoveStates : byte
        {
            Stay = 0x00,
            Moving = 0x01
        }

        /// <summary>
        /// Casts both ways without any check, so a State byte of 5 reads back as MoveStates value
        /// 5.
        /// </summary>
        public MoveStates MoveState
        {
            get { return (MoveStates)State; }
            set { State = (byte)value; }
        }

        public override string ToShortString()
        {
            // Starts from the base short text, so the move-state line follows whatever fields
            // StateBytePack already writes.
            var builder = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(builder, Resources.MechanizmMoveState_Move_state, MoveState.ToLocalizationString());
            return builder.ToString();
        }
    }

    public static class MechanizmMoveEnumExtensions
    {
        public static string ToLocalizationString(this MechanizmMoveStatePack.MoveStates type)
        {
            switch (type)
            {
                case MechanizmMoveStatePack.MoveStates.Stay:
                    return Resources.MechanizmMoveStatePack_MoveStates_Stay;
                case MechanizmMoveStatePack.MoveStates.Moving:
                    return Resources.MechanizmMoveEnumExtensions_ToLocalizationString_Moving;
                // Unnamed values fall back to the enum's own text, which is the number, for
                // example "5".
                default:
                    return type.ToString();
            }
        }
    }
}
