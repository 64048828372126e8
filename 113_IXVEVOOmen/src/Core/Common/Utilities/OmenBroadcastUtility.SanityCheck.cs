using System;
using System.Management;
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// State shared by the OMEN Broadcast startup check: the result of the last package install, the
    /// request to rebuild the check screen, and the GPU generation that picks the SDK package.
    /// </summary>
    public static partial class OmenBroadcastUtility
    {
        /// <summary>
        /// Outcome of the last download/verify/install step; each step of the install chain reads it.
        /// </summary>
        public static bool InstallResult { get; set; }

        /// <summary>
        /// Set when the broadcast check screen has finished (or failed) and must start afresh next time.
        /// </summary>
        public static bool ResetSanityCheckVM { get; set; }

        /// <summary>
        /// True while the broadcast welcome/onboarding guide is in progress.
        /// </summary>
        public static bool IsOnboardingState { get; set; }

        /// <summary>
        /// GPU generation from the installed NVIDIA video controller name (RTX 40xx, 30xx, 20xx);
        /// anything else is Other.
        /// </summary>
        public static OmenBroadcastVideoType GetVideoType()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_VideoController"))
                {
                    foreach (ManagementObject controller in searcher.Get())
                    {
                        var type = GetVideoType(controller["Name"] as string);
                        if (type != OmenBroadcastVideoType.Other)
                        {
                            return type;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return OmenBroadcastVideoType.Other;
        }

        /// <summary>
        /// Maps a video controller name such as "NVIDIA GeForce RTX 4070 Laptop GPU" to its generation.
        /// </summary>
        public static OmenBroadcastVideoType GetVideoType(string controllerName)
        {
            var name = controllerName ?? string.Empty;
            if (name.IndexOf("NVIDIA", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return OmenBroadcastVideoType.Other;
            }
            var index = name.IndexOf("RTX", StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return OmenBroadcastVideoType.Other;
            }
            var model = name.Substring(index + 3).TrimStart(' ', '-');
            if (model.StartsWith("40", StringComparison.Ordinal))
            {
                return OmenBroadcastVideoType.RTX4;
            }
            if (model.StartsWith("30", StringComparison.Ordinal))
            {
                return OmenBroadcastVideoType.RTX3;
            }
            if (model.StartsWith("20", StringComparison.Ordinal))
            {
                return OmenBroadcastVideoType.RTX2;
            }
            return OmenBroadcastVideoType.Other;
        }
    }
}
