/*
 * Holds the enum that picks which component ConvertRGBtoHSL returns.
 */
using System;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class SharedLightingConsts
    {
        public enum HSL
        {
            Hue = 0,
            Saturation,
            Brightness
        };
    }
}
