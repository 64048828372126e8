/*
 * Flags read from a path source's status field; only the in-use bit is defined.
 */
using System;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums
{
    /// <summary>
    /// DISPLAYCONFIG_SOURCE_* constants
    /// </summary>
    [Flags]
    public enum DisplayConfigSourceStatus
    {
        Zero = 0,

        InUse = 0x00000001
    }
}
