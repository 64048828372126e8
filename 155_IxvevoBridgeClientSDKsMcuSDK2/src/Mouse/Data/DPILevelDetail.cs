/*
 * Holds a mouse's DPI settings in two forms: a per-level integer table and a 24-byte table laid
 * out for the device. SetDpiValue clamps each value and writes both forms together. The bulk and
 * default setters all go through it, so the two tables stay in step.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data
{
  public class DPILevelDetail
  {
    private const int MIN_DPI_VALUE = 1;
    /// <summary>
    /// The stored value can exceed a byte, so SetDpiValue splits it into a low byte and an overflow
    /// byte.
    /// </summary>
    private const int MAX_DPI_VALUE = 320;
    private const int MIN_DPI_SUPPORT_LEVEL = 1;
    private const int MAX_DPI_SUPPORT_LEVEL = 12;
    public bool DpiIndicatorEnable;
    public byte DpiSupportLevels = 12;

    /// <summary>
    /// Two bytes per level for up to 12 levels.
    /// </summary>
    public byte[] DpiTable = new byte[24];
    public Dictionary<DPILv, int> DpiValueTable = new Dictionary<DPILv, int>();

    /// <summary>
    /// Every DPILv value gets a zero entry, so SetDpiValue's indexer assignment and later lookups
    /// never miss a key.
    /// </summary>
    public DPILevelDetail()
    {
      foreach (var key in System.Enum.GetValues(typeof(DPILv)))
      {
        DpiValueTable.Add((DPILv)key, 0);
      }
    }

    /// <summary>
    /// Clamps to 1..12 and then converts through a string. Once clamped, the value always fits in a
    /// byte.
    /// </summary>
    public void SetDpiSupportLevels(int supportLv)
    {
      if (supportLv<MIN_DPI_SUPPORT_LEVEL)
      {
        supportLv = MIN_DPI_SUPPORT_LEVEL;
      }
      if (supportLv>MAX_DPI_SUPPORT_LEVEL)
      {
        supportLv = MAX_DPI_SUPPORT_LEVEL;
      }
      byte.TryParse(supportLv.ToString(), out DpiSupportLevels);
    }

    /// <summary>
    /// The slot offset is twice the enum's numeric value. For 284: it stays 284 in DpiValueTable,
    /// 284 is at least 256 so the low byte becomes 28 with overflow 1, and 144 gives 144 with
    /// overflow 0. Values below 1 become 1 and values above 320 become 320.
    /// </summary>
    public void SetDpiValue(DPILv index, int dpiValue)
    {
      if (dpiValue<MIN_DPI_VALUE)
      {
        dpiValue = MIN_DPI_VALUE;
      }
      else if (dpiValue>MAX_DPI_VALUE)
      {
        dpiValue = MAX_DPI_VALUE;
      }
      DpiValueTable[index] = dpiValue;

      byte value = 0x00;
      byte exNumber = 0x00;

      if (dpiValue >= 256)
      {
        dpiValue -= 256;
        exNumber = 0x01;
      }

      byte.TryParse(dpiValue.ToString(), out value);
      /// Assign DpiTable value, every DPI table fill with 2 bytes
      /// bytes[0], [2], [4], ... 11 are sequenced bytes
      /// bytes[1], [3], [5], ... 12 are exNumbers
      int array_index = (byte)index * 2;
      DpiTable[array_index] = value;
      DpiTable[array_index + 1] = exNumber;
    }

    /// <summary>
    /// Takes the first supportLevel entries in the dictionary's enumeration order. A supportLevel
    /// above the entry count throws from the list indexer. DpiSupportLevels is not changed here.
    /// </summary>
    public void SetDpiValues(Dictionary<DPILv, int> valueTable, int supportLevel)
    {
      var target = valueTable.ToList();
      for (int i = 0; i < supportLevel; i++)
      {
        SetDpiValue(target[i].Key, target[i].Value);
      }
    }

    public void SetDefaultDPI_12()
    {
      DpiSupportLevels = MAX_DPI_SUPPORT_LEVEL;
      DpiIndicatorEnable = true;

      SetDpiValue(DPILv.LV_01, 24);
      SetDpiValue(DPILv.LV_02, 36);
      SetDpiValue(DPILv.LV_03, 48);
      SetDpiValue(DPILv.LV_04, 72);
      SetDpiValue(DPILv.LV_05, 96);
      SetDpiValue(DPILv.LV_06, 144);
      SetDpiValue(DPILv.LV_07, 192);
      SetDpiValue(DPILv.LV_08, 240);
      SetDpiValue(DPILv.LV_09, 284);
      SetDpiValue(DPILv.LV_10, MAX_DPI_VALUE);
      SetDpiValue(DPILv.LV_11, 8);
      SetDpiValue(DPILv.LV_12, 16);
    }
    /// <summary>
    /// Only LV_01 to LV_08 are written, and the other four levels keep whatever values they held
    /// before.
    /// </summary>
    public void SetDefaultDPI_8()
    {
      DpiSupportLevels = 8;
      DpiIndicatorEnable = true;

      SetDpiValue(DPILv.LV_01, 8);
      SetDpiValue(DPILv.LV_02, 16);
      SetDpiValue(DPILv.LV_03, 24);
      SetDpiValue(DPILv.LV_04, 32);
      SetDpiValue(DPILv.LV_05, 48);
      SetDpiValue(DPILv.LV_06, 72);
      SetDpiValue(DPILv.LV_07, 96);
      SetDpiValue(DPILv.LV_08, MAX_DPI_VALUE);
    }
  }
}
