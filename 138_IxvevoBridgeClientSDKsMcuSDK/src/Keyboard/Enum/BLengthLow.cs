/*
 * Low payload-length bytes for keyboard frames. Members that share a value (8, 60) are equal, so
 * the value 8 cannot be told apart as READ_DEVICE_INFO or REPORT_SET_AUDIO_ANIM_DATA.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    /// <summary>
    /// The BlengthLow constants
    /// </summary>
    public enum BLengthLow : byte
    {
        SET_KEYBOARD_ON_OFF = 1,
        ENABLE_SW_SET_GET = 2,
        READ_DEVICE_INFO = 8,
        SET_LED_ON_OFF = 18,
        SET_LIGHTING_EFFECT_DATA = 22,
        REPORT_SET_AUDIO_ANIM_DATA = 8,
        COLOR_PAGE_1 = 60,
        COLOR_PAGE_2 = 60,
        COLOR_PAGE_3 = 24
    }
}
