/*
 * Forwards the message and only the exception's Message text, comma-joined, to ErrorLogClass's
 * file.
 */
using System;
using Scout.MT600.Common.ErrorLog;

namespace Scout.MT600.Common.Logging
{
    public class Mt600Logger : IMt600Logger
    {
        public void LogError(string message, Exception ex)
        {
            ErrorLogClass.WriteErrorLog($"{message}, {ex.Message}");
        }
    }
}
