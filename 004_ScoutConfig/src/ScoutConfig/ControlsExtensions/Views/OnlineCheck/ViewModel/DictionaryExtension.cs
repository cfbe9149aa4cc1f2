/*
 * Looks up a preference by name and returns its value as text. It returns null when the name is
 * absent or the stored value is null.
 */
using Scout.MT600.Configuration;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    public static class DictionaryExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDictionaryValue(this Dictionary<string, MainPreference> dictionary, string parameterName)
        {
            if (dictionary.ContainsKey(parameterName))
            {
                // Checking for null first avoids calling ToString on a missing value.
                if (dictionary[parameterName].Value == null)
                    return null;
                else
                    return dictionary[parameterName].Value.ToString();
            }
            else
                return null;
        }
    }
}
