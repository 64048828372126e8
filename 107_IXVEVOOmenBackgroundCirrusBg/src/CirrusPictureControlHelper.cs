/*
 * Switches a Cirrus monitor's picture mode. The mode is looked up in a fixed table and written to
 * VCP code 0xDC. The HP enhance level is written to 0xEE only when the mode is HP_ENHANCE. Unlike
 * the display helper, these writes are synchronous and add no delay.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Background.CirrusBg
{
    public class CirrusPictureControlHelper
    {
        /// <summary>
        /// Maps each picture mode to the value written to 0xDC. A mode missing from this table
        /// makes the indexer in SetPictureData throw KeyNotFoundException before anything is
        /// written.
        /// </summary>
        private static Dictionary<PictureModes, int> _pictureModeData = new Dictionary<PictureModes, int>
        {
            { PictureModes.GAMING, 0x17 },
            { PictureModes.Custom, 0x15 },
            { PictureModes.SRGB, 0x1A },
            { PictureModes.NIGHT, 0x13 },
            { PictureModes.MOVIE, 0x14 },
            { PictureModes.STANDARD, 0x00 },
            { PictureModes.VIVID, 0x10 },
            { PictureModes.HP_ENHANCE, 0x1D },
        };

        public static void SetPictureData(PictureModes mode, HPEnhanceLevel level, IntPtr handle)
        {
            uint propertyID = 0xDC;
            uint reg = (uint)_pictureModeData[mode];

            MonitorVCPConfiguration.SetVCPValue(handle, propertyID, reg);
            if (mode == PictureModes.HP_ENHANCE)
            {
                // The enhance level only takes effect after the mode write, so it is sent second.
                // For any other mode the level argument is ignored.
                SetHPEnhanceLevel(level, handle);
            }
        }

        public static void SetHPEnhanceLevel(HPEnhanceLevel level, IntPtr handle)
        {
            uint propertyID = 0xEE;
            uint reg = (uint)level;
            MonitorVCPConfiguration.SetVCPValue(handle, propertyID, reg);
        }

        /// <summary>
        /// Custom is the mode Entry stores for a new profile and falls back to when stored picture
        /// data is incomplete.
        /// </summary>
        public static PictureModes GetDefaultData()
        {
            return PictureModes.Custom;
        }
    }
}
