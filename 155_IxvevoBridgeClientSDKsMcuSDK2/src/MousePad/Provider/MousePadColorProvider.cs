/*
 * Fills the colour fields of a LightingSetting from hex colour strings before the setting is sent.
 * SetColors picks the slot layout from the list size: one string goes to slot 0, while two to four
 * strings fill slots 1 to 4 in order through the lazily built ColorPageTable. SetPresetColor
 * leaves the colour bytes alone and sets only the show mode and a colour count of 4.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;
using System.Collections.Generic;
using System.Globalization;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Provider
{
    public static class MousePadColorProvider
    {
        private static Dictionary<int, ColorIndex> _colorPageTable;

        /// <summary>
        /// Built on first read; it maps list positions 0–3 to slots 1–4, so a fifth colour finds no
        /// key and throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<int, ColorIndex> ColorPageTable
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

        public static void SetPresetColor(LightingSetting setting, byte showMode)
        {
            setting.ShowMode = showMode;
            setting.ColorNumber = 4;
        }

        public static void SetColors(LightingSetting setting, List<string> listColor)
        {
            // An empty list skips the loop in the else branch and leaves the setting unchanged.
            if (listColor.Count == 1)
            {
                AssignBytesToIndex(setting, ColorIndex.SET_COLOR_0, listColor[0]);
            }
            else
            {
                // Each call overwrites ColorNumber, so it ends as the index of the last slot
                // written: three colours leave ColorNumber 2 and ShowMode 1.
                for (int i = 0; i < listColor.Count; i++)
                {
                    AssignBytesToIndex(setting, ColorPageTable[i], listColor[i]);
                }
            }
        }

        private static void AssignBytesToIndex(LightingSetting setting, ColorIndex index, string colorStr)
        {
            // Offsets count from the end, so only the last six characters are read and any prefix
            // such as '#' is ignored. For example, "#FF8000" (length 7) gives r = 0xFF from index
            // 1, g = 0x80 from index 3 and b = 0x00 from index 5.
            int rangeFrom2 = colorStr.Length - 2;
            int rangeFrom1 = colorStr.Length - 4;
            int rangeFrom0 = colorStr.Length - 6;

            byte r = ParseColor(colorStr, rangeFrom0);
            byte g = ParseColor(colorStr, rangeFrom1);
            byte b = ParseColor(colorStr, rangeFrom2);

            // Multi-colour slots keep show mode 1; only slot 0 overrides it to 0 below.
            setting.ShowMode = 1;

            switch (index)
            {
                case ColorIndex.SET_COLOR_0:
                    setting.R0 = r;
                    setting.G0 = g;
                    setting.B0 = b;
                    setting.ShowMode = (byte)0;
                    setting.ColorNumber = (byte)0;
                    break;

                case ColorIndex.SET_COLOR_1:
                    setting.R1 = r;
                    setting.G1 = g;
                    setting.B1 = b;
                    setting.ColorNumber = (byte)0;
                    break;

                case ColorIndex.SET_COLOR_2:
                    setting.R2 = r;
                    setting.G2 = g;
                    setting.B2 = b;
                    setting.ColorNumber = (byte)1;
                    break;

                case ColorIndex.SET_COLOR_3:
                    setting.R3 = r;
                    setting.G3 = g;
                    setting.B3 = b;
                    setting.ColorNumber = (byte)2;
                    break;

                case ColorIndex.SET_COLOR_4:
                    setting.R4 = r;
                    setting.G4 = g;
                    setting.B4 = b;
                    setting.ColorNumber = (byte)3;
                    break;

            }
        }

        private static byte ParseColor(string input, int rangeFrom)
        {
            // AllowHexSpecifier accepts bare hex digits only. A string shorter than six characters
            // makes Substring throw ArgumentOutOfRangeException, and non-hex characters throw
            // FormatException.
            return byte.Parse(input.Substring(rangeFrom, 2), NumberStyles.AllowHexSpecifier);
        }

    }

}
