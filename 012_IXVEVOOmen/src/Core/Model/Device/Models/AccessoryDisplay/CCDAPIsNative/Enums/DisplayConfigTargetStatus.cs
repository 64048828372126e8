/*
 * Status bits of a path target: whether it is in use, whether it can be forced, and at which scope
 * availability was forced.
 */
using System;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums
{
    /// <summary>
    /// DISPLAYCONFIG_TARGET_* constant
    /// </summary>
    [Flags]
    public enum DisplayConfigTargetStatus : uint
    {
        Zero = 0,

        InUse = 0x00000001,

        FORCIBLE = 0x00000002,

        ForcedAvailabilityBoot = 0x00000004,

        ForcedAvailabilityPath = 0x00000008,

        ForcedAvailabilitySystem = 0x00000010
    }
}
