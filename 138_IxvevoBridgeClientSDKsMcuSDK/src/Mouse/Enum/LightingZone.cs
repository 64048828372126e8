/*
 * Byte zone codes that start at 0x01; no member has the value 0x00.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    /// <summary>
    /// 燈號區域
    /// </summary>
    public enum LightingZone : byte
    {
        Logo = 0x01,
        Wheel = 0x02,
    }
}
