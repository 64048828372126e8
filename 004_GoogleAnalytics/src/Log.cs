/*
 * Static wrappers pass each message to Logger.Log; the null-conditional call makes every method do
 * nothing while Logger.Log is null.
 */
using System;
using GoogleAnalytics.Trace;

namespace GoogleAnalytics
{
    internal class Log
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
