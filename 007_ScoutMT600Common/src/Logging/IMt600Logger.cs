/*
 * Contract for logging an error message together with its causing exception.
 */
using System;

namespace Scout.MT600.Common.Logging
{
    public interface IMt600Logger
    {
        void LogError(string message, Exception ex);
    }
}
