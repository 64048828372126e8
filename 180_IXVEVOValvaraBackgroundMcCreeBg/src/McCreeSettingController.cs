/*
 * Pushes the stored mouse settings and DPI levels to the McCree mouse, and records DPI level
 * changes that the device reports. State goes through the McCreeSettingDataHelper singleton, whose
 * target Entry sets; the static fields hold the last values read from it.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using IXVEVO.Omen.Core.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Background.McCreeBg
{
    public class McCreeSettingController
    {
        private static McCreeSettingDataHelper _settingdataHelper = McCreeSettingDataHelper.Instance;

        private static DeviceInfo _deviceInfo = null;
        private static DPILevelDetail _dpiInfo = null;

        public static HWID Target
        {
            set
            {
                _settingdataHelper.Target = value;
            }
        }

        /// <summary>
        /// Reads the stored device info, replaces only its DPI level with the reported one and
        /// saves it back, so the other settings are kept. The message must be a DPILv; a wrong type
        /// or a failed read is logged and sent as an event instead of being thrown.
        /// </summary>
        public static void DPILvChange(object msg)
        {
            try
            {
                var DPILv = (DPILv)msg;
                _deviceInfo = _settingdataHelper.GetMouseInfoSettings();
                _deviceInfo.DPILv = DPILv;
                _settingdataHelper.SetDeviceInfo(_deviceInfo, false);
            }
            catch(Exception e)
            {
                OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeSettingController)} - {nameof(DPILvChange)} - Catch exception: {e.ToString()}");
                IXVEVO.Omen.Core.Common.VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"[McCreeBg] {nameof(McCreeSettingController)} - {nameof(DPILvChange)} - Catch exception: {e.ToString()}");
            }
        }

        /// <summary>
        /// Writes the device info first and writes the DPI level table only if that succeeded;
        /// returns true only when both writes succeed. Any failure, a cancelled run or an exception
        /// returns false.
        /// </summary>
        public static async Task<bool> ResetMouseSettings()
        {

            try
            {
                _deviceInfo = _settingdataHelper.GetMouseInfoSettings();
                _dpiInfo = _settingdataHelper.GetMouseDpiLevelSettings();
                // The reads happen before this check, but nothing is written while a newer reset
                // is waiting.
                if (Entry.LockCount.GetCount() > 1)
                {
                    OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeSettingController)} - new profile change incoming, cancel current task...");
                    return false;
                }

                var result = await McuMouseHelper.SetDeviceInfo(_settingdataHelper.Handle, _deviceInfo);
                if (result)
                {
                    result = await McuMouseHelper.SetDpiLevelInfo(_settingdataHelper.Handle, _dpiInfo);
                    if (result)
                    {
                        return true;
                    }
                }

            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeSettingController)} - {nameof(ResetMouseSettings)} - Catch exception: {e.ToString()}");
                IXVEVO.Omen.Core.Common.VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"[McCreeBg] {nameof(McCreeSettingController)} - {nameof(ResetMouseSettings)} - Catch exception: {e.Message}");
            }
            return false;
        }
    }
}
