using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    /// <summary>
    /// Numbers start at 1, so a 0 in a reply matches no member.
    /// </summary>
    public enum PowerSource : byte
    {
        POWER_SOURCE_TYPEC_3A = 1,
        POWER_SOURCE_TYPEC_1P5A = 2,
        POWER_SOURCE_TYPEA_TYPEC_0P9A = 3,
        POWER_SOURCE_TYPEA_1P8A = 4,
        /// <summary>
        /// No USB supply reading (no pad open); never sent by the pad.
        /// </summary>
        Battery,
    }
}
