/*
 * Exposes the State byte inherited from StateBytePack as an ignition off/on value and adds it to
 * the short text form. The extension maps Off and On to localized strings. Any other value falls
 * back to the enum's ToString, which prints a number: for a State of 5 it gives "5".
 */
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    public class IgnitionPack : StateBytePack
    {
        /// <summary>
        /// Casts in both directions without a range check, so State values other than 0 or 1 pass
        /// through unchanged.
        /// </summary>
        public IgnitionStates IgnitionState { get { return (IgnitionStates)State; } set { State = (byte)value; } }

        public override string ToShortString()
        {
            var result = new System.Text.StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(result, Resources.IgnitionPack_IgnitionState, IgnitionState.ToLocalizationString());
            return result.ToString();
        }

        public enum IgnitionStates : byte
        {
            Off = 0,
            On = 1
        }
    }

    public static class IgnitionEnumExtensions
    {
        public static string ToLocalizationString(this IgnitionPack.IgnitionStates type)
        {
            switch (type)
            {
                case IgnitionPack.IgnitionStates.Off:
                    return Resources.IgnitionPack_IgnitionStates_OFF;
                case IgnitionPack.IgnitionStates.On:
                    return Resources.IgnitionPack_IgnitionStates_ON;
                default:
                    return type.ToString();
            }
        }
    }
}
