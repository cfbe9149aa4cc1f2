/*
 * Adds a lookup that returns a MainPreference's Value as text. It gives null both when the key is
 * absent and when the Value is null, so callers cannot tell the two cases apart.
 */
using System.Collections.Generic;
using Scout.MT600.Configuration;


namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    public static class DictionaryExtension
    {
        public static string GetDictionaryValue(this Dictionary<string, MainPreference> dictionary, string parameterName)
        {
            if (dictionary.ContainsKey(parameterName))
            {
                if (dictionary[parameterName].Value == null)
                {
                    return null;
                }
                else
                {
                    // The text comes from the value's own ToString, so its format depends on the
                    // value's runtime type.
                    return dictionary[parameterName].Value.ToString();
                }
            }
            
            return null;
        }
    }
}
