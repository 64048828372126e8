using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    /// <summary>
    /// The gaps of three between values match the three bytes of one color, for example SET_COLOR_2
    /// = 9 = 3 * 3.
    /// </summary>
    public enum ColorIndex
    {
        //SHOW_MODE_SINGLE_COLOR (set one color)
        SET_COLOR_0 = 3,

        //SHOW_MODE_MULTI_COLOR (set two colors)
        SET_COLOR_1 = 6,
        SET_COLOR_2 = 9,

        //SHOW_MODE_MULTI_COLOR (set three colors)
        SET_COLOR_3 = 12,

        //SHOW_MODE_MULTI_COLOR (set fourn colors)
        SET_COLOR_4 = 15,
    }
}
