/*
 * Sends keyboard key on/off states to an accessory and asks it to store its settings to flash,
 * both through the handle inherited from the base class; each call returns false without
 * contacting the device unless that handle is positive.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard
{
    public class DeviceSettingHelper : OpenDeviceBase
    {
        public DeviceSettingHelper(AccessoryType accessoryType) : base(accessoryType)
        {
        }

        public async Task<bool> WriteKeyboardKeyToDevice(Dictionary<KeyboardStatusType,
            CommonToggleEnum> keyStatus)
        {
            bool result = false;
            if (Handle > 0)
                result = await McuGeneralHelper.SetKeyboardKeyStatus(Handle, keyStatus);
            return result;
        }
        

        /// <summary>
        /// When no targets are given, the null list is passed unchanged to the flash call.
        /// </summary>
        public async Task<bool> StoreDeviceSettingsToFlash(List<StoreToFlashBitmap> targets = null)
        {
            bool result = false;
            if (Handle > 0) result = await McuGeneralHelper.StoreSettingToFlash(Handle, targets);
            return result;
        }
    }
}
