/*
 * Gives a localized caption for an ExchangeModes value: Encrypted and NotEncrypted come from
 * Resources, and any other value falls back to its enum ToString text.
 */
using Scout.MT600.Properties;

namespace Scout.MT600
{
    public static class ExchangeModeExtensions
    {
        public static string ToLocalizationString(this ExchangeModes exchangeMode)
        {
            switch (exchangeMode)
            {
                case ExchangeModes.Encrypted:
                    return Resources.ExchangeModes_Encrypted;
                case ExchangeModes.NotEncrypted:
                    return Resources.ExchangeModes_NotEncrypted;
                default:
                    return exchangeMode.ToString();
            }
        }
    }
}
