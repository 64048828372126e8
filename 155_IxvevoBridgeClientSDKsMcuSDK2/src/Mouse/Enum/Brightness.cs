using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    /// <summary>
    /// Brightness falls as the value rises, so 0 is full brightness and 3 is a quarter.
    /// </summary>
    public enum Brightness : byte
    {
        PERCENT_100 = 0,
        PERCENT_75 = 1,
        PERCENT_50 = 2,
        PERCENT_25 = 3,
    }
}
