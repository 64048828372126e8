/*
 * Keeps a mouse's stored settings in step with the device and with Windows mouse settings, all
 * through one SettingDataHelper. DPI-button reports update the stored resolution level, and system
 * mouse-setting changes update the stored motion data. ResetSettings reads the stored device info,
 * DPI levels, angle snapping and motion data, then pushes them to the device and the system. The
 * shared LockCount lets a reset stop early when more requests are waiting. The interface lists the
 * device-event handlers a controller provides.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMouseModuleV3Helper;

namespace IXVEVO.Omen.Background.MouseV3Bg
{
    public class SettingController
    {
        /// <summary>
        /// Shared with the caller; ResetSettings reads its count to tell whether newer requests are
        /// queued.
        /// </summary>
        protected LockCount _lockCount;
        private SettingDataHelper _settingdataHelper;
        /// <summary>
        /// Filled on each ResetSettings call from stored DPI levels and then sent to the device.
        /// </summary>
        private DPIData _dpiInfo;

        public SettingController(LockCount lockCount, AccessoryType type, bool supportProfile)
        {
            this._lockCount = lockCount;
            // The field is still null at this point, so a new helper for the given accessory type
            // is always created here.
            this._settingdataHelper ??= new SettingDataHelper(type);
        }

        public void KeyPressedAutoReport(object msg)
        {
            try
            {
                // A message of another type gives a null report, and the resulting exception is
                // logged by the catch below.
                var report = msg as ButtonPressedInfoReport;
                if (report.ButtonNumber == ButtonPressedType.MOUSE_DPI_CHANGE)
                {
                    var info = this._settingdataHelper.GetMouseInfoSettings();
                    // Converts the one-based button status to a zero-based level: a status of 3
                    // stores level 2.
                    info._resolutionLevel = (byte)(report.ButtonStatus - 1);
                    this._settingdataHelper.SetDeviceInfo(info, false);
                }
            }
            catch (Exception ex)
            {
                this.LogError("[MouseV3Bg] SettingController - KeyPressedAutoReport - Catch exception: " + ex.ToString(), nameof(KeyPressedAutoReport));
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "KeyPressedAutoReport: " + $"[MouseV3Bg] SettingController - {nameof(KeyPressedAutoReport)} - Catch exception: {ex.Message}");
            }
        }
        public void SysSettingsChanged(SettingChangeEventObject obj)
        {
            try
            {
                var data = _settingdataHelper.GetMotionDataFromStorage();

                if ((SystemParametersInfoFlags)(int)obj.Payload.Flags == SystemParametersInfoFlags.SPI_SETMOUSESPEED)
                {
                    // Halves the system speed value before storing it: a payload of 10 stores 5.
                    var value = (uint)(obj.Payload.Object) / 2;
                    if (data.AccelerationValue != value)
                        data.AccelerationValue = value;
                }
                else if ((SystemParametersInfoFlags)(int)obj.Payload.Flags == SystemParametersInfoFlags.SPI_SETMOUSE)
                {
                    // The SPI_SETMOUSE payload is the three-value mouse array, whose third element
                    // is the acceleration (enhance pointer precision) flag.
                    var value = ((IEnumerable)obj.Payload.Object).Cast<uint>().Select(x => x).ToArray();
                    var isPP = (value[2] == 1) ? true : false;
                    if (data.PrecisionPointer != isPP)
                        data.PrecisionPointer = isPP;
                }
                // Runs for any flag, so stored motion data is written back even when neither
                // branch matched.
                this._settingdataHelper.SetMotionData(data, false);
            }
            catch (Exception ex)
            {
                this.LogError("[MouseV3Bg] SettingController - SysSettingsChanged - Catch exception: " + ex.ToString(), nameof(SysSettingsChanged));
            }
        }

        public async Task<bool> ResetSettings()
        {
            bool ret = false;
            try
            {
                var info = this._settingdataHelper.GetMouseInfoSettings();
                this._dpiInfo = this._settingdataHelper.GetMouseDpiLevelSettings();
                var motionData = this._settingdataHelper.GetMotionDataFromStorage();
                var angleSnappingLv = this._settingdataHelper.GetAngleSnappingFromStorage();

                // A count above 1 means another request holds the lock, so this reset returns
                // false before anything is sent to the device.
                if (this._lockCount.GetCount() > 1)
                {
                    this.LogError($"[MouseV3Bg] SettingController - new profile change incoming, cancel current task...", nameof(ResetSettings));
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"[MouseV3Bg] SettingController - new profile change incoming, cancel current task...");
                    return false;
                }

                // Each step is awaited in order, and &= still runs every later step after a
                // failure; ret ends true only if all four succeed.
                ret = await McuGeneralHelper.SetDeviceSettings(this._settingdataHelper.Handle, info);
                ret &= await McuGeneralHelper.SetMouseDPIData(this._settingdataHelper.Handle, this._dpiInfo);
                ret &= await McuGeneralHelper.SetMouseAngleSnappingLevel(this._settingdataHelper.Handle, angleSnappingLv);
                ret &= this._settingdataHelper.SetMotionDataToSys(motionData);
            }
            catch (Exception ex)
            {
                this.LogError("[MouseV3Bg] SettingController - ResetMouseSettings - Catch exception: " + ex.ToString(), nameof(ResetSettings));
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "[MouseV3Bg] SettingController - ResetMouseSettings - Catch exception: " + ex.ToString());
            }
            return ret;
        }
    }

    /// <summary>
    /// Interface of device controller, implements it to handle device events.
    /// </summary>
    interface IDeviceController
    {
        void Initial();
        /// <summary>
        /// The only asynchronous member; the others are synchronous notifications.
        /// </summary>
        Task DeviceChanged(DeviceChangeEventObject obj);
        void SysSettingsChanged(SettingChangeEventObject obj);
        void UserUnlock();
        void OnProfileChanged();
        void SystemResume();
    }
}
