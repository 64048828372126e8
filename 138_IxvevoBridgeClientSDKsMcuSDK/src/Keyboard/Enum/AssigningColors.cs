using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    /// <summary>
    /// Enumerate the types of colors assigned
    /// </summary>
    public enum AssigningColors : byte
    {
        /// <summary>
        /// ASSIGNING_COLORS_ALL_KEY
        /// </summary>
        ASSIGNING_COLORS_ALL_KEY = 0,
        /// <summary>
        /// ASSIGNING_COLORS_SELECTED_KEY
        /// </summary>
        ASSIGNING_COLORS_SELECTED_KEY = 1
    }
}
