using System;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Core.Common.Extensions
{
    /// <summary>
    /// Writes to the shared OMEN log on behalf of any object. Each line starts with the source's
    /// name (the text itself when the source is a string, else its type name) and the calling
    /// member.
    /// </summary>
    public static class LoggingExtensions
    {
        public static void LogInfo(this object source, string message, [CallerMemberName] string methodName = "")
        {
            OMENEventSource.Log.Info(Format(source, message, methodName));
        }

        /// <summary>
        /// Logs the text itself: "message".LogInfo().
        /// </summary>
        public static void LogInfo(this string message)
        {
            OMENEventSource.Log.Info(message);
        }

        public static void LogWarn(this object source, string message, [CallerMemberName] string methodName = "")
        {
            OMENEventSource.Log.Warn(Format(source, message, methodName));
        }

        public static void LogError(this object source, string message, [CallerMemberName] string methodName = "")
        {
            OMENEventSource.Log.Error(Format(source, message, methodName));
        }

        /// <summary>
        /// Logs the text itself: "message".LogError().
        /// </summary>
        public static void LogError(this string message)
        {
            OMENEventSource.Log.Error(message);
        }

        public static void LogTrace(this object source, string message = "", [CallerMemberName] string methodName = "")
        {
            OMENEventSource.Log.Verbose(Format(source, message, methodName));
        }

        public static void LogException(this object source, Exception exception, string message = "", [CallerMemberName] string methodName = "")
        {
            OMENEventSource.Log.Error(exception, Format(source, message, methodName));
        }

        private static string Format(object source, string message, string methodName)
        {
            string sourceName = source as string ?? source?.GetType().Name;
            return $"{sourceName}::{methodName}, {message}";
        }
    }
}
