/*
 * Drives the lighting of a mouse pad from a background service, either from its own stored
 * per-zone settings or by mirroring an attached mouse's lighting. Entry reacts to startup, user
 * lock and unlock, power resume, device arrival, profile changes, pipe commands and mouse reports,
 * and funnels most of them into UpdateDeviceLighting. That method reads the stored settings and
 * decides between applying them directly or starting sync. In sync mode, the two SyncHelper
 * instances copy each mouse zone's cached setting onto the matching pad zone. For timed
 * animations, each helper runs a thread that restarts the effect on both devices every computed
 * interval. The static connection flags and _needSync are the shared state that gate these paths.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.Data;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using Newtonsoft.Json;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;
using DPILv = Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum.DPILv;
using DeviceLightingHelper = IXVEVO.Omen.AccessoryMousePadLightingModule.Models.DeviceLightingHelper;
using LedZone = IXVEVO.Omen.AccessoryMousePadLightingModule.Enums.LedZone;
using LightingMode = IXVEVO.Omen.AccessoryMousePadLightingModule.Enums.LightingMode;
using MousePadConsts = IXVEVO.Omen.AccessoryMousePadLightingModule.Models.Consts;

namespace IXVEVO.Omen.Background.AccessoryMousePadLightingBg
{
    /// <summary>
    /// Background entry point.
    /// </summary>
    public class Entry : BaseEntry
    {
        #region Constructors

        public Entry()
        {
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Static, so every Entry instance shares it; set only by UpdateMousePadAttached from the
        /// result of opening the pad device, and read by UpdateDeviceLighting as a guard.
        /// </summary>
        private static bool _isMousePadAttached = false;
        /// <summary>
        /// Static and shared; written by UpdateMouseAttached and WirelessChangeAutoReport, and
        /// decides whether Sync mode mirrors the mouse or falls back to the backup mode.
        /// </summary>
        private static bool _isMouseConnected = false;

        /// <summary>
        /// One helper per mouse zone number (1 and 2); the same number is later cast to LedZone, so
        /// each helper drives the pad zone with that value.
        /// </summary>
        private static readonly SyncHelper[] SyncHelperList = { new(1), new(2) };

        private PipeServerV2 _pipeServer;
        /// <summary>
        /// Set by UserLock and cleared by UserUnlock; while true, UpdateDeviceLighting returns
        /// without touching the device.
        /// </summary>
        private bool _isUserLock = false;
        /// <summary>
        /// Settings are read from this store under keys built from a settings type name plus a
        /// zone, holding UTF-8 JSON bytes.
        /// </summary>
        private IStorage _storage = ProfileFactory.CreateProfileStorage("AccMousePadLighting", null);

        #endregion

        #region Override BaseBackground
        private LightStudioHelper _lightStudioHelper;

        private McCreeLightingDataHelper _dataHelper = McCreeLightingDataHelper.Instance;
        /// <summary>
        /// True between StartSync and StopSync; it lets StopSync skip repeated calls, lets
        /// NotifyLightingChange restart only an active sync, and lets DPI reports act only while
        /// syncing.
        /// </summary>
        private bool _needSync;

        private void OnPipeMessageReceive(object msg)
        {
            // The message's SendParameter is cast straight to SyncLightingCommand; any other
            // command value matches no case and is only logged.
            var cmd = (SyncLightingCommand)(msg as PerseusRevMsg).SendParameter;
            this.LogInfo($"[MPLBG] {nameof(this.OnPipeMessageReceive)}: cmd={cmd}");
            switch (cmd)
            {
                case SyncLightingCommand.StartSyncLighting:
                    this.StartSync();
                    break;
                case SyncLightingCommand.StopSyncLighting:
                    this.StopSync();
                    break;
                case SyncLightingCommand.NotifyLightingChange:
                    // A lighting-change notice restarts sync only if it is already running, so it
                    // re-reads the mouse cache without turning sync on when it was off.
                    if (this._needSync)
                    {
                        this.StartSync();
                    }
                    break;
            }
        }

        /// <summary>
        /// Call only once at the beginning while Perseus.Service runs and config files is stable.
        /// Virtual function. Subclasses can perform initialization operations here.
        /// </summary>
        /// <returns>Whether the task completed successfully.</returns>
        public override bool Initial()
        {
            // Created before any call to UpdateDeviceLighting, which reads IsLightStudioItem from
            // it and would fail on a null helper.
            this._lightStudioHelper = new LightStudioHelper("Mei", this.SharedConfigsChangedHandler);

            // Connection flags are probed at startup only when a pad is attached; otherwise both
            // stay false until a device change event updates them.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.MousePad))
            {
                this.UpdateMouseAttached();
                this.UpdateMousePadAttached();

                this.UpdateDeviceLighting();
            }

            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(this.DeviceChangeEventHandler);
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

            // Appending the session id gives each session its own pipe name, so several sessions
            // can host this service side by side.
            this._pipeServer = new PipeServerV2("IXVEVO.Omen.Background.AccessoryMousePadLighting" + Process.GetCurrentProcess().SessionId.ToString(), this.OnPipeMessageReceive, null, false, 3);
            this._pipeServer.StartServer();

            return base.Initial();
        }

        /// <summary>
        /// Virtual function. Subclasses can perform destroy operations here.
        /// </summary>
        /// <returns>Whether the task completed successfully.</returns>
        public override bool Dispose()
        {
            // The pipe is closed first, so no new sync command can arrive while StopSync tears
            // down the helper threads.
            this._pipeServer.Dispose();

            this.StopSync();

            return base.Dispose();
        }

        /// <summary>
        /// "Initial" cannot be called while the user is not logged in.
        /// This method is called only once after the user unlocks for the first time.
        /// </summary>
        public override void UserUnlock()
        {
            this.LogInfo($"[MPLBG] {nameof(this.UserUnlock)}: Called");
            this._isUserLock = false;
            // Lighting is reapplied on unlock because UpdateDeviceLighting skips all work while
            // locked.
            this.UpdateDeviceLighting();
        }

        /// <summary>
        /// This methods is called only once after the user locks.
        /// </summary>
        public override void UserLock()
        {
            this.LogInfo($"[MPLBG] {nameof(this.UserLock)}: Called");
            this._isUserLock = true;
            // Sync threads are stopped on lock so that no effect restarts run while the user is
            // locked out.
            this.StopSync();
        }

        public override void PowerEvent(object arg)
        {
            var powerEventObj = (PowerEventObject)arg;
            // Only the flags value 18, logged as Resume, reapplies lighting; all other power
            // events are ignored.
            if ((int)powerEventObj.Payload.Flags == 18)
            {
                this.LogInfo($"[MPLBG] {nameof(this.PowerEvent)}: Resume");
                this.UpdateDeviceLighting();
            }
        }
        #endregion

        private async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Only pad or McCree-mouse product ids are handled; a pid missing from PidTable is
            // skipped without indexing the table.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) &&
                (DeviceModel.PidTable[obj.Pid] == AccessoryType.MousePad ||
                 DeviceModel.PidTable[obj.Pid] == AccessoryType.Mouse_McCree))
            {
                this.LogInfo($"[MPLBG] {nameof(this.DeviceChangeEventHandler)}: MousePad or Mouse_McCree");
                // After the 300 ms delay, only the device type that changed is re-queried, and
                // lighting is reapplied only if either flag actually flipped. Repeated events that
                // leave the state the same therefore cause no device writes.
                await Task.Delay(millisecondsDelay: 300);
                var lastIsMouseConnected = _isMouseConnected;
                var lastIsMousePadAttached = _isMousePadAttached;
                if (DeviceModel.PidTable[obj.Pid] == AccessoryType.Mouse_McCree)
                {
                    this.UpdateMouseAttached();
                }
                else if (DeviceModel.PidTable[obj.Pid] == AccessoryType.MousePad)
                {
                    this.UpdateMousePadAttached();
                }

                if (_isMouseConnected != lastIsMouseConnected || _isMousePadAttached != lastIsMousePadAttached)
                {
                    this.LogInfo($"[MPLBG] {nameof(this.DeviceChangeEventHandler)}: _isMouseConnected={_isMouseConnected}, _isMousePadAttached={_isMousePadAttached}");
                    this.UpdateDeviceLighting();
                }
            }
        }

        private void OnProfileChanged()
        {
            if (!DeviceModel.Instance.IsAccessoryAttached(AccessoryType.MousePad))
            {
                return;
            }
            this.LogInfo($"[MPLBG] {nameof(this.OnProfileChanged)}: Called");
            // Posted to the application dispatcher, so the reapply runs later on the UI thread
            // rather than inside the profile-change callback.
            Application.Current.Dispatcher.BeginInvoke(new Action(this.UpdateDeviceLighting));
        }

        private void UpdateMouseAttached()
        {
            // A CreateFileIndex above zero is taken to mean the mouse handle opened. In that case
            // the report callbacks are registered; otherwise they are removed and the mouse counts
            // as disconnected.
            MouseLightingHelperV2Ex.UpdateMouseHwid();
            if (MouseLightingHelperV2Ex.CreateFileIndex > 0)
            {
                _isMouseConnected = MouseLightingHelperV2Ex.IsConnected();
                MouseLightingHelperV2Ex.AddReportCallback(ReportType.DPILvChanged, this.DPIChangeAutoReport);
                MouseLightingHelperV2Ex.AddReportCallback(ReportType.WirelessInfoChanged, this.WirelessChangeAutoReport);
            }
            else
            {
                _isMouseConnected = false;
                MouseLightingHelperV2Ex.DismissReportCallback(ReportType.DPILvChanged, this.DPIChangeAutoReport);
                MouseLightingHelperV2Ex.DismissReportCallback(ReportType.WirelessInfoChanged, this.WirelessChangeAutoReport);
            }

            // Losing the mouse ends any sync, since the sync helpers would otherwise keep
            // mirroring a device that is gone.
            if (!_isMouseConnected)
            {
                this.StopSync();
            }
        }

        private async void UpdateMousePadAttached()
        {
            // The flag is written only when OpenDevice completes, after this async void method has
            // already returned to its caller.
            _isMousePadAttached = await DeviceLightingHelper.OpenDevice();
            this.LogInfo($"[MPLBG] {nameof(this.UpdateMouseAttached)}: _isMousePadAttached={_isMousePadAttached}");
        }

        #region Private Method

        /// <summary>
        /// Returns one zone's stored setting of type T. The key is the type's label plus the zone,
        /// e.g. StaticLightingSettings for a zone produces the key "StaticLightingSettings"
        /// followed by the zone name. With no stored bytes, it returns a clone of the factory
        /// constant, so callers may change the result, as UpdateDeviceLighting does with Mode,
        /// without altering the shared defaults. LightingMode falls back to the factory main mode,
        /// and any other T returns default.
        /// </summary>
        T GetMousePadSettingsForSingleZone<T>(LedZone zone)
        {
            string type = "";
            if (typeof(T) == typeof(MainSettings))
            {
                type = "MainSettings";
            }
            else if (typeof(T) == typeof(LightingMode))
            {
                type = "BackupLightingMode";
            }
            else if (typeof(T) == typeof(StaticLightingSettings))
            {
                type = "StaticLightingSettings";
            }
            else if (typeof(T) == typeof(AnimationLightingSettings))
            {
                type = "AnimationLightingSettings";
            }

            string key = $"{type}{zone}";
            var val = (byte[])this._storage.GetValue(key);
            if (val == null)
            {
                if (typeof(T) == typeof(MainSettings))
                {
                    return (T)(object)MousePadConsts.MainFactorySettings.Clone();
                }
                else if (typeof(T) == typeof(LightingMode))
                {
                    return (T)Convert.ChangeType(MousePadConsts.MainFactorySettings.Mode, typeof(T));
                }
                else if (typeof(T) == typeof(StaticLightingSettings))
                {
                    return (T)(object)MousePadConsts.StaticLightingFactorySettings.Clone();
                }
                else if (typeof(T) == typeof(AnimationLightingSettings))
                {
                    return (T)(object)MousePadConsts.AnimationLightingFactorySettings.Clone();
                }

                return default(T);
            }

            // Stored bytes are UTF-8 JSON; a payload that does not match T surfaces as a Json.NET
            // exception here.
            var jsonString = Encoding.UTF8.GetString(val);
            return JsonConvert.DeserializeObject<T>(jsonString);
        }
        private async void UpdateDeviceLighting()
        {
            if (this._isUserLock)
            {
                this.LogInfo($"[MPLBG] {nameof(this.UpdateDeviceLighting)}: _isUserLock is true");
                return;
            }

            if (!_isMousePadAttached)
            {
                this.LogInfo($"[MPLBG] {nameof(this.UpdateDeviceLighting)}: _isMousePadAttached is false");
                return;
            }

            // Lighting is left alone while LightStudioHelper reports a Light Studio item, in the
            // same way as for a locked user or a missing pad.
            if (this._lightStudioHelper.IsLightStudioItem)
            {
                this.LogInfo($"[MPLBG] {nameof(this.UpdateDeviceLighting)}: IsLightStudioItem is true");
                return;
            }

            var mainSettingsList = new System.Collections.Generic.Dictionary<LedZone, MainSettings>();
            var backupModeList = new System.Collections.Generic.Dictionary<LedZone, LightingMode>();
            var staticSettingsList = new System.Collections.Generic.Dictionary<LedZone, StaticLightingSettings>();
            var animationSettingsList = new System.Collections.Generic.Dictionary<LedZone, AnimationLightingSettings>();

            foreach (LedZone zone in MousePadConsts.ZoneList)
            {
                mainSettingsList.Add(
                    zone,
                    this.GetMousePadSettingsForSingleZone<MainSettings>(zone));
                backupModeList.Add(
                    zone,
                    this.GetMousePadSettingsForSingleZone<LightingMode>(zone));
                staticSettingsList.Add(
                    zone,
                    this.GetMousePadSettingsForSingleZone<StaticLightingSettings>(zone));
                animationSettingsList.Add(
                    zone,
                    this.GetMousePadSettingsForSingleZone<AnimationLightingSettings>(zone));
            }


            // Sync is chosen by the first zone in ZoneList alone. If that zone is Sync and the
            // mouse is connected, the helpers take over and nothing is written from stored
            // settings.
            if (mainSettingsList[MousePadConsts.ZoneList[0]].Mode == LightingMode.Sync)
            {
                if (_isMouseConnected)
                {
                    this.LogInfo($"[MPLBG] {nameof(this.UpdateDeviceLighting)}: Starting sync with mouse");
                    this.StartSync();
                    return;
                }

                this.LogInfo($"[MPLBG] {nameof(this.UpdateDeviceLighting)}: Using backup mode");
                // Without a mouse, each zone's Mode is replaced by its stored backup mode. For
                // example, Sync with a backup of Static is applied as Static below.
                foreach (LedZone zone in MousePadConsts.ZoneList)
                {
                    mainSettingsList[zone].Mode = backupModeList[zone];
                }
            }
            else
            {
                this.LogInfo($"[MPLBG] {nameof(this.UpdateDeviceLighting)}: Using non-sync mode");
            }
            // Any running sync is stopped before the stored settings are written, so helper
            // threads don't overwrite them.
            this.StopSync();

            foreach (LedZone zone in MousePadConsts.ZoneList)
            {
                // Only Static, Animation and Off are written; a zone whose mode is still Sync,
                // possible when only a later zone holds it, is left unchanged.
                switch (mainSettingsList[zone].Mode)
                {
                    case LightingMode.Static:
                        await DeviceLightingHelper.SetLightingEffect(zone, staticSettingsList[zone], mainSettingsList[zone].Brightness);
                        break;
                    case LightingMode.Animation:
                        // CurrentEffectIndex selects the active entry of EffectInfos; it is used
                        // without a range check against the list.
                        int curIndex = animationSettingsList[zone].CurrentEffectIndex;
                        KBLightingAniEffectInfo info = animationSettingsList[zone].EffectInfos[curIndex];
                        await DeviceLightingHelper.SetLightingEffect(zone, info, mainSettingsList[zone].Brightness);
                        break;
                    case LightingMode.Off:
                        await DeviceLightingHelper.SetLightingOff(zone);
                        break;
                }
            }
            // The logo zone's effect is restarted once, after every zone has been written.
            await DeviceLightingHelper.RestartLightingEffect(LedZone.Logo);
        }

        private void StartSync()
        {
            // Stopping first keeps each helper from running two loop threads at once when
            // StartSync is called while already syncing.
            this.StopSync();

            this.UpdateMouseAttached();
            this.UpdateMousePadAttached();

            // The flag is set before the helpers start, so DPI reports and NotifyLightingChange
            // see sync as active right away.
            this._needSync = true;
            foreach (var v in SyncHelperList)
            {
                v.StartSync();
            }
        }

        private void StopSync()
        {
            // Only acts when sync is active, so calling it repeatedly, as Dispose, UserLock and
            // UpdateDeviceLighting do, has no further effect.
            if (this._needSync)
            {
                this._needSync = false;
                foreach (var v in SyncHelperList)
                {
                    v.StopSync();
                }
            }
        }

        private async void DPIChangeAutoReport(object sender, object msg)
        {
            var dpi = (DPILv)msg;
            this.LogInfo($"[MPLBG] {nameof(this.DPIChangeAutoReport)}: dpi={dpi}");
            // DPI reports change the pad only while syncing. For each helper whose cached mouse
            // mode is DPI, the new level's color is written to the matching pad zone as a static
            // color at High brightness.
            if (this._needSync)
            {
                this.LogInfo($"[MPLBG] {nameof(this.DPIChangeAutoReport)}: _needSync!");
                foreach (SyncHelper syncHelper in SyncHelperList)
                {
                    var zone = (MouseZone)syncHelper.MouseZone;
                    if (this._dataHelper.GetCacheData(zone).SelectedMode == Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseMode.DPI)
                    {
                        var argb = PhotonColorTableHelper.DPIColorTable[(int)dpi];
                        StaticLightingSettings settings = new()
                        {
                            ARGB = argb
                        };

                        await DeviceLightingHelper.SetLightingEffect((LedZone)zone, settings, Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.High);
                    }
                }
            }
        }

        private void WirelessChangeAutoReport(object sender, object msg)
        {
            var temp = (WirelessInfo)msg;
            this.LogInfo($"[MPLBG] {nameof(this.WirelessChangeAutoReport)}: PairingStatus={temp.PairingStatus}, IsConnected={temp.IsConnected}");
            var curIsMouseConnected = _isMouseConnected;
            // Counts as connected if the report says paired and connected, or if the direct
            // IsConnected check succeeds.
            _isMouseConnected = (temp.PairingStatus == WirelessPairingStatus.PAIRED && temp.IsConnected) || MouseLightingHelperV2Ex.IsConnected();
            
            // Lighting is reapplied only when the connection state flips, and is posted to the UI
            // thread like the profile path.
            if (_isMouseConnected != curIsMouseConnected)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(this.UpdateDeviceLighting));
            }
        }

        private void SharedConfigsChangedHandler()
        {
        }

        #endregion
    }

    /// <summary>
    /// Mirrors one mouse zone onto the pad zone with the same number, using the mouse's cached
    /// lighting data. For timed animations it also owns a loop thread that restarts the effects on
    /// both devices every interval.
    /// </summary>
    public class SyncHelper
    {
        public int MouseZone { get; private set; }

        public SyncHelper(int mouseZone)
        {
            this.MouseZone = mouseZone;
        }

        /// <summary>
        /// Loop condition for SyncThread; StopSync clears it and SyncThread sets it when it begins.
        /// </summary>
        private bool _isSyncing = false;

        /// <summary>
        /// Used as an interruptible sleep: SyncThread waits on it between restarts, and StopSync
        /// sets it so the wait ends at once instead of after a full interval.
        /// </summary>
        private ManualResetEvent _syncEvent = new ManualResetEvent(false);

        private Thread _syncThread;

        private McCreeLightingDataHelper _dataHelper = McCreeLightingDataHelper.Instance;

        public async void StartSync()
        {
            // Any earlier loop thread is stopped and joined before new settings are written.
            this.StopSync();

            var cacheData = this._dataHelper.GetCacheData((Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone);
            int mode = (int)cacheData.SelectedMode;
            int loopInterval = 0;
            // Modes 0 and 1, logged as Static and Animation, send the converted cached setting to
            // the pad. Only mode 1 computes a loop interval, so only animations get a loop thread.
            if (mode == 0 || mode == 1)
            {
                _ = cacheData.BrightnessLevel;
                LightingSetting settings = this._dataHelper.ConvertToCommandObject(cacheData);
                await DeviceLightingHelper.SetLightingEffect(this.MouseZone, settings);

                if (mode == 0)
                {
                    this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: {(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone}, Static=({settings.R0},{settings.G0},{settings.B0})");
                }
                else if (mode == 1)
                {
                    this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: {(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone}, Animation={settings.Effect}");
                    loopInterval = GetAnimationLightingInterval(settings);
                }
            }
            else if (mode == 3)
            {
                this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: {(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone}: Off");
                await DeviceLightingHelper.SetLightingOff((LedZone)this.MouseZone);
            }
            else if (mode == 2)
            {
                this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: {(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone}: DPI");
                // Waits one second before reading the DPI level; if the level has no entry in the
                // color table, nothing is written to the pad.
                await Task.Delay(1000);
                DPILv dpilv = MouseLightingHelperV2Ex.GetDPILv();
                this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: MouseLightingHelperV2Ex.CreateFileIndex={MouseLightingHelperV2Ex.CreateFileIndex}");
                this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: {(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone}: DPI={dpilv}");
                if (PhotonColorTableHelper.DPIColorTable.ContainsKey((int)dpilv))
                {
                    this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: ContainsKey!");
                    var argb = PhotonColorTableHelper.DPIColorTable[(int)dpilv];
                    StaticLightingSettings settings = new()
                    {
                        ARGB = argb
                    };
                    if (!await DeviceLightingHelper.SetLightingEffect((LedZone)this.MouseZone, settings, Core.UI.Common.Enums.AccessoryLighting.BrightnessLevel.High))
                    {
                        this.LogInfo($"[MPLBG] {nameof(this.StartSync)}: Failed to SetLightingEffect!");
                    }
                }
            }

            // A zero interval, from any non-animation mode or an unknown effect, starts no thread.
            if (loopInterval > 0)
            {
                this._syncThread = new Thread(this.SyncThread);
                this._syncThread.Start(loopInterval);
            }
        }

        public void StopSync()
        {
            this._isSyncing = false;
            // Setting the event wakes a thread blocked in WaitOne; Join then waits for the loop to
            // see the cleared flag and return.
            this._syncEvent.Set();
            if (this._syncThread != null &&
                this._syncThread.IsAlive)
            {
                this._syncThread.Join();
            }
        }

        private async void SyncThread(object loopInterval)
        {
            // The flag is set and the event reset as the thread starts, so the first wait lasts
            // the full interval.
            this._isSyncing = true;
            this._syncEvent.Reset();
            while (this._isSyncing)
            {
                try
                {
                    // Each pass restarts the pad zone and then the mouse zone. Any exception ends
                    // the loop for good; only a new StartSync starts another thread.
                    await DeviceLightingHelper.RestartLightingEffect((LedZone)this.MouseZone);
                    await MouseLightingHelperV2Ex.RestartLightingEffect(this.MouseZone);
                }
                catch(Exception ex)
                {
                    this.LogInfo($"[MPLBG] {nameof(this.SyncThread)}: Exception={ex.Message}");
                    break;
                }
                
                this.LogInfo($"[MPLBG] {nameof(this.SyncThread)}: RestartLightingEffect for {(Core.UI.Common.Enums.AccessoryLighting.Mouse.MouseZone)this.MouseZone}");

                this._syncEvent.WaitOne((int)loopInterval);
            }
        }

        /// <summary>
        /// Returns the per-color duration from LightingFormula for effects 4, 2 and 3, and 0 for
        /// any other effect. The duration is then scaled by a step count. For example, a formula
        /// value of 100 ms becomes 1200 ms when ShowMode is 5, 300 ms when ShowMode is 2 or more,
        /// and 300 ms when ShowMode is below 2 with ColorNumber 2 (2 + 1 steps).
        /// </summary>
        public static int GetAnimationLightingInterval(LightingSetting settings)
        {
            int interval = 0;
            bool isWave = settings.ShowMode == 5;
            switch (settings.Effect)
            {
                case 4:
                    interval = LightingFormula.GetColorCycleColorInterval(isWave, ConvertLedSpeed(settings.LedSpeed));
                    break;
                case 2:
                    interval = LightingFormula.GetBreathingColorInterval(ConvertLedSpeed(settings.LedSpeed));
                    break;
                case 3:
                    interval = LightingFormula.GetBlinkingColorInterval(ConvertLedSpeed(settings.LedSpeed));
                    break;
                default:
                    break;
            }

            if (isWave)
            {
                interval *= 12;
            }
            else
            {
                int cnt = settings.ShowMode >= 2 ? 3 : settings.ColorNumber + 1;
                interval *= cnt;
            }
            return interval;
        }

        private static KeyboardLightingConsts.LedRunSpeed ConvertLedSpeed(byte speed)
        {
            // The byte is cast directly to the enum with no range check, so an out-of-range speed
            // passes through unchanged.
            return (KeyboardLightingConsts.LedRunSpeed)speed;
        }
    }
}
