/*
 * Writes hex color strings into a LightingSetting's RGB slots. SetColors sends a single color to
 * slot 0 and a longer list to slots 1 to 4 by position, using the lookup table. AssignBytesToIndex
 * parses each string and also sets ShowMode and ColorNumber as a side effect. SetPresetColor only
 * sets the mode and color count.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using System.Collections.Generic;
using System.Globalization;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Provider
{
  public static class MouseColorProvider
  {
    private static Dictionary<int, ColorIndex> _colorPageTable = null;
    /// <summary>
    /// Built on first access. It holds four positions, so a fifth color in SetColors throws
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<int, ColorIndex> ColorPageTable
    {
      get
      {
        if (_colorPageTable == null)
        {
          _colorPageTable =new Dictionary<int, ColorIndex>();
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

    /// <summary>
    /// With several colors, each slot overwrites ColorNumber, so the last one wins: three colors
    /// leave ColorNumber at 2. An empty list writes nothing.
    /// </summary>
    public static void SetColors(LightingSetting setting, List<string> listColor)
    {
      if (listColor.Count == 1)
      {
        AssignBytesToIndex(setting, ColorIndex.SET_COLOR_0, listColor[0]);
      }
      else
      {
        for (int i=0; i<listColor.Count;i++)
        {
          AssignBytesToIndex(setting, ColorPageTable[i], listColor[i]);
        }
      }
    }

    #region helpers
    /// <summary>
    /// Only the last six characters are read, so a prefix such as "#" is ignored. For "#FF8000", r
    /// reads "FF" (255), g reads "80" (128) and b reads "00" (0). Strings shorter than six
    /// characters make Substring throw, and non-hex text makes byte.Parse throw.
    /// </summary>
    private static void AssignBytesToIndex(LightingSetting setting, ColorIndex index, string colorStr)
    {
      int rangeFromR = colorStr.Length - 2;
      int rangeFromG = colorStr.Length - 4;
      int rangeFromB = colorStr.Length - 6;
      byte r = ParseColor(colorStr, rangeFromB);
      byte g = ParseColor(colorStr, rangeFromG);
      byte b = ParseColor(colorStr, rangeFromR);
      // This is the default mode for slots 1 to 4. Slot 0 resets it to 0 below.
      setting.ShowMode = 1;
      switch (index)
      {
        case ColorIndex.SET_COLOR_0:
          setting.R0 = r;
          setting.G0 = g;
          setting.B0 = b;
          setting.ShowMode = 0;
          setting.ColorNumber = 0;
          break;
        case ColorIndex.SET_COLOR_1:
          setting.R1 = r;
          setting.G1 = g;
          setting.B1 = b;
          setting.ColorNumber = 0;
          break;
        case ColorIndex.SET_COLOR_2:
          setting.R2 = r;
          setting.G2 = g;
          setting.B2 = b;
          setting.ColorNumber = 1;
          break;
        case ColorIndex.SET_COLOR_3:
          setting.R3 = r;
          setting.G3 = g;
          setting.B3 = b;
          setting.ColorNumber = 2;
          break;
        case ColorIndex.SET_COLOR_4:
          setting.R4 = r;
          setting.G4 = g;
          setting.B4 = b;
          setting.ColorNumber = 3;
          break;
      }
    }

    private static byte ParseColor(string input, int rangeFrom)
    {
      return byte.Parse(input.Substring
        (rangeFrom, 2), NumberStyles.AllowHexSpecifier);
    }
    #endregion
  }
}
