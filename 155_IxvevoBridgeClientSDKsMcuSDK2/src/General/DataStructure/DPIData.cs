/*
 * Holds the DPI settings sent to a device. These are a DPI indicator flag, a count of supported
 * levels, and a 24-byte table with two bytes for each of up to 12 levels. Setters clamp their
 * input before storing it. SetDPIValue records the clamped value in DpiValueTable and also encodes
 * it into DpiTable. SetDPIValues and SetDefaultDPI apply SetDPIValue across many levels.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure
{
    /// <summary>
    /// A class for DPI Setting input data
    /// </summary>
    public class DPIData
    {
        /// <summary>
        /// Values are clamped to 1..320 (0x0140), so a stored level never needs more than 9 bits.
        /// </summary>
        private const int MIN_DPI_VALUE = 0x0001;
        private const int MAX_DPI_VALUE = 0x0140;
        private const int MIN_DPI_SUPPORT_LEVEL = 0x01;
        private const int MAX_DPI_SUPPORT_LEVEL = 0x0C;
        public bool DpiIndicatorEnable;
        public byte DpiSupportLevels = 0x08;//DPI Default Level
        public byte[] DpiTable = new byte[24];//12 level x 2 byte

        //Temporary data buffer
        public Dictionary<DPILv, int> DpiValueTable = new Dictionary<DPILv, int>();

        public DPIData()
        {
            // Seeds one entry for each DPILv member at 0, so the table lists every level before
            // any value is set.
            foreach (var item in (DPILv[])DPILv.GetValues(typeof(DPILv)))
            {
                DpiValueTable.Add(item, 0);
            }
        }

        public void SetDPISupportLevels(int supportLv)
        {
            if (supportLv < MIN_DPI_SUPPORT_LEVEL)
            {
                supportLv = MIN_DPI_SUPPORT_LEVEL;
            }
            else if (supportLv > MAX_DPI_SUPPORT_LEVEL)
            {
                supportLv = MAX_DPI_SUPPORT_LEVEL;
            }
            // After clamping, the value is 1..12, so the parse always succeeds and always fits in
            // a byte.
            byte.TryParse(supportLv.ToString(), out DpiSupportLevels);
        }

        public void SetDPIValue(DPILv index, int dpiValue)
        {
            if (dpiValue < MIN_DPI_VALUE)
            {
                dpiValue = MIN_DPI_VALUE;
            }
            else if (dpiValue > MAX_DPI_VALUE)
            {
                dpiValue = MAX_DPI_VALUE;
            }

            DpiValueTable[index] = dpiValue;
            byte low = 0;
            byte high = 0;
            // Splits the value into two bytes, low byte first. For example, 300 becomes low 44 and
            // high 1, and 200 becomes low 200 and high 0.
            if (dpiValue >= 0x0100)
            {
                dpiValue = dpiValue - 256;
                high = 1;
            }
            byte.TryParse(dpiValue.ToString(), out low);
            // Each level takes two bytes at position index*2. A DPILv whose byte value is 12 or
            // more would index past the 24-byte table.
            int dataStartPos = ((byte)index) * 2;
            DpiTable[dataStartPos] = low;
            DpiTable[dataStartPos + 1] = high;
        }

        public void SetDPIValues(Dictionary<DPILv, int> valueTable, int supportLevel)
        {
            // Takes the first supportLevel pairs in the dictionary's enumeration order. A
            // supportLevel larger than the pair count throws ArgumentOutOfRangeException.
            var valueList = valueTable.ToList();

            for (int i = 0; i < supportLevel; i++)
            {
                SetDPIValue(valueList[i].Key, valueList[i].Value);
            }
        }

        public void SetDefaultDPI(List<int> dpiList, int supportLevel)
        {
            // Unlike SetDPISupportLevels, this stores the level count without clamping. List
            // position i maps to the DPILv whose value is i.
            DpiSupportLevels = (byte)supportLevel;
            DpiIndicatorEnable = true;

            for (int i = 0; i < dpiList.Count; i++)
            {
                SetDPIValue((DPILv)((byte)i), dpiList[i]);
            }
        }
    }
}
