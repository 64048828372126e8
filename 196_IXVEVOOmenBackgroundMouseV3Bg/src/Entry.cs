/*
 * Hosts one controller per supported mouse model and passes each host event to all of them:
 * startup, device arrival, system setting changes, profile switches, user unlock and automatic
 * resume. Each controller filters events for its own model, so the only filtering done here is on
 * the power event type.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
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
using Windows.Devices.HumanInterfaceDevice;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Background.MouseV3Bg;

public class Entry : BaseEntry
{
    /// <summary>
    /// Only the Jolteon controller is built with a battery, so it alone raises low-battery toasts;
    /// all three support profiles.
    /// </summary>
    private List<IDeviceController> _controllerList = new()
    {
        new BaseDeviceController(AccessoryType.Daffy2, true, false),
        new BaseDeviceController(AccessoryType.Drake2, true, false),
        new BaseDeviceController(AccessoryType.Jolteon, true, true)
    };

    public override bool Initial()
    {
        // Each Initial is async void and returns at its first incomplete await, so startup resets
        // may still be running when the handlers are registered and base.Initial runs.
        foreach (var controller in _controllerList)
            controller.Initial();

        OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
        OmenHwndSourceHook.Instance.RegisterSettingChangeEvent(SysSettingsChanged);
        ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
        return base.Initial();
    }

    private void DeviceChanged(DeviceChangeEventObject obj)
    {
        // The tasks returned here are not awaited, so each controller's delay and reset proceed
        // side by side.
        foreach (var controller in _controllerList)
            controller.DeviceChanged(obj);
    }

    private void SysSettingsChanged(SettingChangeEventObject obj)
    {
        foreach (var controller in _controllerList)
            controller.SysSettingsChanged(obj);
    }

    private void OnProfileChanged()
    {
        foreach (var controller in _controllerList)
            controller.OnProfileChanged();
    }

    public override void UserUnlock()
    {
        foreach (var controller in _controllerList)
            controller.UserUnlock();
    }

    public override void PowerEvent(object arg)
    {
        PowerEventObject powerEvent = (PowerEventObject)arg;

        // PBT_APMRESUMEAUTOMATIC
        if ((int)powerEvent.Payload.Flags == 18)
        {
            // Resume goes through RunTask, which re-queries the device status before resetting.
            foreach (var controller in _controllerList)
                controller.SystemResume();
        }
    }
}
