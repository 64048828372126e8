using System;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums
{
    /// <summary>
    /// Flags for DISPLAYCONFIG_PATH_INFO Structure
    /// </summary>
    [Flags]
    public enum DisplayConfigPathInfoFlags : uint
    {
        /// <summary>
        /// DisplayConfigPathInfo.Flags is a plain uint, so cast it to this type before testing
        /// bits.
        /// </summary>
        None = 0,

        /// <summary>
        /// The path is active or inactive (even with the monitor connected). If a path is inactive, it does not mean the monitor is disconnected; it means the operating system no longer wants to use it.
        /// </summary>
        Active = 0x00000001,

        /// <summary>
        /// Set when the path prefers an unscaled mode.
        /// </summary>
        PreferredUnscaled = 0x00000004,

        /// <summary>
        /// If the flag is set, the path supports virtual modes.
        /// </summary>
        SupportVirtualMode = 0x00000008,

        /// <summary>
        /// Bits combine, so test them with a mask rather than equality.
        /// </summary>
        BoostRefreshRate = 0x00000010
    }
}
