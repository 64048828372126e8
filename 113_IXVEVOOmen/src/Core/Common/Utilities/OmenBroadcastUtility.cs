using System;
using System.Management;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Checks that OMEN Broadcast (virtual camera and microphone) can run. Stand-in: the OMEN virtual
    /// video/audio drivers and their SDKs are not part of this build, so those checks answer false;
    /// the NVIDIA check looks at the installed video controllers.
    /// </summary>
    public static partial class OmenBroadcastUtility
    {
        /// <summary>
        /// Set when an installation asks for a restart before the feature can be used.
        /// </summary>
        public static bool RestartFlag { get; set; }

        public static bool IsNvidiaDriverSupport()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_VideoController"))
                {
                    foreach (ManagementObject controller in searcher.Get())
                    {
                        if ((controller["Name"] as string ?? string.Empty).IndexOf("NVIDIA", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool IsVideoDriverVerSupport() => false;

        public static bool IsAudioDriverVerSupport() => false;

        public static bool IsOMENVideoDriverInstall() => false;

        public static bool IsOMENAudioDriverInstall() => false;

        public static bool IsCommonSDKSupport() => false;

        public static bool IsVideoSDKSupport() => false;

        public static bool IsAudioSDKSupport() => false;
    }
}
