/*
 * Byte direction codes where 0 is clockwise and 1 is counter-clockwise.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum Directions : byte
    {
        DIRECTION_CLOCKWISE = 0,
        DIRECTION_COUNTER_CLOCKWISE = 1,
    }
}
