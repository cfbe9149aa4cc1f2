/*
 * Appends error text to Error.log in the current working directory, opening and closing the file
 * on each call. OnGetError first passes the exception to any subscribed GetError handlers and then
 * logs it. The exception overload also rotates the log once it grows past 30 MB, keeping a single
 * Error.bak.
 */
namespace ScoutConfig.SharedClasses 
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;

    public static class ErrorLogClass
    {
       public static ErrorDelegate GetError; 

       [MethodImpl(MethodImplOptions.NoInlining)]
       public static void OnGetError(Exception ex)
       {
            if (GetError != null)
                GetError(ex);

            WriteErrorLog(ex);
       }

        /// <summary>
        /// запись ошибки в лог
        /// </summary>
        /// <param name="strErrorText"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteErrorLog(string strErrorText)
        {
            TextWriter txtWriter = File.AppendText("Error.log");
            txtWriter.WriteLine(DateTime.Now + ScoutConfig.Properties.Resources.ErrorLogClass_ErrorString + strErrorText + "\n\n");
            txtWriter.Close();
        }

        /// <summary>
        /// запись ошибки в лог
        /// </summary>
        /// <param name="ex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteErrorLog(Exception ex)
        {
            //проигнорировать блокирование файла
            if (ex is IOException && ex.Message.Contains(@"Файл занят процессом"))
                return;

            //If size of error log is greater 30 mb
            if (File.Exists("Error.log"))
            {
                try
                {
                    FileInfo errFi = new FileInfo("Error.log");
                    // The limit is 31,457,280 bytes, and the file is moved only once it is
                    // strictly larger than that.
                    if (errFi.Length > 30*1024*1024)
                    {
                        if (File.Exists("Error.bak"))
                        {
                            // File.Move throws when the target exists, so the old backup is
                            // removed first.
                            File.Delete("Error.bak");
                        }
                        File.Move("Error.log", "Error.bak");
                    }
                }
                catch (Exception Ex)
                {
                    // A rotation failure is written to the log instead of thrown, and the original
                    // exception below is still logged.
                    WriteErrorLog(Ex.ToString());
                }
            }
            WriteErrorLog(ex.ToString());
        }
    }
}
