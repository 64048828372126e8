using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    /// <summary>
    /// The values are not in millimetre order, since MM_1 was added after USER_DEFINE.
    /// </summary>
    public enum LiftCutOffLv : byte
    {
        OFF = 0,
        MM_2,
        MM_3,
        USER_DEFINE,
        /// <summary>
        /// Has the value 4, which is the number sent for it.
        /// </summary>
        MM_1,//should be send to FW as 4,
        LOD_2mm = MM_2,
    }
}
