/*
 * Replays the cached lighting data of the McCree mouse to the device through a shared data helper.
 * Entry sets the helper's hardware target before a reset.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using System;
using System.Threading.Tasks;
using System.Windows;
using RGB_ZoneData = IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse.MouseZoneData;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Background.McCreeBg
{
    public static class McCreeLightingController
    {

        private static McCreeLightingDataHelper _lightingDataHelper = McCreeLightingDataHelper.Instance;

        /// <summary>
        /// Write-only; forwards the hardware ID to the singleton helper that sends the commands.
        /// </summary>
        public static HWID Target 
        {
            set 
            {
                _lightingDataHelper.Target = value;
            }
        }

        /// <summary>
        /// Sends every cached data entry in turn, then restarts the lighting zones; the result is
        /// true only if every send and the restart succeed. Before each send it checks
        /// Entry.LockCount and returns false when a newer reset is waiting. An exception is logged,
        /// and the result accumulated so far is returned.
        /// </summary>
        public static async Task<bool> ResetTwoZoneLighting() 
        {
            bool success = true;
            try
            {
                var Datas = _lightingDataHelper.GetCacheData();
                foreach (var data in Datas.Values)
                {
                    if (Entry.LockCount.GetCount() > 1)
                    {
                        OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeLightingController)} - new profile change incoming, cancel current task...");
                        return false;
                    }
                    success &= await _lightingDataHelper.SetCommand(data);
                }
                success &= await _lightingDataHelper.RestartLightingZones();

            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeLightingController)} - ResetTwoZoneLightingImpl - exception : {e}");
            }
            return success;
        }
    }
}
