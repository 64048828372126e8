/*
 * Fills the color bytes of a LightingSetting from hex color strings. SetColors sends a single
 * color to slot 0 and a longer list to slots 1 to 4 through ColorPageTable. AssignBytesToIndex
 * parses each string and also rewrites the show mode and color count, so the values set by the
 * last color win. SetPresetColor instead sets only the mode and a count of four and leaves the
 * colors untouched.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum;

using MouseData = Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data;
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Provider
{
    public static class MouseColorProvider
    {
        static Dictionary<int, Enum.ColorIndex> _colorPageTable;

        /// <summary>
        /// Built lazily with no locking. It maps list positions 0..3 to slots 1..4, so a list of
        /// five or more colors throws KeyNotFoundException at position 4.
        /// </summary>
        static Dictionary<int, Enum.ColorIndex> ColorPageTable {
            get {
                if (_colorPageTable == null)
                {
                    _colorPageTable = new Dictionary<int, Enum.ColorIndex>();
                    _colorPageTable.Add(0, Enum.ColorIndex.SET_COLOR_1);
                    _colorPageTable.Add(1, Enum.ColorIndex.SET_COLOR_2);
                    _colorPageTable.Add(2, Enum.ColorIndex.SET_COLOR_3);
                    _colorPageTable.Add(3, Enum.ColorIndex.SET_COLOR_4);
                }

                return _colorPageTable;
            }
        }

        public static void SetPresetColor(MouseData.LightingSetting setting, byte showMode)
        {
            setting.ShowMode = showMode;
            setting.ColorNumber = 0x04;
        }

        /// <summary>
        /// An empty list changes nothing, and a one-element list is treated as the logo color.
        /// </summary>
        public static void SetColors(MouseData.LightingSetting setting, List<string> listColor)
        {
            //Logo Enable
            if (listColor.Count == 1)
            {
                AssignBytesToIndex(setting, Enum.ColorIndex.SET_COLOR_0, listColor[0]);
                return;
            }

            // Preset Color Enable
            for (int iIdx = 0; iIdx < listColor.Count; iIdx++)
            {
                // Slots are filled in list order, so ColorNumber ends as the count minus one;
                // three colors leave it at 2.
                AssignBytesToIndex(setting, ColorPageTable[iIdx], listColor[iIdx]);
            }
        }

        private static void AssignBytesToIndex(LightingSetting setting, ColorIndex index, string colorStr)
        {
            // Only the last six characters are read, as RRGGBB, so a leading '#' is ignored:
            // "#FF8000" gives R 255, G 128, B 0. Strings shorter than six characters make
            // Substring throw.
            int colorFrom = colorStr.Length - 2;
            int greenFrom = colorStr.Length - 4;
            int redFrom = colorStr.Length - 6;


            byte R = ParseColor(colorStr, redFrom);
            byte G = ParseColor(colorStr, greenFrom);
            byte B = ParseColor(colorStr, colorFrom);

            // Default for slots 1 to 4; the slot 0 case below overrides it to 0.
            setting.ShowMode = 1;

            switch (index)
            {
                case ColorIndex.SET_COLOR_0:
                    setting.R0 = R;
                    setting.G0 = G;
                    setting.B0 = B;
                    setting.ShowMode = 0;
                    setting.ColorNumber = 0;
                    break;
                case ColorIndex.SET_COLOR_1:
                    setting.R1 = R;
                    setting.G1 = G;
                    setting.B1 = B;
                    setting.ColorNumber = 0;
                    break;
                case ColorIndex.SET_COLOR_2:
                    setting.R2 = R;
                    setting.G2 = G;
                    setting.B2 = B;
                    setting.ColorNumber = 1;
                    break;
                case ColorIndex.SET_COLOR_3:
                    setting.R3 = R;
                    setting.G3 = G;
                    setting.B3 = B;
                    setting.ColorNumber = 2;
                    break;
                case ColorIndex.SET_COLOR_4:
                    setting.R4 = R;
                    setting.G4 = G;
                    setting.B4 = B;
                    setting.ColorNumber = 3;
                    break;
            }
        }
        private static byte ParseColor(string input, int rangeFrom)
        {
            // AllowHexSpecifier accepts two hex digits without a 0x prefix; any other character
            // throws FormatException.
            return byte.Parse(input.Substring(rangeFrom, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
        }
    }
}
