/*
 * Starts the accessory macro background service and keeps macro handling in step with the keyboard
 * and mouse as they come and go. On start it subscribes to profile and device-change
 * notifications, then sets up each supported type that is already attached. Later connects and
 * disconnects are routed by product ID to the matching helper, and profile changes reprogram only
 * the keyboard's macro keys.
 */
using System;
using IXVEVO.Omen.Core.Background.Basic;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Background.AccessoryMacroBg
{
    public class Entry : BaseEntry
    {
        #region Override

        /// <summary>
        /// Each supported device type that is already attached gets its handlers and its
        /// device-side macros set up here, before the base entry's own start runs.
        /// </summary>
        public override bool Initial()
        {

            ProfileManager.Instance.SubscribeProfileChanged(new ProfileChangeHandler(OnProfileChanged));
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(new Action<DeviceChangeEventObject>(DeviceChanged));

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Keyboard_Woodstock))
            {
                WoodstockHelper.ResetWoodstockEvents(true);
                WoodstockHelper.ResetWoodstockMacros(true);
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Mouse_Daisy))
            {
                // The mouse hook is installed before the handlers register, as in DeviceChanged.
                OmenHwndSourceHook.Instance.InitMouseHook();
                DaisyHelper.ResetDaisyEvents(true); 
                DaisyHelper.ResetDaisyMacros(true);
            }

            return base.Initial();
        }

        #endregion Override

        #region Private
        /// <summary>
        /// Events for product IDs outside DeviceModel.PidTable are ignored; known IDs of other
        /// accessory types fall to the default case and do nothing.
        /// </summary>
        private void DeviceChanged(DeviceChangeEventObject obj)
        {           
            if (!DeviceModel.PidTable.ContainsKey(obj.Pid))
            {
                return;
            }

            switch (DeviceModel.PidTable[obj.Pid])
            {
                default:
                    break;

                case AccessoryEnums.AccessoryType.Keyboard_Woodstock:
                    WoodstockHelper.ResetWoodstockEvents(obj.IsConnected);
                    WoodstockHelper.ResetWoodstockMacros(obj.IsConnected);                    
                    break;

                // On connect the hook is installed before the handlers register, and on disconnect
                // it is removed before they unregister; ResetDaisyMacros(false) returns at once,
                // so a disconnect only detaches handlers.
                case AccessoryEnums.AccessoryType.Mouse_Daisy:
                {
                    if (obj.IsConnected)
                    {
                        OmenHwndSourceHook.Instance.InitMouseHook();
                    }
                    else
                    {
                        OmenHwndSourceHook.Instance.UnInitMouseHook();
                    }
                    DaisyHelper.ResetDaisyEvents(obj.IsConnected);                                       
                    DaisyHelper.ResetDaisyMacros(obj.IsConnected);
                }
                break;
            }
        }

        /// <summary>
        /// Only the keyboard's macros follow the profile; the reset runs on the thread pool because
        /// ResetWoodstockMacros blocks until every macro key is rewritten.
        /// </summary>
        private void OnProfileChanged()
        {
            if (!WoodstockHelper.IsWoodstockAttached)
                return;

            this.LogInfo($"[AccessoryMacroBg] OnProfileChanged");
            Task.Run(() =>
            {
                WoodstockHelper.ResetWoodstockMacros(true);
            });
        }
        #endregion Private
    }
}
