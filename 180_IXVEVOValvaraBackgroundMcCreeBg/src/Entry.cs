/*
 * Keeps the McCree mouse in step with the stored profile at several moments: when the background
 * entry starts, when a matching device arrives, when the wireless link comes up, when the profile
 * changes and when the user unlocks. Each time it pushes lighting, then mouse settings, then
 * macros to the device through the three controllers. Device auto reports are routed from a lazily
 * built helper to handlers for wireless state, DPI level, button presses and battery level. The
 * static LockCount is shared with the controllers, so a newer reset request makes the running one
 * stop at its next checkpoint.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using Microsoft.Toolkit.Uwp.Notifications;
using RGB_ZoneData = IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse.MouseZoneData;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using System.IO;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Common.Enums;
using m = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using mi = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using ms = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using MacroLayout = IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout;

namespace IXVEVO.Omen.Background.McCreeBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Counts ResetEverything calls that are running or waiting for the lock. Each controller
        /// reads it and abandons its work when the count exceeds 1, which means a newer request is
        /// queued.
        /// </summary>
        public static LockCount LockCount = new LockCount();

        /// <summary>
        /// Set once a low-battery toast has been shown, and cleared only when the level rises above
        /// 30, so the toast appears once per discharge.
        /// </summary>
        private static bool _isBatteryInformed = false;

        private static readonly object _mcCreelock = new object();

        private IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper.McCreeAutoReportHelper _infoHelper;

        /// <summary>
        /// Built on first use. The table binds each auto report type to its handler, and the same
        /// helper instance then supplies the attach state and the hardware ID.
        /// </summary>
        private AccessoryAutoReportHelper MouseInfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    var reportTable = new Dictionary<ReportType, ReceiveMsg>()
                    {
                        { ReportType.WirelessInfo, WirelessStatusChange },
                        { ReportType.DPILv, DPILvChange },
                        { ReportType.ButtonStatus, MouseKeyPressedEvent },
                        { ReportType.BatteryInfo, BatteryLevelHandler }
                    };

                    _infoHelper = new McCreeAutoReportHelper(AccessoryType.Mouse_McCree, reportTable);
                }

                return _infoHelper;
            }
        }

        private bool IsAttached
        {
            get
            {
                return MouseInfoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }

        private LightStudioHelper _lightStudioHelper;

        public override bool Initial()
        {
            // The changed-configs handler passed here is empty, so the helper is only used for its
            // IsLightStudioItem check in ResetEverything.
            _lightStudioHelper = new LightStudioHelper("McCree", SharedConfigsChangedHandler);

            // Covers a mouse that is already plugged in at startup; later arrivals come through
            // DeviceChanged.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Mouse_McCree))
            {
                RunTask();
            }
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            return base.Initial();
        }

        /// <summary>
        /// This is async void, so callers do not wait for it and do not observe any exception it
        /// throws.
        /// </summary>
        private async void RunTask()
        {
            this.LogInfo("[McCreeBg] RunTask: Begin");

            // Status must be refreshed before the targets are set, because both controllers take
            // the hardware ID found here.
            await MouseInfoHelper.UpdateDeviceStatus();

            McCreeLightingController.Target = MouseInfoHelper.CurrentHWID;
            McCreeSettingController.Target = MouseInfoHelper.CurrentHWID;

            if (IsAttached)
            {
                ResetEverything();
            }
            this.LogInfo("[McCreeBg] RunTask: End");
        }

        private void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo("[McCreeBg] DeviceChanged: Called");
            // The key is checked first so that an unknown PID is ignored instead of throwing from
            // the indexer.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid))
            {
                if (DeviceModel.PidTable[obj.Pid] == AccessoryType.Mouse_McCree)
                {
                    RunTask();
                }
            }
        }

        private void WirelessStatusChange(object sender, object msg)
        {
            // Any message that is not a WirelessInfo counts as disconnected.
            var info = msg as WirelessInfo;
            bool isConnected = info != null && info.IsConnected;

            MouseInfoHelper.IsPhysicalAttachedOrWirelessConnected = isConnected;

            if (IsAttached)
            {
                ResetEverything();
            }
        }

        private void DPILvChange(object sender, object msg)
        {
            McCreeSettingController.DPILvChange(msg);
        }

        private void MouseKeyPressedEvent(object sender, object msg)
        {
            this.LogInfo("[McCreeBg] MouseKeyPressedEvent: Called");


            McCreeMacroController.MouseKeyPressedEvent(msg);
        }

        /// <summary>
        /// Example: a level of 25 leaves the flag as it is and shows nothing; 8 shows the toast and
        /// sets the flag; a later 5 shows nothing; 35 clears the flag, so the next drop to 10 or
        /// less toasts again. Levels from 11 to 30 never toast.
        /// </summary>
        private void BatteryLevelHandler(object sender, object msg)
        {
            var info = msg as BatteryInfo;
            if (info.BatteryLevel > 30) 
            {
                _isBatteryInformed = false;
                return;
            }
            if (_isBatteryInformed) 
            {
                return;
            }
            if (info.BatteryLevel <= 10)
            {
                _isBatteryInformed = true;
                var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                string iconPath = currentPath + "\\images\\OCC_Logo.png";
                string messageTitle = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_OmenCommandCenterTitle;
                string MessageMouseLowBattery = string.Format(IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_MouseLowBatteryInfirm, IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_McCreeMouse);

                IXVEVO.Omen.Core.Common.Utilities.Utility.SendToast(messageTitle, MessageMouseLowBattery, string.Empty, iconPath);

            }
        }
        private void OnProfileChanged()
        {
            if (IsAttached)
            {
                this.LogInfo("[McCreeBg] OnProfileChanged: Called");
                // Runs on the thread pool because ResetEverything blocks on Wait and on the lock,
                // which would otherwise hold up the profile change notifier.
                Task.Run(() => {
                    ResetEverything();
                });
            }
        }

        public override void UserUnlock()
        {
            if (IsAttached)
            {
                ResetEverything();
            }
        }

        /// <summary>
        /// The counter is raised before the lock is taken, so a caller still waiting makes the
        /// count 2 and the running reset returns at its next check. After that reset decrements,
        /// the waiting call sees 1 and runs in full. Returns false if cancelled before the lighting
        /// step; if cancelled later, it returns the combined result of the steps already done.
        /// </summary>
        public bool ResetEverything()
        {
            var success = false;
            LockCount.IncreaceCounter();
            lock (_mcCreelock)
            {
                try
                {
                // Runs the async steps on the thread pool and blocks on Wait, so the lock stays
                // held until all three steps finish or a checkpoint cancels.
                Task.Run(async () =>
                {
                    if (LockCount.GetCount() > 1)
                        return;
                    // When a Light Studio item is active, the lighting step is skipped and counted
                    // as a success.
                    if (_lightStudioHelper.IsLightStudioItem)
                    {
                        success = true;
                    }
                    else
                    {
                        success = await McCreeLightingController.ResetTwoZoneLighting();
                    }

                    if (LockCount.GetCount() > 1)
                        return;
                    success &= await McCreeSettingController.ResetMouseSettings();

                    if (LockCount.GetCount() > 1)
                        return;
                    success &= await McCreeMacroController.ResetMouseMacro();
                }).Wait();
                }
                finally
                {
                // Placed in finally so the counter drops even if a step throws; otherwise every
                // later reset would see a count above 1 and stop at once.
                LockCount.DecreaceCounter();
                }
            }
            return success;
        }

        private void SharedConfigsChangedHandler()
        {
        }
    }
}
