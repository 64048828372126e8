using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    /// <summary>
    /// Color numbers
    /// </summary>
    public enum ColorNumbers : byte
    {
        /// <summary>
        /// COLOR_NUMBER_SINGLE_COLOR
        /// </summary>
        COLOR_NUMBER_SINGLE_COLOR = 0,
        /// <summary>
        /// COLOR_NUMBER_TWO_COLORS
        /// </summary>
        COLOR_NUMBER_TWO_COLORS = 1,
        /// <summary>
        /// COLOR_NUMBER_THREE_COLORS
        /// </summary>
        COLOR_NUMBER_THREE_COLORS = 2,
        /// <summary>
        /// COLOR_NUMBER_FOUR_COLORS
        /// </summary>
        COLOR_NUMBER_FOUR_COLORS = 3,
        /// <summary>
        /// COLOR_NUMBER_PRESET
        /// </summary>
        COLOR_NUMBER_PRESET = 4
    }
}
