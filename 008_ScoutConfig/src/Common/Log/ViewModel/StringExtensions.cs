/*
 * Adds a case- or culture-aware substring test to strings, where a null source yields false.
 */
using System;

namespace ScoutConfig.Common.Log.ViewModel
{
    public static class StringExtensions
    {
        public static bool Contains (this String source, String toCheck, StringComparison comp)
        {
            return source?.IndexOf(toCheck, comp) >= 0;
        }
      
    }
}
