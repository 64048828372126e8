using System;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Log messages of the Core utilities. The application subscribes its own loggers to the
    /// handlers; without a subscriber a message goes nowhere.
    /// </summary>
    public static class CoreUtilitiesLogger
    {
        public static event EventHandler<string> LogInfoHandler;

        public static event EventHandler<string> LogErrorHandler;

        public static void LogInfo(string message)
        {
            LogInfoHandler?.Invoke(null, message);
        }

        public static void LogError(string message)
        {
            LogErrorHandler?.Invoke(null, message);
        }
    }
}
