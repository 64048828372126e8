/*
 * Sets and reads picture modes on an attached display through VCP values. SetPictureData picks the
 * VCP code and value from the mode, using the static table for every mode except IXVEVO Enhance.
 * GetDefaultData reads one VCP value from the first connected display and maps it to either
 * Dynamic or Standard.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Logger;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;

namespace IXVEVO.Omen.Background.EwokBg
{
    public class EwokPictureControlHelper
    {
        /// <summary>
        /// Numbers sent on 0xDC for each picture mode.
        /// </summary>
        private static Dictionary<PictureModes, int> _pictureModeData = new Dictionary<PictureModes, int>
        {
            { PictureModes.Dynamic, 1 },
            { PictureModes.STANDARD, 2 },
            { PictureModes.MOVIE, 3 },
            { PictureModes.SRGB, 4 },
            { PictureModes.DCI_P3, 5 },
            { PictureModes.CINEMA, 6 },
            { PictureModes.DolbyVision, 7 },
            { PictureModes.HP_ENHANCE, 8 }
        };

        public static void SetPictureData(PictureModes mode, HPEnhanceLevel level, nint handle)
        {
            uint vcpCode = mode == PictureModes.HP_ENHANCE ? (uint)0xDD : (uint)0xDC;
            // IXVEVO Enhance sends the level's enum value on 0xDD. Every other mode sends its
            // table number on 0xDC, and a mode missing from the table throws KeyNotFoundException.
            uint value = mode == PictureModes.HP_ENHANCE ? (uint)level : (uint)_pictureModeData[mode];
            SetVCPValue(handle, vcpCode, value);
        }

        public static PictureModes GetDefaultData()
        {
            uint vcpCode = 0xDE;
            // The handle is null when no display is connected, and the as-cast gives null whenever
            // the read result is not a uint.
            uint? value = GetVCPValue(GetConnectedDisplay(), vcpCode) as uint?;
            PictureModes mode = PictureModes.STANDARD;
            // Only a read of exactly 0 selects Dynamic. Any other value, null included, keeps
            // Standard.
            if(value!=null && value == 0)
            {
                mode = PictureModes.Dynamic;
            }
            return mode;
        }

        private static nint? GetConnectedDisplay()
        {
            // With an empty list this logs an error and returns null. Otherwise the first entry is
            // used, however many displays are connected.
            if (AccessoryDisplayHelper.Instance.ConnectedEwok.Count == 0)
            {
                OMENEventSource.Log.Error("Device Do Not Available");
                return null;
            }
            return AccessoryDisplayHelper.Instance.ConnectedEwok[0];
        }
    }
}
