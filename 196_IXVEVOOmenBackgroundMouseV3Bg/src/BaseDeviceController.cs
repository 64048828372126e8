/*
 * Keeps one accessory model's lighting, settings and macros in step with stored data by replaying
 * all three whenever the device is found present: at start, on a matching device arrival, on
 * system resume, on unlock, on a profile switch or on a wireless connect report. The three
 * controllers share one LockCount with ResetEverything, which runs resets one at a time under a
 * lock and lets a newer request cut short the one already running. Button, wireless and battery
 * reports arrive through the auto-report helper, which routes them to the macro, setting and power
 * controllers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Background.MouseV3Bg
{
    public class BaseDeviceController : IDeviceController
    {
        protected AccessoryType _type;

        protected bool _supportProfile;

        protected LightingController _lightingController;

        protected MacroController _macroController;

        protected SettingController _settingController;

        protected PowerController _powerController;

        private AccessoryAutoReportHelper _infoHelper;

        private LightStudioHelper _lightStudioHelper;

        /// <summary>
        /// Per instance, so only pending resets for this model make the running one stop at its
        /// next check.
        /// </summary>
        protected LockCount _lockCount = new();

        /// <summary>
        /// Declared async void, so the caller resumes at the first incomplete await; a reset starts
        /// only if the device model reports this type attached.
        /// </summary>
        public virtual async void Initial()
        {
            bool isActiveDevice = DeviceModel.Instance.IsAccessoryAttached(_type);
            if (isActiveDevice)
                await RunTask();
        }

        public virtual async Task DeviceChanged(DeviceChangeEventObject obj)
        {
            // Only arrivals whose PID maps to this controller's type are handled; the ContainsKey
            // check keeps unknown PIDs away from the indexer.
            var pidTable = DeviceModel.PidTable;
            if (pidTable.ContainsKey(obj.Pid) && pidTable[obj.Pid] == _type)
            {
                await Task.Delay(500);
                await RunTask();
            }
        }

        public virtual void SysSettingsChanged(SettingChangeEventObject obj)
        {
            // Only the two flag values tested here are passed to the setting controller; every
            // other setting change is ignored.
            if ((int)obj.Payload.Flags == 113 || (int)obj.Payload.Flags == 4)
                _settingController.SysSettingsChanged(obj);
        }

        public virtual void UserUnlock()
        {
            // Unlock and profile switches read the connection flag cached by the auto-report
            // helper rather than querying the device again.
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
                ResetEverything();
        }

        public virtual void OnProfileChanged()
        {
            if (_supportProfile && _infoHelper.IsPhysicalAttachedOrWirelessConnected)
            {
                this.LogInfo($"[{_type}] OnProfileChanged");
                ResetEverything();
            }
        }

        public virtual async void SystemResume()
        {
            await RunTask();
        }

        public BaseDeviceController(AccessoryType type, bool supportProfile, bool hasBattery)
        {
            _type = type;
            _supportProfile = supportProfile;
            if (hasBattery)
            {
                _powerController = new PowerController(type);
            }
            // All three controllers get this instance's _lockCount, so their loops see the same
            // pending-reset count that ResetEverything raises.
            _lightingController = new LightingController(_lockCount, type, supportProfile);
            _macroController = new MacroController(_lockCount, type, supportProfile);
            _settingController = new SettingController(_lockCount, type, supportProfile);
            InitInfoHelper();
            _lightStudioHelper = new LightStudioHelper(GetOmenDeviceString(), SharedConfigsChangedHandler);
        }

        private void InitInfoHelper()
        {
            // Registers the three report handlers; the last argument is 5 for Jolteon and 30 for
            // the other types.
            _infoHelper = new AccessoryAutoReportHelper(_type, new Dictionary<ReportType, ReceiveMsg>
            {
                {
                    ReportType.ButtonAction,
                    KeyPressedAutoReport
                },
                {
                    ReportType.WirelessStatus,
                    WirelessStatusAutoReport
                },
                {
                    ReportType.BatteryInformation,
                    BatteryStatusAutoReport
                }
            }, (_type == AccessoryType.Jolteon) ? 5 : 30);
        }

        private async Task RunTask()
        {
            await _infoHelper.UpdateDeviceStatus();
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
                ResetEverything();
        }

        protected object _resetLock = new();

        /// <summary>
        /// Returns true only when every stage that ran succeeded; it stays false if the first check
        /// bails out and keeps the partial value if a later check does. Example: reset A raises the
        /// count to 1 and runs; reset B raises it to 2 and waits on the lock; A sees 2 at its next
        /// check and returns, its finally drops the count to 1, and B then runs every stage.
        /// </summary>
        public bool ResetEverything()
        {
            var result = false;
            // Raised before taking the lock so a caller still waiting on it is already counted by
            // the one holding it.
            _lockCount.IncreaceCounter();
            lock (_resetLock)
            {
                try
                {
                Task.Run(async () =>
                {
                    if (_lockCount.GetCount() > 1)
                        return;

                    bool lighting;
                    // When both light studio flags are set, lighting is skipped and counts as
                    // success.
                    if (_lightStudioHelper.IsLightStudioInstalled && _lightStudioHelper.IsLightStudioItem)
                        result = true;
                    else
                    {
                        lighting = await _lightingController.ResetLighting();
                        result = lighting;
                    }

                    if (_lockCount.GetCount() > 1)
                        return;

                    var settings = await _settingController.ResetSettings();
                    result &= settings;

                    if (_lockCount.GetCount() > 1)
                        return;

                    var macros = await _macroController.ResetMacro();
                    result &= macros;

                }).Wait();
                }
                finally
                {
                    // Dropped in finally so an exception from Wait cannot leave the count raised
                    // and stop every later reset at its first check.
                    _lockCount.DecreaceCounter();
                }
            }
            return result;
        }

        private void KeyPressedAutoReport(object sender, object msg)
        {
            _macroController.KeyPressedAutoReport(msg);
            _settingController.KeyPressedAutoReport(msg);
        }

        private void WirelessStatusAutoReport(object sender, object msg)
        {
            var info = msg as Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure.WirelessInfo;
            // Overwrites the cached flag that UserUnlock and OnProfileChanged read; a disconnect
            // report only clears it.
            _infoHelper.IsPhysicalAttachedOrWirelessConnected = info.IsConnected;
            if (_infoHelper.IsPhysicalAttachedOrWirelessConnected)
                ResetEverything();
        }

        private void BatteryStatusAutoReport(object sender, object msg)
        {
            _powerController?.BatteryStatusAutoReport(msg as Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure.BatteryInfo);
        }

        private string GetOmenDeviceString()
        {
            var omenDevice = string.Empty;
            switch (_type)
            {
                case AccessoryType.Daffy2:
                    omenDevice = "Daffy2";
                    break;
                case AccessoryType.Drake2:
                    omenDevice = "Drake2";
                    break;
                case AccessoryType.Jolteon:
                    omenDevice = "Jolteon";
                    break;
            }

            return omenDevice;
        }

        private void SharedConfigsChangedHandler()
        {
        }
    }
}
