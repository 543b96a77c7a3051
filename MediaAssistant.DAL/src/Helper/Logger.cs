using System;
using System.IO;

namespace MediaAssistant.DAL.Helper
{
    /// <summary>
    /// Appends time-stamped lines to MediaAssistant.log in the shared application data folder.
    /// </summary>
    public class Logger
    {
        public static readonly Logger Instance = new Logger();

        public void Write(string message)
        {
            lock (this)
            {
                File.AppendAllText(Path.Combine(SystemHelper.GetAppDataLocation(), "MediaAssistant.log"),
                                   string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}\r\n", DateTime.Now, message));
            }
        }

        public void Write(Exception exception)
        {
            Write(GetExceptionMessage(exception));
        }

        /// <summary>
        /// Type, message and stack trace of the exception and of each inner exception.
        /// </summary>
        public static string GetExceptionMessage(Exception exception)
        {
            return exception.ToString() + "\r\n";
        }
    }
}
