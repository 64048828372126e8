using System;
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Platform check, toast and usage event for the OMEN Broadcast virtual camera.
    /// </summary>
    public static partial class OmenBroadcastUtility
    {
        private const string BROADCAST_TOAST_TITLE = "OMEN Broadcast";

        /// <summary>
        /// The Broadcast effects run on the NVIDIA GPU, so a platform is supported when it has a
        /// system id and an NVIDIA video controller.
        /// </summary>
        public static bool IsPlatformSupport(string systemId)
        {
            return !string.IsNullOrEmpty(systemId) && IsNvidiaDriverSupport();
        }

        public static void PopupOmenBroadcastToast(OmenBroadcastToastType toastType)
        {
            try
            {
                Utility.SendToast(BROADCAST_TOAST_TITLE, toastType.ToString());
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"PopupOmenBroadcastToast {toastType}: {ex.Message}");
            }
        }

        /// <summary>
        /// Records whether a program opened (true) or released (false) the virtual camera.
        /// </summary>
        public static void SendCameraSelectedGA(bool isSelected)
        {
            VSAppCenterLogger.Instance.SendEvent("OmenBroadcastEvent", $"CameraSelected={isSelected}");
        }
    }
}
