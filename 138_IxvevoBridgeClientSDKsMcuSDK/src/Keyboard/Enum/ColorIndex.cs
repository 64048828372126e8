/*
 * Picks which R/G/B slot of a LightingEffectSetting KeyboardColorProvider fills. The values step
 * by three but serve there only as switch labels, not offsets.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    /// <summary>
    /// Color index
    /// </summary>
    public enum ColorIndex
    {
        SET_COLOR_0 = 3,
        SET_COLOR_1 = 6,
        SET_COLOR_2 = 9,
        SET_COLOR_3 = 12,
        SET_COLOR_4 = 15
    }
}
