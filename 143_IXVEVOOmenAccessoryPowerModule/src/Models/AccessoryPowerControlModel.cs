/*
 * Wraps a SettingDataHelper built for one accessory type and caches the DeviceInfo it returns, so
 * callers load settings first, edit CurrentDeviceInfo in place, then push it back to the device
 * and optionally persist it to flash.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMouseModuleV3Helper;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;

namespace IXVEVO.Omen.AccessoryPowerModule.Models
{
    public class AccessoryPowerControlModel
    {
        public SettingDataHelper DataHelper { get; private set; }
        public DeviceInfo CurrentDeviceInfo { get; private set; }

        public AccessoryPowerControlModel(Core.Model.Device.Models.AccessoryEnums.AccessoryType AccessoryType)
        {
            DataHelper = new SettingDataHelper(AccessoryType);
             
        }

        public bool LoadMouseSettingFromReg()
        {
            bool bRet = false;
            if (DataHelper == null)
                return bRet;

            // CurrentDeviceInfo stays null until this runs, and SetMouseSettingToDevice sends
            // whatever it holds, so this call must come first.
            CurrentDeviceInfo = DataHelper.GetMouseInfoSettings();
                
            return true;
        }

        public bool SetMouseSettingToDevice(bool storeFlash)
        {
            bool bRet = false;
            if (DataHelper == null)
                return bRet;

            // A negative handle means no device is open, so nothing is written.
            if(DataHelper.Handle < 0)
                return false;

            bRet = DataHelper.SetDeviceInfo(CurrentDeviceInfo, true);

            // Flash is written only after the device write succeeds, so a failed write leaves
            // flash untouched.
            if (storeFlash && bRet)
                bRet = this.StoreMouseSettingToFlash();

            return bRet;
        }
        
        private bool StoreMouseSettingToFlash()
        {
            if (DataHelper == null)
                return false;

            return DataHelper.StoreSettingsToFlash();
        }
    }
}
