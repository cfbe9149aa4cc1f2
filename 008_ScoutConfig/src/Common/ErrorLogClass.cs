/*
 * Appends timestamped error text to a log file in the working directory, rolling it to one backup
 * file once it passes 30 MB. OnGetError first passes the exception to any subscribed handler, then
 * logs it. An IOException whose message contains "COM" is not logged.
 */
using System;
using System.IO;
using System.Windows.Controls;
using ScoutConfig.Common.Properties;
using ScoutConfig.Transport;

namespace ScoutConfig.Common
{
    public static class ErrorLogClass
    {
        const string ErrorLogFileName = "ErrorLog.log";
        const string ErrorLogBackupFileName = "ErrorLog.log.bak";

        public static Transport.Informator.ErrorDelegate GetError;

        public static void OnGetError(Exception ex)
        {
            if (GetError != null)
                GetError(ex);

            WriteErrorLog(ex);
        }

        public static void WriteErrorLog(string strErrorText)
        {
            var sw = File.AppendText(ErrorLogFileName);

            // WriteLine adds its own line break after the "\n", so entries end with a blank line.
            sw.WriteLine(DateTime.Now + Resources.ErrorLogClass_ErrorString + strErrorText + "\n");

            sw.Close();
        }

        public static void WriteErrorLog(Exception ex)
        {
            if (ex is IOException && ex.Message.Contains("COM"))
                return;

            if (File.Exists(ErrorLogFileName))
            {
                try
                {
                    var info = new FileInfo(ErrorLogFileName);

                    // The limit is 31,457,280 bytes.
                    if (info.Length > 30*1024*1024)
                    {
                        // The old backup is deleted first because File.Move throws when the
                        // destination already exists.
                        if (File.Exists(ErrorLogBackupFileName))
                            File.Delete(ErrorLogBackupFileName);

                        File.Move(ErrorLogFileName, ErrorLogBackupFileName);
                    }
                }
                catch (Exception e)
                {
                    // If rotation fails, the failure is logged and the original error is still
                    // appended.
                    WriteErrorLog(e.ToString());
                }
            }
            
            WriteErrorLog(ex.ToString());
        }
    }
}
