using System;
using Utility.Logger;

namespace SureFox.Code.Logger
{
    /// <summary>
    /// These methods only enqueue entries tagged with logPath. Nothing is written to disk here.
    /// </summary>
    public class Logger
    {
        #region Variable Region

        /// <summary>
        /// Log path
        /// </summary>
        private static string logPath = @"C:\SureFox_ServiceLog.txt";

        #endregion Variable Region

        #region Public Method Region

        /// <summary>
        /// Log the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogMessage(string message)
        {
            // Add to SureFox log queue..
            LoggerThread.queue.Enqueue(new LogMessage(message, logPath));
        }

        /// <summary>
        /// Log exception
        /// </summary>
        public static void LogException(Exception exp)
        {
            // Add to SureFox log queue..
            LoggerThread.queue.Enqueue(new LogMessage(exp.Message, logPath));
            // An exception becomes two separate entries: the message first, then the stack trace.
            LoggerThread.queue.Enqueue(new LogMessage(exp.StackTrace, logPath));
        }

        #endregion Public Method Region
    }
}
