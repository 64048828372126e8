/*
 * Sends picture-mode settings to a Jawa monitor over VCP and reads back which default mode
 * applies. SetPictureData picks the VCP code by mode: HP_ENHANCE sends its enhance level on 0xDD,
 * and every other mode sends its number from the mode table on 0xDC. GetDefaultData reads 0xDE
 * from the first connected Jawa display.
 */
using System.Collections.Generic;

using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;

namespace IXVEVO.Omen.Background.JawaBg
{
    public static class JawaPictureControlHelper
    {
        private static Dictionary<PictureModes, int> _pictureModeData = new Dictionary<PictureModes, int>
        {
            { PictureModes.VIVID, 1 },
            { PictureModes.GAMING, 2 },
            { PictureModes.MOVIE, 3 },
            { PictureModes.Comfort, 4 },
            { PictureModes.Bright, 5 },
            { PictureModes.Custom, 6 },
            { PictureModes.Animation, 7 },
            { PictureModes.HP_ENHANCE, 8 }
        };

        /// <summary>
        /// Sets the picture data.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="level">The level.</param>
        /// <param name="handle">The handle.</param>
        public static void SetPictureData(PictureModes mode, HPEnhanceLevel level, nint handle)
        {
            uint code = (uint)(mode==PictureModes.HP_ENHANCE? 0xDD: 0xDC);
            // A mode missing from the table makes the indexer throw KeyNotFoundException.
            uint value = (uint)(mode == PictureModes.HP_ENHANCE? (int)level: _pictureModeData[mode]);
            MonitorVCPConfiguration.SetVCPValue(handle, code, value);
        }

        /// <summary>
        /// Gets the default data.
        /// </summary>
        public static PictureModes GetDefaultData()
        {
            uint code = 0xDEU;
            var displayState = MonitorVCPConfiguration.GetVCPValue(GetConnectedDisplay(), code) as uint?;
            // Only a read of exactly 0 gives VIVID; any other value, or a result that is not a
            // uint, gives GAMING.
            return displayState is 0 ? PictureModes.VIVID : PictureModes.GAMING;
        }

        private static nint? GetConnectedDisplay()
        {
            // With no Jawa connected, the error is logged and null is returned as the handle.
            if (AccessoryDisplayHelper.Instance.ConnectedJawa.Count == 0)
            {
                OMENEventSource.Log.Error("Device Do Not Available");
                return null;
            }

            return AccessoryDisplayHelper.Instance.ConnectedJawa[0];
        }
    }
}
