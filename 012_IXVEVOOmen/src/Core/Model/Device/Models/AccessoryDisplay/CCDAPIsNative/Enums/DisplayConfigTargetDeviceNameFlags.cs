/*
 * Flags telling where a target's friendly monitor name came from and whether its EDID manufacturer
 * and product codes are valid.
 */
using System;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums
{
    /// <summary>
    /// Flags for DISPLAYCONFIG_TARGET_DEVICE_NAME
    /// </summary>
    [Flags]
    public enum DisplayConfigTargetDeviceNameFlags : uint
    {
        None = 0,
        
        FriendlyNameFromEDID = 0x00000001,

        FriendlyNameForced = 0x00000002,

        EDIDIdsValid = 0x00000004
    }
}
