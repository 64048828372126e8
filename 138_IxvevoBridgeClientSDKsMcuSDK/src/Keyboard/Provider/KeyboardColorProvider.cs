/*
 * Fills a LightingEffectSetting from colors given as hex strings, or switches it to a preset.
 * SetColors puts a single color into slot 0 with ShowMode 0. For several colors it maps list
 * positions 0 to 3 onto slots 1 to 4 through ColorPageTable, and each of those assignments sets
 * ShowMode 1 and overwrites ColorNumber, so the last color decides it. AssignBytesToIndex reads
 * the last six characters of each string as RRGGBB through ParseColor.
 */
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Provider
{
    /// <summary>
    /// The KeyboardColorProvider
    /// </summary>
    public static class KeyboardColorProvider
    {
        static Dictionary<int, ColorIndex> _colorPageTable;
        /// <summary>
        /// Built on first access and never changed afterwards. Its keys are list positions 0 to 3,
        /// so a list of more than four colors throws KeyNotFoundException in SetColors.
        /// </summary>
        static Dictionary<int, ColorIndex> ColorPageTable
        {
            get
            {
                if (_colorPageTable == null)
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

        /// <summary>
        /// Sets the preset color.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="showMode">The show mode.</param>
        public static void SetPresetColor(LightingEffectSetting setting, byte showMode)
        {
            // Colors already in the setting are left as they are; only the mode and the preset
            // marker change.
            setting.ShowMode = showMode;
            setting.ColorNumber = (byte)(ColorNumbers.COLOR_NUMBER_PRESET);
        }
        /// <summary>
        /// Sets the colors.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="listColor">Color list for setting.</param>
        public static void SetColors(LightingEffectSetting setting, List<string> listColor)
        {
            // An empty list takes the else branch and assigns nothing, which leaves the setting
            // unchanged.
            if (listColor.Count == 1)
            {
                AssignBytesToIndex(setting, ColorIndex.SET_COLOR_0, listColor[0]);
            }
            else
            {
                // Start from second field
                for (var i = 0; i < listColor.Count; i++)
                {
                    // ColorNumber ends one below the count. For two colors the last call hits
                    // SET_COLOR_2, which writes COLOR_NUMBER_TWO_COLORS (1).
                    AssignBytesToIndex(setting, ColorPageTable[i], listColor[i]);
                }
            }
        }

        /// <summary>
        /// Assigns the bytes to index.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="index">The index.</param>
        /// <param name="colorStr">The color string.</param>
        private static void AssignBytesToIndex(LightingEffectSetting setting, ColorIndex index, string colorStr)
        {
            // Offsets count back from the end, so any prefix is ignored. For "#FF8000" (length 7),
            // r starts at 1 (FF = 255), g at 3 (80 = 128) and b at 5 (00 = 0). A string shorter
            // than six characters makes Substring throw.
            var bEnd = colorStr.Length - 2;
            var gEnd = colorStr.Length - 4;
            var rEnd = colorStr.Length - 6;

            var r = ParseColor(colorStr, rEnd);
            var g = ParseColor(colorStr, gEnd);
            var b = ParseColor(colorStr, bEnd);

            // Default for slots 1 to 4; the slot 0 case resets it to 0.
            setting.ShowMode = 1;

            switch (index)
            {
                case ColorIndex.SET_COLOR_0:
                    {
                        setting.R0 = r;
                        setting.G0 = g;
                        setting.B0 = b;
                        setting.ShowMode = 0;
                        break;
                    }
                case ColorIndex.SET_COLOR_1:
                    {
                        setting.R1 = r;
                        setting.G1 = g;
                        setting.B1 = b;
                        setting.ColorNumber = (byte)ColorNumbers.COLOR_NUMBER_SINGLE_COLOR;
                        break;
                    }
                case ColorIndex.SET_COLOR_2:
                    {
                        setting.R2 = r;
                        setting.G2 = g;
                        setting.B2 = b;
                        setting.ColorNumber = (byte)ColorNumbers.COLOR_NUMBER_TWO_COLORS;
                        break;
                    }
                case ColorIndex.SET_COLOR_3:
                    {
                        setting.R3 = r;
                        setting.G3 = g;
                        setting.B3 = b;
                        setting.ColorNumber = (byte)ColorNumbers.COLOR_NUMBER_THREE_COLORS;
                        break;
                    }
                case ColorIndex.SET_COLOR_4:
                    {
                        setting.R4 = r;
                        setting.G4 = g;
                        setting.B4 = b;
                        setting.ColorNumber = (byte)ColorNumbers.COLOR_NUMBER_FOUR_COLORS;
                        break;
                    }
                // Not reached from SetColors, which only passes SET_COLOR_0 or the four values in
                // ColorPageTable.
                default:
                    break;
            }
        }


        /// <summary>
        /// Parses the color.
        /// </summary>
        /// <param name="input">The color string.</param>
        /// <param name="rangeFrom">The starting index of the specific color value.</param>
        /// <returns></returns>
        public static byte ParseColor(string input, int rangeFrom)
        {
            // AllowHexSpecifier accepts two hex digits in either case with no 0x prefix. Any other
            // text throws FormatException.
            byte ret = byte.Parse(input.Substring(rangeFrom, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            return ret;
        }
    }
}
