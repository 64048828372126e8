using System;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    /// <summary>
    /// The profiles backend has no logger of its own: each message is handed to whoever subscribed
    /// to the matching event (the sender is null).
    /// </summary>
    public static class LoggingUtility
    {
        public static event EventHandler<string> LogInfoEvent;

        public static event EventHandler<string> LogErrorEvent;

        public static void LogInfo(string message)
        {
            LogInfoEvent?.Invoke(null, message);
        }

        public static void LogError(string message)
        {
            LogErrorEvent?.Invoke(null, message);
        }
    }
}
