/*
 * Byte zone codes for the mouse; numbering starts at 1 and no member has the value 0.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    public enum LightingZone : byte
    {
        Logo = 1,
        Wheel = 2,
    }
}
