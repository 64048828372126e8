/*
 * Static facade that forwards each Debug, Info, Warn and Error call unchanged to
 * UnifiedLogger.Log, so callers need no logger namespace. The Error overload that takes an
 * exception passes it on together with the message.
 */
using System;
using IXVEVO.UnifiedLogin.Utilities.Logger;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class Log
    {
        public static void Debug(string message)
        {
            IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogger.Log.Debug(message);
        }

        public static void Info(string message)
        {
           IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogger.Log.Info(message);
        }

        public static void Warn(string message)
        {
            IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogger.Log.Warn(message);
        }

        public static void Error(string message)
        {
            IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogger.Log.Error(message);
        }

        public static void Error(Exception ex, string message)
        {
            IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogger.Log.Error(ex, message);
        }
    }
}
