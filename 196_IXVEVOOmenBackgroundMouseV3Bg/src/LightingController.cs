/*
 * Replays the cached lighting data for one accessory type to the device zone by zone, then
 * restarts the zones, and reports whether every step succeeded.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Threading.Tasks;
using Windows.Devices.HumanInterfaceDevice;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Background.MouseV3Bg;

public class LightingController
{
    protected LockCount _lockCount;

    private Core.UI.Common.Models.AccessoryMouseModuleV3Helper.LightingDataHelper _lightingDataHelper; 

    public LightingController(LockCount lockCount, AccessoryType type, bool supportProfile)
    {
        _lockCount = lockCount;
        // The helper supplies both the cached zone data and the commands that send it to the
        // device.
        _lightingDataHelper = _lightingDataHelper ?? new Core.UI.Common.Models.AccessoryMouseModuleV3Helper.LightingDataHelper(type);

    }

    /// <summary>
    /// Results are ANDed: with zones returning true then false and a restart returning true, the
    /// result is false. A pending newer reset returns false before the next zone; an exception is
    /// logged and the value reached so far is returned, so a throw before any failure still yields
    /// true.
    /// </summary>
    public async Task<bool> ResetLighting()
    {
        bool result = true;
        try
        {
            var testLightingData = _lightingDataHelper.GetCacheData();

            foreach (var zone in testLightingData.Values)
            {
                if (_lockCount.GetCount() > 1)
                {
                    this.LogError($"[MouseV3Bg] LightingController - new profile change incoming, cancel current task...");
                    return false;
                }
                var a = result;
                var b = await _lightingDataHelper.SetCommand(zone, false);
                result = a & b;
            }
            var c = result;
            // The restart runs only after every zone was sent without cancellation.
            var d = await _lightingDataHelper.RestartLightingZones();
            result = c & d;
        }
        catch (Exception e)
        {
            this.LogError($"[MouseV3Bg] LightingController - ResetTwoZoneLighting - exception : {e}");
        }
        return result;
    }
}
