using System;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Passes exception messages to the analytics tracker that the application subscribes to
    /// GAExceptionEventHandler.
    /// </summary>
    public static class GAExecptionProcessor
    {
        public static event EventHandler<string> GAExceptionEventHandler;

        public static void SendGAException(string exceptionMessage)
        {
            GAExceptionEventHandler?.Invoke(null, exceptionMessage);
        }
    }
}
