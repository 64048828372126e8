using System;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.SharedSettings.Utilities
{
    /// <summary>
    /// Static facade over SharedTrace.Log; each call forwards the message unchanged, with no
    /// filtering or formatting here.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Log an informational message
        /// </summary>
        /// <param name="message"></param>
        public static void Debug(string message)
        {
            // The first call through any of these methods creates the SharedTrace singleton.
            Logger.SharedTrace.Log.Debug(message);
        }

        /// <summary>
        /// Log an important message
        /// </summary>
        /// <param name="message"></param>
        public static void Info(string message)
        {
            Logger.SharedTrace.Log.Info(message);
        }

        /// <summary>
        /// Log a warning message
        /// </summary>
        /// <param name="message"></param>
        public static void Warn(string message)
        {
            Logger.SharedTrace.Log.Warn(message);
        }

        /// <summary>
        /// Log an error message
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message)
        {
            Logger.SharedTrace.Log.Error(message);
        }

        /// <summary>
        /// Log an error message and exception
        /// </summary>
        /// <param name="message"></param>
        public static void Error(Exception ex, string message)
        {
            // The exception comes first here, unlike the message-only overloads.
            Logger.SharedTrace.Log.Error(ex, message);
        }
    }
}
