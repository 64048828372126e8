/*
 * Flags for QueryDisplayConfig and GetDisplayConfigBufferSizes; AllPaths, OnlyActivePaths or
 * DatabaseCurrent chooses which paths come back, and the other bits are added to that choice.
 */
using System;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums
{
    /// <summary>
    /// General Flags for QueryDisplayConfig Function
    /// </summary>
    [Flags]
    public enum QueryDisplayFlags : uint
    {
        Zero = 0,

        AllPaths = 0x00000001,

        OnlyActivePaths = 0x00000002,

        DatabaseCurrent = 0x00000004,

        VirtualModeAware = 0x00000010,

        IncludeHmd = 0x00000020,

        VirtualRefreshRateAware = 0x00000040
    }
}
