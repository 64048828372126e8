using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    /// <summary>
    /// LOD, Lift cut off level
    /// </summary>
    public enum LiftCutOffLv: byte
    {
        OFF = 0x00,
        MM_2 = 0x01,
        MM_3 = 0x02,
        USER_DEFINE = 0x03,
    }
}
