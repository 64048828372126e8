/*
 * Forwards each log level to the shared Logger.Log trace; while none is assigned, the
 * null-conditional calls make every message a silent no-op.
 */
using System;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.Internal
{
    internal static class Log
    {
        public static void Debug(string message)
        {
            Logger.Log?.Debug(message);
        }

        public static void Info(string message)
        {
            Logger.Log?.Info(message);
        }

        public static void Warn(string message)
        {
            Logger.Log?.Warn(message);
        }

        public static void Error(string message)
        {
            Logger.Log?.Error(message);
        }

        public static void Error(Exception ex, string message)
        {
            Logger.Log?.Error(ex, message);
        }
    }
}
