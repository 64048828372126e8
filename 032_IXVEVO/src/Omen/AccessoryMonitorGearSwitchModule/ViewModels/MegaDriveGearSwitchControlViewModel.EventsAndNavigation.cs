/*
 * Drives the gear switch page from device messages and navigation. Entering the page subscribes to
 * gear switch pipe events, shows the loading style, launches the helper process and waits for
 * that, then runs base navigation. Each event holds a JSON envelope whose inner JSON is either a
 * connection status or a data report; a connected status queries the data report, which is copied
 * into GearSwitchUiData and PortDataCollection before UpdateUiPortInfo derives icons, warnings and
 * locks from them. RefreshSetting reloads the split-screen layout and asks for connection status
 * again. Leaving the page unsubscribes and closes the tutorial.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums;
using System.Windows.Threading;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Regions;
using System.Runtime.CompilerServices;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Newtonsoft.Json;
using Prism.Events;
using Process = System.Diagnostics.Process;


namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
    {
        #region 设置 UI 可视性状态量
        
        /// <summary>
        /// Fire-and-forget on the thread pool: reads the viewing mode, selects it only when
        /// ViewingModeList contains it, fills the input tiles, and for a mode listed in
        /// PictureInPictureCollection reads the PiP size. Only sizes 0 to 7 are applied; for
        /// example 3 sets the size to 3 and the tooltip to "3", while 9 or null is logged and
        /// leaves the slider as it was.
        /// </summary>
        private void UpdateSplitScreenSettings()
        {
            Task.Run(async () =>
            {
                var viewMode = (ViewingModeTypes)await _model.GetViewingMode();
                var viewingModes = ViewingModeList.Where(x => x.Mode == viewMode);
                // Materializes the filtered query once so Any and First below do not enumerate it
                // twice.
                var viewingModeTypes = viewingModes as ViewingModeData[] ?? viewingModes.ToArray();

                if (viewingModeTypes.Any())
                {
                    SetViewingMode(viewingModeTypes.First().Mode);
                }
                // The screen tiles show the inputs of the reported layout.
                SetInputs(await GetInputData(viewMode));

                if (PictureInPictureCollection.Any(x => x.Mode == viewMode))
                {
                    int? pipSize = await _model.GetPIPSize();
                    this.LogInfo($"{GetType().Name}, _model.GetPIPSize(), pipSize = {pipSize}");
                    if (pipSize.HasValue && pipSize.Value >= 0 && pipSize.Value <= 7)
                    {
                        PictureInPictureSize = pipSize.Value;
                        SliderToolTip = $"{pipSize.Value}";
                    }
                    else
                    {
                        this.LogInfo($"{GetType().Name}, _model.GetPIPSize() return NULL!");
                    }
                }
            });
            
        }

        /// <summary>
        /// The mismatch dialog is hidden first so it reappears only if the next connection status
        /// reports a version mismatch.
        /// </summary>
        private void UpdateGearSwitchSettings()
        {
            ((ConfirmDialogControlViewModel)VersionMismatchWarningDataContext).IsShowConfirmDialog = false;
            _model.QueryConnectionStatus();
        }

        /// <summary>
        /// Recomputes display flags for every port from its device class and the global settings.
        /// Each pass first clears both warnings and shows the lock, so only the rules below turn
        /// them back on. The port 1 block runs after the switch and so overrides what the switch
        /// set for that port.
        /// </summary>
        private void UpdateUiPortInfo()
        {
            foreach (var t in PortDataCollection)
            {
                t.IsShowWarning = false;
                t.IsShowPortWarning = false;
                t.IsShowLock = true;

                switch (t.DeviceType)
                {
                    //滑鼠
                    case USBBaseClass.HID_KEYBOARD:
                    // Keyboards and mice share the mouse icon. On any port but 1 they get the port
                    // warning and are locked with the lock icon hidden; with mouse movement off,
                    // the switch is set from MousePortIsHostSide, which also sends a command
                    // through PortData.
                    case USBBaseClass.HID_MOUSE:
                        t.DeviceIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Mouse.png";
                        if (t.PortIndex != 1)
                        {
                            //这里是USB口是滑鼠的警告，他们希望设定在PortSwitch的按钮旁边
                            t.IsShowPortWarning = true;
                            t.IsShowLock = false;
                            t.IsLocked = true;
                            if (!GearSwitchUiData.MouseMovementEnabled)
                            {
                                var isHostSide = GearSwitchUiData.MousePortIsHostSide;
                                t.IsCheckedPortSwitch = isHostSide;
                            }
                        }
                        break;

                    //键盘
                    case USBBaseClass.HID_KEYPAD:
                        // A keypad is locked and warned as bound to the mouse on every port; on
                        // port 1 the block below replaces this warning text and lock state.
                        t.DeviceIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Keyboard.png";
                        
                        t.WarningText = Resources.Text_KeyboardBoundWithMouse;
                        t.IsShowWarning = true;
                        t.IsShowLock = false;
                        t.IsLocked = true;
                        break;

                    //耳机
                    case USBBaseClass.AUDIO:
                        t.DeviceIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Headset.png";
                        break;

                    //摄影机
                    case USBBaseClass.VIDEO:
                        t.DeviceIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/SmartCam.png";
                        break;

                    //游戏手把
                    case USBBaseClass.MISCELLANEOUS:
                        t.DeviceIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/GameController.png";
                        break;

                    // Covers NO_DEVICE and any unlisted class, leaving the row without an icon.
                    default:
                        t.DeviceIcon = "";
                        break;
                }


                //绑定讯号的USB口
                if (t.PortIndex == 1)
                {
                    // Port 1 takes a mouse or keyboard; any other device there raises the port
                    // warning.
                    if (t.DeviceType != USBBaseClass.NO_DEVICE &&
                        t.DeviceType != USBBaseClass.HID_KEYBOARD &&
                        t.DeviceType != USBBaseClass.HID_MOUSE)
                    {
                        t.IsShowPortWarning = true;
                    }

                    t.WarningText = Resources.Text_MousePort;
                    t.IsShowLock = false;
                    // With mouse movement on, port 1 is locked and warned; with it off, both are
                    // cleared. Hotkey and switch side copy the global values.
                    t.IsShowWarning = GearSwitchUiData.MouseMovementEnabled;
                    t.IsLocked = GearSwitchUiData.MouseMovementEnabled;
                    t.IsHotKeyEnabled = GearSwitchUiData.IsHotKeyEnabled;
                    t.IsCheckedPortSwitch = GearSwitchUiData.MousePortIsHostSide;
                }
                else
                {
                    // A locked port loses hotkey use; an unlocked one keeps the value set from the
                    // last data report.
                    if (t.IsLocked)
                    {
                        t.IsHotKeyEnabled = false;
                    }
             
                }
            }
        }

        #endregion


        #region 事件接收

        /// <summary>
        /// Runs on the thread pool: refreshes the on/off status first, then applies the reply. A
        /// null status is only logged. A connected status enables the switch, shows the mismatch
        /// dialog exactly when versions differ, and asks for the data report that
        /// DataUpdatedHandler applies. A disconnected one only clears IsGearSwitchConnected.
        /// </summary>
        private void ConnectionStatusResponseHandler(GearSwitchConnectStatus status)
        {
            Task.Run(async () =>
            {
                await UpdeateGearSwitchOnOffStatus().ConfigureAwait(false);
                if (status != null)
                {
                    this.LogInfo($"{GetType().Name}, IsConnected = {status.IsConnected}, IsVersionMatch = {status.IsVersionMatch}");
                    GearSwitchUiData.IsGearSwitchConnected = status.IsConnected;
                    if (GearSwitchUiData.IsGearSwitchConnected)
                    {
                        GearSwitchUiData.GearSwitchEnabled = true;
                        ((ConfirmDialogControlViewModel)VersionMismatchWarningDataContext).IsShowConfirmDialog = !status.IsVersionMatch;

                        _model.QueryGearSwitchDataInfo();
                    }
                }
                else
                {
                    this.LogInfo($"{GetType().Name}, GearSwitchConnectStatus is NULL");
                }
            }).ConfigureAwait(false);
        }

        //这里是主要根据hotkey 模块的状态，设置GUI 界面。
        private void DataUpdatedHandler(GearSwitchDataInfo dataInfo)
        {
            // Global settings are copied before the ports because UpdateUiPortInfo at the end
            // reads MouseMovementEnabled, IsHotKeyEnabled and MousePortIsHostSide.
            this.LogInfo($"{GetType().Name}, enter");

            GearSwitchUiData.FileTransferEnabled = dataInfo.FileTransferEnabled;
            GearSwitchUiData.MouseMovementEnabled = dataInfo.MouseMovementEnabled;
            GearSwitchUiData.IsHotKeyEnabled = dataInfo.HotkeyEnable;
            GearSwitchUiData.HostInputType = dataInfo.HostInputType;
            GearSwitchUiData.SlaveInputType = dataInfo.SlaveInputType;
            GearSwitchUiData.GlobalSwitchIsHostSide = dataInfo.GlobalSwitchIsHostSide;
            GearSwitchUiData.IsGearSwitchPipSupported = dataInfo.PipModeSlaveInitStatus;
            GearSwitchUiData.MousePortIsHostSide = dataInfo.MousePortIsHostSide;

            LogDebugInfo($"{GetType().Name}, -------------------------");
            LogDebugInfo($"{GetType().Name}, FileTransferEnabled = {GearSwitchUiData.FileTransferEnabled}");
            LogDebugInfo($"{GetType().Name}, MouseMovementEnabled = {GearSwitchUiData.MouseMovementEnabled}");
            LogDebugInfo($"{GetType().Name}, IsHotKeyEnabled = {GearSwitchUiData.IsHotKeyEnabled}");
            LogDebugInfo($"{GetType().Name}, HostInputType = {GearSwitchUiData.HostInputType}");
            LogDebugInfo($"{GetType().Name}, SlaveInputType = {GearSwitchUiData.SlaveInputType}");
            LogDebugInfo($"{GetType().Name}, GlobalSwitchIsHostSide = {GearSwitchUiData.GlobalSwitchIsHostSide}");
            LogDebugInfo($"{GetType().Name}, IsGearSwitchPipSupported = {GearSwitchUiData.IsGearSwitchPipSupported}");
            LogDebugInfo($"{GetType().Name}, MousePortIsHostSide = {GearSwitchUiData.MousePortIsHostSide}");

            // Ports are matched by position: InsidePorts[i] updates PortDataCollection[i], so the
            // collection needs at least as many rows as the report has ports. A port whose
            // DeviceName is null is skipped entirely.
            for (var i = 0; i < dataInfo.InsidePorts.Count(); i++)
            {
                var t = dataInfo.InsidePorts[i];
                if (t.DeviceName != null)
                {
                    // Names are taken only for PortIndex up to 4; a name that is blank after
                    // trimming shows a placeholder, with port 1 getting the mouse-port variant.
                    if (t.PortIndex <= 4)
                    {
                        t.DeviceName = t.DeviceName.Trim();
                        if (t.DeviceName == string.Empty)
                        {
                            //PortDataCollection为GUI界面上的信息，从后面的代码可以证明
                            PortDataCollection[i].DeviceName = t.PortIndex == 1 ? Resources.Text_MousePortNoDeviceConnected : Resources.Text_NoDeviceConnected;
                        }
                        else
                        {
                            PortDataCollection[i].DeviceName = t.DeviceName;
                        }
                    }

                    //DeviceType => Device icon type 不是DeviceName
                    PortDataCollection[i].DeviceType = t.DeviceType;
                    PortDataCollection[i].IsLocked = t.Locked;
                    // Hotkeys are available only when the global hotkey is on and the port is
                    // unlocked; for example HotkeyEnable true with Locked true gives false.
                    PortDataCollection[i].IsHotKeyEnabled = dataInfo.HotkeyEnable ? !t.Locked : false;
                    // Through PortData's setter this also sends a port-switch command back to the
                    // device for every port in the report.
                    PortDataCollection[i].IsCheckedPortSwitch = t.IsHostSide;

                    LogDebugInfo($"{GetType().Name}, port[{i}].DeviceName = {PortDataCollection[i].DeviceName}");
                    LogDebugInfo($"{GetType().Name}, port[{i}].DeviceType = {PortDataCollection[i].DeviceType}");
                    LogDebugInfo($"{GetType().Name}, port[{i}].IsLocked = {PortDataCollection[i].IsLocked}");
                    LogDebugInfo($"{GetType().Name}, port[{i}].IsHotKeyEnabled = {PortDataCollection[i].IsHotKeyEnabled}");
                    LogDebugInfo($"{GetType().Name}, port[{i}].IsCheckedPortSwitch = {PortDataCollection[i].IsCheckedPortSwitch}");
                }
            }

            // Runs last so its rules override the raw report, for example port 1's IsLocked
            // becomes MouseMovementEnabled.
            UpdateUiPortInfo();
        }

        /// <summary>
        /// Decodes in two stages: a GearSwitchData_Simple envelope whose JsonInformation holds the
        /// inner JSON. Other actions are ignored. Any exception, including one thrown inside
        /// DataUpdatedHandler, falls to a second try that reads the inner JSON as a bare bool
        /// connection flag with the version assumed to match; for example an inner "true" gives a
        /// connected status.
        /// </summary>
        private void ReceivedGearSwitchEvent(GearSwitchEventData eventData)
        {
            GearSwitchData_Simple json;
            try
            {
                switch (eventData.Actions)
                {
                    case GearSwitchPipeActions.DataUpdated:
                        json = JsonConvert.DeserializeObject<GearSwitchData_Simple>(eventData.JsonString);
                        var info = JsonConvert.DeserializeObject<GearSwitchDataInfo>(json.JsonInformation);

                        DataUpdatedHandler(info);
                        break;

                    case GearSwitchPipeActions.ConnectionStatusResponse:
                        json = JsonConvert.DeserializeObject<GearSwitchData_Simple>(eventData.JsonString);
                        var status = JsonConvert.DeserializeObject<GearSwitchConnectStatus>(json.JsonInformation);

                        ConnectionStatusResponseHandler(status);
                        break;
                }
            }
            catch (Exception e)
            {
                this.LogInfo($"{GetType().Name}, ReceivedGearSwitchEvent() Exception: {e.Message}");
                try
                {
                    json = JsonConvert.DeserializeObject<GearSwitchData_Simple>(eventData.JsonString);
                    var isConnected = JsonConvert.DeserializeObject<bool>(json.JsonInformation);
                    var connectStatus = new GearSwitchConnectStatus
                    {
                        IsConnected = isConnected,
                        IsVersionMatch = true
                    };

                    ConnectionStatusResponseHandler(connectStatus);
                }
                catch (Exception ex)
                {
                    this.LogInfo($"{GetType().Name}, ReceivedGearSwitchEvent() Exception: {ex.Message}");
                }
            }
        }

        #endregion

        #region 启动Hotkey和geaerswtich

        /// <summary>
        /// Runs on the thread pool. Helper files are first copied from the UWP package to a
        /// temporary Win32 location when the monitor helper is not in Program Files. The gear
        /// switch helper is then started through its scheduled task only when it is installed in
        /// Program Files and no process of that name is running; in any other case, including when
        /// it is already running, its files are copied and it is launched directly.
        /// </summary>
        private Task LaunchGearSwitchHelper()
        {
            return Task.Run(() =>
            {
                this.LogInfo($"{GetType().Name}, ----- start", nameof(LaunchGearSwitchHelper));

                var appInstallUtilities = OmenInstallMonitorAppInstallUtilities.Create();
                if (!appInstallUtilities.IsHelperInProgramFiles())
                {
                    appInstallUtilities.CopyFilesFromUWPToTempWin32();
                }

                var iAppInstallUtilities = GearSwitchAppInstallUtilities.Create();
                var isProcessExist = Process.GetProcessesByName(iAppInstallUtilities.ProcessName).Length > 0;

                if (iAppInstallUtilities.IsHelperInProgramFiles() && !isProcessExist)
                {
                    this.LogInfo($"{GetType().Name}, TaskSchedulerRunCustomEvent()", nameof(LaunchGearSwitchHelper));
                    iAppInstallUtilities.TaskSchedulerRunCustomEvent();
                }
                else
                {
                    this.LogInfo($"{GetType().Name}, CopyFileAndLaunchHelper()", nameof(LaunchGearSwitchHelper));
                    iAppInstallUtilities.CopyFileAndLaunchHelper();
                    var isUserCanceled = iAppInstallUtilities.IsUserCanceled;
                }
                this.LogInfo($"{GetType().Name}, ----- end, IsUserCanceled = {iAppInstallUtilities.IsUserCanceled}", nameof(LaunchGearSwitchHelper));
            });
        }

        #endregion

        #region Model()

        /// <summary>
        /// Unsubscribes first so no gear switch event is handled after the page has been left.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //UI 监听
            EventSubscribeHelper.Unsubscribe(
                OmenPubSubEventBase<AccessoryMonitorGearSwitchEvents, GearSwitchEventData>.Instance,
                ReceivedGearSwitchEvent);

            base.OnNavigatedFrom(navigationContext);

            //处理UI不必要的相等动作
            this.LoadingStyleChange(false);

            OnCloseTutorialCommand(null);
        }

        /// <summary>
        /// Subscribes before launching the helper and before base navigation, so replies to queries
        /// sent during navigation are not missed. Wait blocks the navigating thread until the
        /// helper launch task ends.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo($"{GetType().Name}, ----------OnNavigatedTo----------START", nameof(OnNavigatedTo));

            // IsShowTutorial records the tutorial as seen, so it shows only on the first visit.
            TutorialVisibility = IsShowTutorial() ? Visibility.Visible : Visibility.Hidden;

            //Load 状态
            //"逻辑处理中心"通过MessageHub/PIPE发送过来的消息
            EventSubscribeHelper.Subscribe(
                OmenPubSubEventBase<AccessoryMonitorGearSwitchEvents, GearSwitchEventData>.Instance,
                ReceivedGearSwitchEvent,
                ThreadOption.PublisherThread,
                true,
                null);

            this.LoadingStyleChange(true);

            LaunchGearSwitchHelper().Wait();

            //调用QueryConnectionStatus()，会触发ConnectionStatusResponseHandler()，设置GUI 界面上Port的显示信息
            base.OnNavigatedTo(navigationContext);

            this.LogInfo($"{GetType().Name}, ----------OnNavigatedTo----------END", nameof(OnNavigatedTo));
        }

        /// <summary>
        /// The dataInfo argument is not used; both steps query the model again.
        /// </summary>
        protected override void RefreshSetting(GearSwitchDataInfo dataInfo)
        {
            UpdateSplitScreenSettings();
            UpdateGearSwitchSettings();
        }

        #endregion

        #region 其它函数

        /// <summary>
        /// Reads a bool flag from the registry under MegaDrive. When it is false it writes "1" and
        /// returns true, so the first call shows the tutorial and later calls return false.
        /// </summary>
        private bool IsShowTutorial()
        {
            var value = MonitorStorageHelper.GetRegistryValue<bool>("MegaDrive", "MegaDriveTutorial");

            if (!value)
            {
                MonitorStorageHelper.SetRegistryValue("MegaDriveTutorial", 1.ToString(), "MegaDrive");
            }

            return !value;
        }

        private void LogDebugInfo(string message)
        {
        }

        #endregion
    }
}
