/*
 * Turns the currently used hardware ID for one accessory type into a device handle. Reading Handle
 * looks up the hardware ID and parses its hex PID and VID. It then opens the device through the
 * keyboard helper for keyboards, or the general helper for every other type.
 */
using System;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Ixvevo.Bridge.Client.SDKs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class OpenDeviceBase
    {
        protected AccessoryType _accessoryType;

        public OpenDeviceBase(AccessoryType accessoryType)
        {
            _accessoryType = accessoryType;
        }

        /// <summary>
        /// No handle is cached: every read performs a fresh lookup and open, and returns -1 when no
        /// hardware ID is in use.
        /// </summary>
        public int Handle
        {
            get
            {
                var hwid = DeviceModel.GetCurrentlyUsingHWID(_accessoryType);
                if (hwid != null)
                {
                    int PID = Convert.ToInt32(hwid.PID, 16);
                    int VID = Convert.ToInt32(hwid.VID, 16);

                    if (_accessoryType == AccessoryType.Keyboard)
                    {
                        // .Result waits synchronously on the async open, so the getter blocks the
                        // calling thread until it completes.
                        return McuKeyboardHelper.OpenDevice(PID, VID, hwid.InterfaceString).Result;
                    }
                    else
                    {
                        return McuGeneralHelper.OpenDevice(PID, VID, hwid.InterfaceString, string.Empty).Result;
                    }
                }

                return -1;
            }
        }
    }

}
