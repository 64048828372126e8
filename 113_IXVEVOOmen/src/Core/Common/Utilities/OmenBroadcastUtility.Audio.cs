using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Usage event for the OMEN Broadcast virtual audio devices.
    /// </summary>
    public static partial class OmenBroadcastUtility
    {
        /// <summary>
        /// Records which virtual audio command (speaker or microphone switch, processing start or
        /// stop) the background received.
        /// </summary>
        public static void SendAudioSelectedGA(PipeCommand command)
        {
            VSAppCenterLogger.Instance.SendEvent("OmenBroadcastEvent", $"AudioSelected={command}");
        }
    }
}
