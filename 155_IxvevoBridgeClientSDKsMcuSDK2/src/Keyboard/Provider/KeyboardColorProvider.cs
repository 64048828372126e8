/*
 * Fills the color and mode fields of a LightingSetting from hex color strings. SetColors sends a
 * single color to slot 0, or a list of up to four to slots 1 to 4 through a lazily built
 * position-to-slot table. AssignBytesToIndex splits each string into red, green and blue bytes
 * with ParseColor and sets ShowMode and ColorNumber as a side effect.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Provider
{
    public static class KeyboardColorProvider
    {
        private static Dictionary<int, ColorIndex> _colorPageTable;
        /// <summary>
        /// Built on first access; maps list positions 0 to 3 onto SET_COLOR_1 to SET_COLOR_4.
        /// </summary>
        private static Dictionary<int, ColorIndex> ColorPageTable
        {
            get
            {
                if(_colorPageTable == null)
                {
                    _colorPageTable = new Dictionary<int, ColorIndex>();

                    _colorPageTable.Add(0, ColorIndex.SET_COLOR_1);
                    _colorPageTable.Add(1, ColorIndex.SET_COLOR_2);
                    _colorPageTable.Add(2, ColorIndex.SET_COLOR_3);
                    _colorPageTable.Add(3, ColorIndex.SET_COLOR_4);
                }
                return _colorPageTable;
            }
        }



        public static void SetPresetColor(LightingSetting setting, byte showMode)
        {
            setting.ShowMode = showMode;
            setting.ColorNumber = 4;
        }

        public static void SetColors(LightingSetting setting, List<String> listColor)
        {
            if(listColor.Count == 1)
            {
                AssignBytesToIndex(
                    setting, 
                    ColorIndex.SET_COLOR_0, 
                    listColor[0]);
                return;
            }
            // With more than four colors, ColorPageTable[4] throws KeyNotFoundException, and an
            // empty list changes nothing. ColorNumber ends as the last slot written, for example 2
            // for three colors.
            for (int i = 0; i < listColor.Count; i++)
            {
                AssignBytesToIndex(
                    setting,
                    ColorPageTable[i],
                    listColor[i]);
            }
        }

        private static void AssignBytesToIndex(LightingSetting setting, ColorIndex index, string colorStr)
        {
            // Offsets count from the end, so any prefix such as '#' is skipped: for "#FF8000"
            // (length 7) the pairs start at 1, 3 and 5. The variable named blue holds the first
            // pair and is stored in R, and red holds the last pair and goes to B, giving R=0xFF,
            // G=0x80, B=0x00. Strings shorter than six characters give a negative start and
            // Substring throws.
            int blueStartFrom = colorStr.Length - 2;
            int greenStartFrom = colorStr.Length - 4;
            int redStartFrom = colorStr.Length - 6;

            var blue = ParseColor(colorStr, redStartFrom);
            var green = ParseColor(colorStr, greenStartFrom);
            var red = ParseColor(colorStr, blueStartFrom);

            // This is the value for the multi-color slots; only slot 0 sets it to 0, and an
            // unmatched index leaves it at 1.
            setting.ShowMode = 1;

            switch (index)
            {
                case ColorIndex.SET_COLOR_0:
                    setting.R0 = blue;
                    setting.G0 = green;
                    setting.B0 = red;
                    setting.ShowMode = 0;
                    break;
                case ColorIndex.SET_COLOR_1:
                    setting.R1 = blue;
                    setting.G1 = green;
                    setting.B1 = red;
                    setting.ColorNumber = 0;
                    break;
                case ColorIndex.SET_COLOR_2:
                    setting.R2 = blue;
                    setting.G2 = green;
                    setting.B2 = red;
                    setting.ColorNumber = 1;
                    break;
                case ColorIndex.SET_COLOR_3:
                    setting.R3 = blue;
                    setting.G3 = green;
                    setting.B3 = red;
                    setting.ColorNumber = 2;
                    break;
                case ColorIndex.SET_COLOR_4:
                    setting.R4 = blue;
                    setting.G4 = green;
                    setting.B4 = red;
                    setting.ColorNumber = 3;
                    break;
                default:
                    break;
            }
        }

        public static byte ParseColor(String input, int rangeFrom)
        {
            // Each pair must be hex digits only; AllowHexSpecifier does not accept a "0x" prefix,
            // so bad input throws FormatException.
            return Byte.Parse(input.Substring(rangeFrom, 2), NumberStyles.AllowHexSpecifier);
        }
    }
}
