/*
 * Appends timestamped error text to a log file named relative to the working directory, keeping
 * one backup once it passes 30 MB. OnGetError notifies the optional GetError subscriber, then
 * logs; the exception overload filters, rotates and hands the text to the string overload, which
 * opens and closes the file per call.
 */
using System;
using System.IO;
using Scout.MT600.Common.Properties;

namespace Scout.MT600.Common.ErrorLog
{
    public static class ErrorLogClass
    {
        private const string ErrorLogFileName = "ErrorLog.log";
        private const string ErrorLogBackupFileName = "ErrorLog.log.bak";

        public static ErrorDelegate GetError;

        public static void OnGetError(Exception ex)
        {
            if (GetError != null)
            {
                GetError(ex);
            }
            WriteErrorLog(ex);
        }

        public static void WriteErrorLog(string strErrorText)
        {
            TextWriter tw = File.AppendText(ErrorLogFileName);
            tw.WriteLine(DateTime.Now + Resources.ErrorLogClass_ErrorString + strErrorText + "\n");
            tw.Close();
        }

        public static void WriteErrorLog(Exception ex)
        {
            // IOExceptions whose message mentions COM are dropped entirely and never written.
            if (ex is IOException && ex.Message.Contains("COM"))
                return;

            if (File.Exists(ErrorLogFileName))
            {
                try
                {
                    var errorLogFile = new FileInfo(ErrorLogFileName);
                    if (errorLogFile.Length > 30*1024*1024) //30 MB
                    {
                        // An existing backup is deleted first because File.Move throws if the
                        // destination exists.
                        if (File.Exists(ErrorLogBackupFileName))
                            File.Delete(ErrorLogBackupFileName);

                        File.Move(ErrorLogFileName, ErrorLogBackupFileName);
                    }
                }
                catch (Exception exc)
                {
                    WriteErrorLog(exc.ToString());
                }
            }

            WriteErrorLog(ex.ToString());
        }
    }

    public delegate void ErrorDelegate(Exception ex);
}
