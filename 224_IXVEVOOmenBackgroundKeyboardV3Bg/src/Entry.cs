/*
 * Builds one BaseDeviceController for each supported keyboard type and passes each host event on
 * to all of them: startup, device changes, profile changes, user unlock and one kind of power
 * event. Initial starts each controller before subscribing to device-change and profile events,
 * then hands off to the base class.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Background.KeyboardV3Bg
{
    public class Entry : BaseEntry
    {
        #region Variable

        /// <summary>
        /// Winston gets battery and settings controllers and Woody2 gets neither. Both follow
        /// profile changes.
        /// </summary>
        List<IDeviceController> _controllerList = new List<IDeviceController>()
        {
            new BaseDeviceController(type: AccessoryType.Keyboard_Winston, supportProfile: true,  hasBattery: true, hasSettings: true),
            new BaseDeviceController(type: AccessoryType.Keyboard_Woody2,    supportProfile: true,  hasBattery: false, hasSettings: false),
        };

        #endregion

        #region Public Function

        public override bool Initial()
        {
            foreach (var controller in _controllerList)
            {
                // Controller Initial is async void, so this loop moves on before any reset
                // completes.
                controller.Initial();
            }

            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

            return base.Initial();
        }

        #endregion

        #region Private Function

        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            foreach (var controller in _controllerList)
            {
                // The returned Task is not awaited, so the controllers handle the event side by
                // side, each filtering by Pid.
                controller.DeviceChanged(obj);
            }
        }

        private void OnProfileChanged()
        {
            foreach (var controller in _controllerList)
            {
                controller.OnProfileChanged();
            }
        }

        public override void UserUnlock()
        {
            foreach (var controller in _controllerList)
            {
                controller.UserUnlock();
            }
        }

        public override void PowerEvent(object arg)
        {
            var powerEvent = arg as PowerEventObject;
            // Only payload flags equal to 18 lead to SystemResume. Any other power event is
            // ignored.
            if ((int)powerEvent.Payload.Flags == 18)
            {
                foreach (var controller in _controllerList)
                {
                    controller.SystemResume();
                }
            }
        }

        #endregion
    }
}
