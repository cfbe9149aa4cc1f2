/*
 * Turns a smart-card state into display text for SmartCardStatePack.ToShortString, which calls it
 * on the value cast from the pack's raw State byte. Each of the four named states returns its own
 * localized resource string.
 */
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Extension methods for <see cref="SmartCardStatePack.SmartCardStates" />.
    /// </summary>
    public static class SmartCardStatesExtensions
    {
        /// <summary>
        /// Return localization string for value of <see cref="SmartCardStatePack.SmartCardStates" /> type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>String.</returns>
        public static string ToLocalizationString(this SmartCardStatePack.SmartCardStates type)
        {
            switch (type)
            {
                case SmartCardStatePack.SmartCardStates.NoData:
                    return Resources.SmartCardState_SmartCardStates_NoData;
                case SmartCardStatePack.SmartCardStates.NoCard:
                    return Resources.SmartCardState_SmartCardStates_NoCard;
                case SmartCardStatePack.SmartCardStates.CardDeactivated:
                    return Resources.SmartCardState_SmartCardStates_CardDeactivated;
                case SmartCardStatePack.SmartCardStates.CardActivated:
                    return Resources.SmartCardState_SmartCardStates_CardActivated;
            }

            // A byte outside the four named values, such as 0x7, matches no case, so the enum's
            // own ToString returns its number as text, "7", instead of failing.
            return type.ToString();
        }
    }
}
