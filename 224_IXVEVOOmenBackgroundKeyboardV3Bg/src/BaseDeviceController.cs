/*
 * Keeps one keyboard accessory type in step with its saved state by replaying lighting, then
 * settings, then macros to the device. The replay runs when the device is found attached or
 * connected at startup, after a matching device-change event, after resume, on a wireless-connect
 * report, on user unlock, or on a profile change if the type supports profiles. An auto-report
 * helper tracks the attach and connection state and routes button, wireless and battery reports to
 * the handlers at the bottom. The sub-controllers share one LockCount with this class, so a
 * running reset gives way between steps to one that is waiting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Background.KeyboardV3Bg
{
    public class BaseDeviceController : IDeviceController
    {
        #region Enum

        const string TAG = "KeyboardV3Bg";

        #endregion

        #region Variable

        protected AccessoryType _type;
        protected bool _supportProfile;
        /// <summary>
        /// Null when the accessory has no battery, so the battery handler calls it with ?.
        /// </summary>
        protected PowerController _powerController;
        protected LightingController _lightingController;
        protected MacroController _macroController;
        /// <summary>
        /// Null when hasSettings is false, so ResetEverything skips the settings step and key
        /// reports use ?. on it.
        /// </summary>
        protected SettingController _settingController;
        /// <summary>
        /// Per instance, so only pending resets for this accessory type make the running one bail
        /// out.
        /// </summary>
        protected LockCount _lockCount = new LockCount();

        /// <summary>
        /// Chosen by type in the constructor. Its IsPhysicalAttachedOrWirelessConnected flag
        /// decides whether the reset paths here run, and RunTask and WirelessStatusAutoReport both
        /// update it.
        /// </summary>
        private AccessoryAutoReportHelper _infoHelper;
        /// <summary>
        /// Serializes ResetEverything. _lockCount is raised before this lock is taken, so a caller
        /// that is waiting can be seen by the one already inside.
        /// </summary>
        protected object _resetLock = new object();

        #endregion

        #region Constructor (Life Cycle)

        public BaseDeviceController(AccessoryType type, bool supportProfile, bool hasBattery, bool hasSettings)
        {
            _type = type;
            _supportProfile = supportProfile;
            if (hasBattery)
            {
                _powerController = new PowerController(type);
            }
            _lightingController = new LightingController(_lockCount, type, supportProfile);
            _macroController = new MacroController(_lockCount, type, supportProfile);
            if (hasSettings)
            {
                _settingController = new SettingController(_lockCount, type, supportProfile);
            }
            // Woody2 subscribes only to button reports, under its own report type. Other types
            // also subscribe to wireless and battery reports.
            if (type == AccessoryType.Keyboard_Woody2)
            {
                _infoHelper = new Woody2AutoReportHelper(type, new Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg>()
                {
                    { ReportType.AccessoryButtonReport, KeyPressedAutoReport },
                });
            }
            else
            {
                _infoHelper = new AccessoryAutoReportHelper(type, new Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg>()
                {
                    { ReportType.AA_ReportType_Button, KeyPressedAutoReport },
                    { ReportType.AA_ReportType_Wireless, WirelessStatusAutoReport },
                    { ReportType.AA_ReportType_Battery, BatteryStatusAutoReport },
                }, 30);
            }
        }

        #endregion

        #region Public Function

        /// <summary>
        /// async void, so callers can't wait for the reset. It does nothing unless DeviceModel
        /// already reports the accessory attached.
        /// </summary>
        public virtual async void Initial()
        {
            if (DeviceModel.Instance.IsAccessoryAttached(_type))
            {
                await RunTask();
            }
        }

        public virtual async Task DeviceChanged(DeviceChangeEventObject obj)
        {
            // Only reacts when the event's Pid maps to this controller's type. Unknown Pids are
            // ignored.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) &&
                DeviceModel.PidTable[obj.Pid] == _type)
            {
                // [Known Issue] Event is too earlier, device cannot response right now
                await Task.Delay(500);
                await RunTask();
            }
        }

        public virtual void UserUnlock()
        {
            // Unlike RunTask, this does not refresh the device status first. It relies on the last
            // known flag.
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                ResetEverything();
            }
        }

        public virtual void OnProfileChanged()
        {
            if (_supportProfile &&
                _infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                this.LogInfo(message: $"[{_type}] OnProfileChanged");
                ResetEverything();
            }
        }

        public virtual async void SystemResume()
        {
            await RunTask();
        }

        #endregion

        #region Private Function

        private async Task RunTask()
        {
            // Refreshes the attach and connection state before deciding, so no reset is sent to a
            // device that has gone.
            await _infoHelper.UpdateDeviceStatus();
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                ResetEverything();
            }
        }

        /// <summary>
        /// Raises the counter before taking the lock, so a caller blocked here pushes the count
        /// above 1. The task inside checks the count before each step and returns early, leaving
        /// the full replay to the waiting caller. Example: A is resetting lighting (count 1) and B
        /// arrives (count 2) and blocks. A stops before the settings step, the finally drops the
        /// count to 1, and B then runs all three steps. Wait() blocks the caller's thread until the
        /// steps finish.
        /// </summary>
        public bool ResetEverything()
        {
            bool success = true;

            _lockCount.IncreaceCounter();

            lock (_resetLock)
            {
                try
                {
                Task.Run(async () =>
                {
                    // Do
                    if (_lightingController != null)
                    {
                        if (_lockCount.GetCount() > 1)
                            return;

                        success &= await _lightingController.ResetLighting();
                    }

                    if (_settingController != null)
                    {
                        if (_lockCount.GetCount() > 1)
                            return;

                        success &= await _settingController.ResetSettings();
                    }

                    if (_macroController != null)
                    {
                        if (_lockCount.GetCount() > 1)
                            return;

                        success &= await _macroController.ResetMacro();
                    }

                }).Wait();
                }
                finally
                {
                    // The counter is lowered whether Wait returns or the task throws.
                    _lockCount.DecreaceCounter();
                }
            }
            return success;
        }

        #region [Auto Report]

        private void WirelessStatusAutoReport(object sender, object msg)
        {
            var connected = (msg as WirelessInfo).IsConnected;
            // The flag is stored before the reset, so later UserUnlock and OnProfileChanged calls
            // see the new connection state.
            _infoHelper.IsPhysicalAttachedOrWirelessConnected = connected;
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                ResetEverything();
            }
        }

        private void BatteryStatusAutoReport(object sender, object msg)
        {
            var info = msg as BatteryInfo;
            _powerController?.BatteryStatusAutoReport(info);
        }

        private async void KeyPressedAutoReport(object sender, object msg)
        {
            this.LogInfo(message: $"[{TAG}] KeyPressedAutoReport: Called");
            if (!((msg is ButtonPressedInfoReport param) && (param != null)))
            {
                return;
            }
            this.LogInfo(message: $"[{TAG}] KeyPressedAutoReport: {_type}, ButtonNumber={param.ButtonNumber}, ButtonStatus={param.ButtonStatus}");
            // Lighting finishes handling the report before the macro and settings controllers get
            // it.
            await _lightingController.KeyPressedAutoReport(param);
            _macroController.KeyPressedAutoReport(param);
            _settingController?.KeyPressedAutoReport(param);
        }

        #endregion

        #endregion
    }
}
