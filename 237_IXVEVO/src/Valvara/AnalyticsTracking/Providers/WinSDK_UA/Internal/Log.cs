/*
 * Static wrappers pass each message, at its level, to the ITrace held in Logger.Log, reading that
 * property on every call. While no trace is set, every call does nothing, so a trace can be set at
 * any point.
 */
using System;

namespace IXVEVO.Valvara.AnalyticsTracking.Providers.WinSDK_UA.Internal
{
    internal static class Log
    {
        public static void Debug(string message)
        {
            // Reading the property into a local once means the null check and the call use the
            // same instance.
            var logger = Logger.Log;
            logger?.Debug(message);
        }

        public static void Info(string message)
        {
            var logger = Logger.Log;
            logger?.Info(message);
        }

        public static void Warn(string message)
        {
            var logger = Logger.Log;
            logger?.Warn(message);
        }

        public static void Error(string message)
        {
            var logger = Logger.Log;
            logger?.Error(message);
        }

        public static void Error(Exception ex, string message)
        {
            var logger = Logger.Log;
            logger?.Error(ex, message);
        }
    }

    internal class Logger
    {
        public static IXVEVO.Valvara.Logger.APIs.ITrace Log { get; set; }
    }
}
