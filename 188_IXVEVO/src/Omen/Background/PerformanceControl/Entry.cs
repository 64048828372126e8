using System;
using System.Diagnostics;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.PerformanceControlModule.Models;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    /// <summary>
    /// Runs the power-control algorithm the factory picks for this device, and serves the commands
    /// of the performance page, the overlay widgets, the overclocking module
    /// (PerformanceControlFg&lt;session&gt;) and the power-option page
    /// (PowerOptionUiToPerformanceControlBg&lt;session&gt;).
    /// </summary>
    public class Entry : BaseEntry
    {
        private PowerControlBase _powerControl;
        private PipeServer _pipeServerFg;
        private PipeServer _pipeServerPowerOption;
        private HotkeyWindow _hotkeyWindow;
        private readonly PipeClientV3 _pipeClientFanMonitor = new PipeClientV3("IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin.BG");

        public override bool Initial()
        {
            base.Initial();
            _powerControl = PowerControlFactory.Get();
            _powerControl.InitSettings();
            StartPipeServers();
            return StartPowerControl();
        }

        private void StartPipeServers()
        {
            int sessionId = Process.GetCurrentProcess().SessionId;
            _pipeServerFg = new PipeServerV2(CommonStr.PerformanceControlFgStr + sessionId, ReceivePipeMsg);
            _pipeServerFg.StartServer();
            _pipeServerPowerOption = new PipeServerV2(CommonStr.PowerOptionPipeStr2 + sessionId, ReceivePipeMsg);
            _pipeServerPowerOption.StartServer();
        }

        /// <summary>
        /// Start() only marks the algorithm as running; the monitor thread and the heartbeat are
        /// started here, and Stop() ends all three.
        /// </summary>
        private bool StartPowerControl()
        {
            ApplyStoredSettings();
            if (!_powerControl.Start())
            {
                return false;
            }
            _powerControl.StartMonitorThread();
            _powerControl.StartHearbeatTimer();
            return true;
        }

        /// <summary>
        /// The saved user settings, read as the background game service reads them.
        /// </summary>
        private void ApplyStoredSettings()
        {
            _powerControl.CurrentSettings = new FanControlModel().RestoreStorageSettingsV1();
            _powerControl.CurrentMode = _powerControl.CurrentSettings.Mode;
            _powerControl.CurrentThermalMode = _powerControl.CurrentSettings.ThermalControl;
            _powerControl.CurrentMaxFan = _powerControl.CurrentSettings.MaxFan;
        }

        /// <summary>
        /// Each client sends a PerseusRevMsg holding a PerformanceControlMsg; replies go out on the
        /// pipe the asking client listens on.
        /// </summary>
        private void ReceivePipeMsg(object obj)
        {
            var msg = (obj as PerseusRevMsg)?.SendParameter as PerformanceControlMsg;
            if (msg == null || _powerControl == null)
            {
                return;
            }

            this.LogInfo($"ReceivePipeMsg command={(PerformanceControlCmd)msg.Command}");
            switch ((PerformanceControlCmd)msg.Command)
            {
                case PerformanceControlCmd.AskIsAutoSwitchingToEcoMode:
                    _powerControl.SendIsAutoSwitchingToEcoMode();
                    break;
                case PerformanceControlCmd.ReloadSettings:
                    var reload = msg.Data is string json && !string.IsNullOrEmpty(json)
                        ? JsonConvert.DeserializeObject<PerformanceControlReloadSettings>(json)
                        : new PerformanceControlReloadSettings();
                    ApplyStoredSettings();
                    _powerControl.ResetParameters(reload.ResetPL1);
                    break;
                case PerformanceControlCmd.ManualCleanCreek:
                    (_powerControl as AdaptivePowerControlV1)?.ManualCleanCreek.PrepareForReverse();
                    break;
                case PerformanceControlCmd.Hotkey:
                    ShowHotkeyWindow();
                    break;
                case PerformanceControlCmd.SetModeFromOverlay:
                    SetMode((PerformanceMode)Convert.ToInt32(msg.Data));
                    break;
                case PerformanceControlCmd.SetThermalModeFromOverlay:
                    var thermal = (ThermalControl)Convert.ToInt32(msg.Data);
                    var model = new FanControlModel();
                    model.SaveSettings("ThermalControl", (int)thermal);
                    model.SaveMaxFan(thermal == ThermalControl.Max ? MaxFanMode.On : MaxFanMode.Off);
                    SettingsChanged(PerformanceControlCmd.UpdateThermalControlToOverlay, ((int)thermal).ToString());
                    break;
                case PerformanceControlCmd.SetLegacyFanModeFromOverlay:
                    var fanMode = Convert.ToInt32(msg.Data);
                    new FanControlModel().SaveSettings("FanMode", fanMode);
                    SettingsChanged(PerformanceControlCmd.UpdateLegacyFanToOverlay, fanMode.ToString());
                    break;
                case PerformanceControlCmd.GetDTFanNames:
                    SendFanNames();
                    break;
                case PerformanceControlCmd.Initialization:
                    SendInitialization();
                    break;
            }
        }

        /// <summary>
        /// Saves the mode as the performance page does and applies it; the hotkey window calls
        /// this too.
        /// </summary>
        private void SetMode(PerformanceMode mode)
        {
            if (PerformanceControlHelper.SaveMode(mode))
            {
                SettingsChanged(PerformanceControlCmd.UpdateModeToOverlay, ((int)mode).ToString());
            }
        }

        /// <summary>
        /// Applies the saved settings, tells the overlay the new value and has the performance and
        /// power-option pages read their settings again.
        /// </summary>
        private void SettingsChanged(PerformanceControlCmd overlayCommand, string overlayValue)
        {
            ApplyStoredSettings();
            _powerControl.ResetParameters();
            _powerControl.SendPipeMessageOverlay(new PerseusRevMsg { FuncType = (int)overlayCommand, SendParameter = overlayValue });
            if (overlayCommand == PerformanceControlCmd.UpdateModeToOverlay)
            {
                // The thermal mode reads differently in and out of eco mode.
                _powerControl.SendPipeMessageOverlay(new PerseusRevMsg { FuncType = (int)PerformanceControlCmd.UpdateThermalControlToOverlay, SendParameter = ((int)_powerControl.CurrentThermalMode).ToString() });
            }
            _powerControl.SendPipeMessage(PerformanceControlCmd.ReloadSettings);
            _powerControl.SendPipeMessagePO(PerformanceControlCmd.ReloadSettings);
        }

        private void SendInitialization()
        {
            var initial = new PerformanceControlInitial
            {
                IsAvalalbe = PerformanceControlUtility.ValidateModule().GetAwaiter().GetResult(),
                SupportModeList = PerformanceControlHelper.SupportModeList,
                CurrentMode = _powerControl.CurrentMode,
                CurrentThermalMode = _powerControl.CurrentThermalMode,
                ThermalModeUIType = GetThermalModeOnUI(),
                CurrentLegacyFanMode = new FanControlModel().RestoreStorageSettingsDT().FanMode,
                IsExtremeModeUnlock = PowerControlHelper.IsExtremeModeUnlock
            };
            _powerControl.SendPipeMessageOverlay(new PerseusRevMsg
            {
                FuncType = (int)PerformanceControlCmd.Initialization,
                SendParameter = JsonConvert.SerializeObject(initial)
            });
        }

        /// <summary>
        /// The thermal choices the performance page shows: the BIOS-controlled desktop has the
        /// legacy fan modes, max fan where the laptop supports it, manual where software fan
        /// control is set up.
        /// </summary>
        private static ThermalModeOnUI GetThermalModeOnUI()
        {
            if (PerformanceControlHelper.IsDTBiosControl)
            {
                return ThermalModeOnUI.QuietNormalTurbo;
            }
            bool isManualSupported = PowerControlHelper.IsSwFanControlSupport;
            if (PerformanceControlHelper.IsMaxFanSupported)
            {
                return isManualSupported ? ThermalModeOnUI.MAX_AutoManual : ThermalModeOnUI.MAX_Auto;
            }
            return isManualSupported ? ThermalModeOnUI.AutoManual : ThermalModeOnUI.AutoOnly;
        }

        private void SendFanNames()
        {
            var storage = Features.Services.Profiles.Common.ProfileService.ProfileFactory.CreateProfileStorage("PerformanceControl", null);
            var fans = PerformanceControlHelper.RestoreStorageSettingsDTcustomFan(storage, out bool _).FanList;
            _ = _pipeClientFanMonitor.SendMsgAsync(new PerseusRevMsg
            {
                FuncType = (int)PerformanceControlCmd.GetDTFanNames,
                SendParameter = JsonConvert.SerializeObject(fans)
            });
        }

        private void ShowHotkeyWindow()
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                _hotkeyWindow ??= new HotkeyWindow(SetMode);
                _hotkeyWindow.UpdateFanMode(_powerControl.CurrentMode);
                _hotkeyWindow.ShowWindow();
            }));
        }

        public override void UserLogon()
        {
            StartPowerControl();
        }

        public override void UserLogout()
        {
            _powerControl?.Stop();
        }

        public override bool Dispose()
        {
            _powerControl?.Stop();
            _pipeServerFg?.Dispose();
            _pipeServerPowerOption?.Dispose();
            return true;
        }
    }
}
