/*
 * Fans three system notifications out to a fixed list of per-product display controllers: device
 * changes, profile switches and display-settings changes. Initial attaches the handlers, sets a
 * flag on the display helper, calls each controller's Initial and then returns the base result.
 * Every handler walks the same controller list in declaration order, passing each controller the
 * same data.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Microsoft.Win32;

namespace IXVEVO.Omen.Background.AllStarsBg
{
    public class Entry : BaseEntry
    {
        public override bool Initial()
        {
            // Handlers are attached before any controller's Initial runs, so an event arriving
            // during that loop is forwarded to controllers that may not be set up yet.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            AccessoryDisplayHelper.Instance.HDRPublishRequire = false;
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;

            foreach (var controller in _controllerList)
            {
                controller.Initial();
            }

            // The result comes from the base class; the controller loop does not change it.
            return base.Initial();
        }

        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            foreach (var controller in _controllerList)
            {
                // Each call returns a Task that this loop neither awaits nor inspects.
                controller.DeviceChanged(obj);
            }
        }

        private void OnProfileChanged()
        {
            // Either ID is null when that profile is missing; null goes to the controllers
            // unchanged and shows as empty text in the log line.
            var currentProfileId = ProfileManager.Instance.CurrentProfile?.Id;
            var lastProfileId = ProfileManager.Instance.LastProfile?.Id;
            var currentLoginStatus = ProfileManager.Instance.IsLogin;

            this.LogInfo(
            $"[ALLSTARS_BACKGROUND] currentLoginStatus = {currentLoginStatus}, "
            + $"currentProfileID = {currentProfileId}, "
            + $"lastProfileID = {lastProfileId}");

            foreach (var controller in _controllerList)
            {
                controller.OnProfileChanged(currentProfileId, lastProfileId, currentLoginStatus);
            }
        }

        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            foreach (var controller in _controllerList)
            {
                controller.DisplaySettingsChanged();
            }
        }

        /// <summary>
        /// Built at construction time, so the list is filled before Initial runs. Ten entries, each
        /// pairing a display product with its accessory type and a name, all passing true as the
        /// last argument. List order is dispatch order.
        /// </summary>
        private readonly List<IDeviceController> _controllerList = new List<IDeviceController>()
        {
            new BaseDeviceController(DisplayProductEnum.Raiden, AccessoryType.Raiden, "Raiden", true),
            new BaseDeviceController(DisplayProductEnum.Spyro, AccessoryType.Display_Spyro, "Spyro", true),
            new BaseDeviceController(DisplayProductEnum.PaRappa, AccessoryType.Display_PaRappa, "PaRappa", true),
            new BaseDeviceController(DisplayProductEnum.Ratchet, AccessoryType.Display_Ratchet, "Ratchet", true),
            new BaseDeviceController(DisplayProductEnum.Clank, AccessoryType.Display_Clank, "Clank", true),
            new BaseDeviceController(DisplayProductEnum.Drake, AccessoryType.Display_Drake, "Drake", true),
            new BaseDeviceController(DisplayProductEnum.Crash, AccessoryType.Display_Crash, "Crash", true),
            new BaseDeviceController(DisplayProductEnum.Spike, AccessoryType.Display_Spike, "Spike", true),
            new BaseDeviceController(DisplayProductEnum.Sly, AccessoryType.Display_Sly, "Sly", true),
            new BaseDeviceController(DisplayProductEnum.Sackboy, AccessoryType.Display_Sackboy, "Sackboy", true),
        };
    }
}
