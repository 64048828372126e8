/*
 * Sets CPU and GPU power limits through whichever route is available (ReadHWData register access,
 * the XTU service, or BIOS WMI commands), applies an eco override to the user's modes, and
 * collects temperatures and power readings into the shared PowerContext for a subclass's
 * MonitorThread to act on. Start probes the PL1 route and marks the algorithm running.
 * StartMonitorThread opens a pipe server, registers sensor feeds with the performance monitor and
 * launches MonitorThread, while StartHearbeatTimer repeats a fan-count WMI query as a liveness
 * check. Sensor values arrive asynchronously through two callbacks into private fields, and
 * GetSystemData copies them into Context; results go out over per-session named pipes and PL1 is
 * persisted under HKCU. Stop aborts both threads, unregisters the feeds and flags a parameter
 * reset.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.BiosOC;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.PowerControl;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Windows.Foundation.Metadata;
using SystemAdvPerformanceHelper = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    /// <summary>
    /// Power Control Algorithm Base Class
    /// </summary>
    public abstract class PowerControlBase
    {
        /// <summary>
        /// One client serves every BIOS WMI call in this class (GPU status, power limits, PL4,
        /// cTDP, power data, thermal status) as well as the fan-count heartbeat query.
        /// </summary>
        protected readonly OmenHsaClient _omenHsaClient = new OmenHsaClient();

        /// <summary>
        /// Every pipe name ends with the current Windows session id, so each logged-in session
        /// talks to its own peer processes; this client carries the SendPipeMessage traffic.
        /// </summary>
        private readonly PipeClientV2 _pipeClient = new PipeClientV2("PerformanceControlBg" + Process.GetCurrentProcess().SessionId);

        // Algorithm result notify IXVEVO.Omen.Overlay.Plugin.PerformanceControl
        private readonly PipeClientV3 _pipeClientOverlay = new PipeClientV3("IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin" + Process.GetCurrentProcess().SessionId);

        // Algorithm result notify OmenInstallMonitor
        private readonly PipeClientV3 _pipeClientOIM = new PipeClientV3("IXVEVO.Omen.OmenInstallMonitor" + Process.GetCurrentProcess().SessionId);

        // Algorithm result notify PowerOption
        private readonly PipeClientV2 _pipeClientPO = new PipeClientV2("PerformanceControlBgToPowerOptionUi" + Process.GetCurrentProcess().SessionId);


        /// <summary>
        /// Initial and maximum count are both 1, so only one holder at a time can pass it.
        /// </summary>
        public SemaphoreSlim ApplySettingsLock { get; } = new SemaphoreSlim(1, 1);

        /// <summary>
        /// This name is passed to every RegisterPerformanceMonitoring call, so the monitor sends
        /// CPU power, IR and ambient readings back to the pipe server hosted here, where
        /// PerformanceMonitorCallback stores them.
        /// </summary>
        private readonly string _pipeServerNamePM = "PerformanceControlPerformanceMonitorBg" + Process.GetCurrentProcess().SessionId;

        /// <summary>
        /// These hold the raw user choices; the CurrentThermalMode and CurrentMode getters mask
        /// them while eco mode is active, but the stored values survive and show again once eco
        /// ends.
        /// </summary>
        private ThermalControl _currentThermalMode = ThermalControl.Default;

        private PerformanceMode _currentMode;

        public decimal _algorithmStatePL2;

        /// <summary>
        /// Holds the last PL4 sent through a BIOS command, so SetPL4 can skip a repeat send; the
        /// ReadHWData route does not update it.
        /// </summary>
        protected int _algorithmStatePL4;

        protected int _algorithmStateLoadLine;

        protected int _algorithmStateConcurrentTdp;

        /// <summary>
        /// ReceiveMsg_PerformanceMonitor is added to and dismissed from SystemVitalsInfoUtility
        /// under this id, so both calls must use the same key.
        /// </summary>
        private const string PERFMONITORID = "PowerControlBase";

        /// <summary>
        /// ReceiveMsg_PerformanceMonitor copies the latest GPU and CPU readings into these fields,
        /// and GetSystemData and its variants read temperatures and GPU usage from them.
        /// </summary>
        protected PerformanceMonitorData_Simple _gpu_Perf_Data;

        protected PerformanceMonitorData_Simple _cpu_Perf_Data;

        protected PowerControlBase()
        {
        }

        /// <summary>
        /// Algorithm monitor thread
        /// </summary>
        /// <param name="data">Thread data</param>
        public virtual void MonitorThread(object data) { }

        /// <summary>
        /// Gets power control context
        /// </summary>
        protected PowerContext Context => PerformanceControlHelper.PowerContext;

        /// <summary>
        /// Gets power control platform settings
        /// </summary>
        protected PlatformSettings PowerContextSettings => PerformanceControlHelper.PlatformSettings;

        /// <summary>
        /// Gets the value whether the platform supports Algorithm
        /// </summary>
        public bool SupportPowerControl => !(this is DummyPowerControl);

        private bool _isNBBiosFanControl;
        public bool IsNBBiosFanControl
        {
            get => _isNBBiosFanControl;
            set
            {
                // The setter acts only on a change, so setting the same value twice registers
                // nothing twice. When true, the BIOS owns the fans, so this class's callback is
                // dropped and the IR temperature feed is unregistered, along with the CPU power
                // feed when IsMsrDriverInit is set. When false, both are added back.
                if (_isNBBiosFanControl != value)
                {
                    if (value)
                    {
                        // Desktop or NB BIOS Fan Control
                        SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
                        PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServerNamePM, PerformanceMonitorRegisterType.IR_TEMP_NB, 1000);
                        if (IsMsrDriverInit)
                        {
                            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServerNamePM, PerformanceMonitorRegisterType.CPU_POWER, 1000);
                        }
                    }
                    else
                    {
                        // Laptop
                        SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);

                        // On unleashed-capable platforms the IR feed runs every 1000 ms; otherwise
                        // it runs every IrCycle seconds, so an IrCycle of 3 gives 3000 ms.
                        PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServerNamePM, PerformanceMonitorRegisterType.IR_TEMP_NB, PerformanceControlHelper.IsUnleashedModeSupport ? 1000 : PowerContextSettings.IrCycle * 1000);
                        if (IsMsrDriverInit)
                        {
                            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServerNamePM, PerformanceMonitorRegisterType.CPU_POWER, 1000);
                        }
                    }
                    _isNBBiosFanControl = value;
                }
            }
        }

        /// <summary>
        /// This is true for Performance or for any mode whose numeric value is odd, so more than
        /// one enum member can count as a performance mode. It reads CurrentMode, so eco mode
        /// changes the answer.
        /// </summary>
        public bool IsPerformanceMode => CurrentMode == PerformanceMode.Performance || ((int)CurrentMode & 1) == 1;

        /// <summary>
        /// Gets the user specified performance mode
        /// </summary>
        public PerformanceMode CurrentMode
        {
            get
            {
                // In eco mode, whether the user chose it or ShouldAutoSwitchToEcoMode triggered
                // it, DummyPowerControl and AdaptivePowerControl report Default and every other
                // subclass reports Balanced; the stored mode is left unchanged.
                if (IsInEcoMode)
                {
                    return this is DummyPowerControl || this is AdaptivePowerControl
                        ? PerformanceMode.Default
                        : PerformanceMode.Balanced;
                }

                return _currentMode;
            }

            set => _currentMode = value;
        }

        /// <summary>
        /// This reads the raw field rather than CurrentMode, which keeps the CurrentMode getter
        /// from calling back into itself.
        /// </summary>
        public bool IsInEcoMode => _currentMode == PerformanceMode.Eco || ShouldAutoSwitchToEcoMode();

        /// <summary>
        /// The index follows the effective mode, so eco mode selects the index for Default or
        /// Balanced.
        /// </summary>
        public int IrSensorIndex => PerformanceControlHelper.GetIrSensorIndex(CurrentMode);

        public bool AutoSwitchToEcoMode { get; set; }

        public bool IsAutoSwitchingToEcoModeOverridden { get; set; }
        
        /// <summary>
        /// Desktops never switch. On a laptop with the feature on, running on battery or on an
        /// adapter known to be low-wattage triggers the switch; an unknown adapter (null) does not.
        /// Passing false ignores the user's override, so the result reflects conditions alone.
        /// </summary>
        public virtual bool ShouldAutoSwitchToEcoMode(bool considerOverridden = true) 
            => !DeviceModel.IsDesktop && AutoSwitchToEcoMode && 
               (SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline || IsLowWattageAdapter == true) && 
               !(considerOverridden && IsAutoSwitchingToEcoModeOverridden);

        public bool ShouldRestoreFromEcoMode()
        {
            // This requires IsLowWattageAdapter to be exactly false. While the adapter is unknown
            // (null) and the machine is on AC, neither this nor ShouldAutoSwitchToEcoMode returns
            // true, so the mode stays where it is.
            return !DeviceModel.IsDesktop && AutoSwitchToEcoMode && 
                   SystemInformation.PowerStatus.PowerLineStatus != PowerLineStatus.Offline && 
                   IsLowWattageAdapter == false && !IsAutoSwitchingToEcoModeOverridden;
        }

        /// <summary>
        /// Gets or sets whether the adapter is low-wattage.  If dont know, "null" is returned.
        /// </summary>
        public bool? IsLowWattageAdapter { get; set; }

        private bool _isBatteryDrain;
        public bool IsBatteryDrain
        {
            get => _isBatteryDrain;

            set
            {
                // The value is logged and stored only on a change, so repeated sets with the same
                // value write a single log line.
                if (_isBatteryDrain != value)
                {
                    this.LogInfo($"IsBatteryDrain={value}");
                    _isBatteryDrain = value;
                }
            }
        }

        /// <summary>
        /// Gets the flag to reset parameters
        /// </summary>
        public bool NeedResetParam { get; set; }

        /// <summary>
        /// Gets the flag to reset PL1
        /// </summary>
        public bool NeedResetPL1 { get; set; }

        /// <summary>
        /// Gets the user specified thermal mode
        /// </summary>
        public ThermalControl CurrentThermalMode
        {
            // In eco mode the thermal mode reads as Default and the max fan mode as Off, whatever
            // the user stored; the stored values come back when eco ends.
            get => IsInEcoMode ? ThermalControl.Default : _currentThermalMode;

            set => _currentThermalMode = value;
        }

        private MaxFanMode _currentMaxFan;
        public MaxFanMode CurrentMaxFan
        {
            get => IsInEcoMode ? MaxFanMode.Off : _currentMaxFan;
            
            set => _currentMaxFan = value;
        }

        /// <summary>
        /// Gets the current performance control settings
        /// </summary>
        public PerformanceControlSettingsV1 CurrentSettings { get; set; }

        /// <summary>
        /// The platform must support TPP. With unleashed mode support, only the exact Performance
        /// mode qualifies; without it, any mode that IsPerformanceMode accepts does.
        /// </summary>
        private bool IsTppSupportInCurrentMode => PerformanceControlHelper.IsTppSupport &&
                                                  ((PerformanceControlHelper.IsUnleashedModeSupport && CurrentMode == PerformanceMode.Performance) ||
                                                   (!PerformanceControlHelper.IsUnleashedModeSupport && IsPerformanceMode));

        /// <summary>
        /// When TPP applies in this mode and PerformanceModeMinimumBatteryValue is 20, the
        /// threshold is (100 - 20) / 100f = 0.8; otherwise it is the fixed 0.9. The float divisor
        /// keeps the fraction.
        /// </summary>
        public float BatteryDrainThreshold => IsTppSupportInCurrentMode
            ? (100 - CurrentSettings.PerformanceModeMinimumBatteryValue ) / 100f
            : 0.9f;

        /// <summary>
        /// Gets the value if XTU interface is initialized completely
        /// </summary>
        public bool IsIntelXtuInit { get; private set; }

        /// <summary>
        /// Start sets this when the driver is installed, and SetPL1 clears it when a write through
        /// ReadHWData fails to verify. While it is true, GetPL1, GetSystemData and SetPL4 take the
        /// register path.
        /// </summary>
        bool _isMsrDriverInit;
        /// <summary>
        /// Gets the value if MSR driver is initialized completely
        /// </summary>
        public bool IsMsrDriverInit
        {
            get { return _isMsrDriverInit; }
            private set { _isMsrDriverInit = value; }
        }

        /// <summary>
        /// Gets the flag if the algorithm is running
        /// </summary>
        public bool IsRunning { get; private set; }

        private bool? _isGraphicsCardMaxQ;
        /// <summary>
        /// Gets the flag if the graphics card level is max-q
        /// </summary>
        public bool IsGraphicsCardMaxQ
        {
            get
            {
                // The result is computed once from the lowercased NvGpuModel string and cached.
                // Any model containing max-q in any letter case matches MaxQStr.
                if (!_isGraphicsCardMaxQ.HasValue)
                {
                    var gpuModel = HardwareInfo.NvGpuModel.ToLower();
                    _isGraphicsCardMaxQ = gpuModel.Contains(MaxQStr); // Way to detect if the graphics card level is max-q
                    this.LogInfo($"gpuModel = {gpuModel}");
                }

                return _isGraphicsCardMaxQ.Value;
            }
        }

        /// <summary>
        /// Gets the default output of PL1 from BIOS
        /// </summary>
        public decimal? PL1DefaultValue { get; private set; }

        /// <summary>
        /// Gets the default output of PL2 from BIOS
        /// </summary>
        public decimal? PL2DefaultValue { get; private set; }

        /// <summary>
        /// Gets and sets the counter to set PL2 default value
        /// </summary>
        public int IrSensorCounter { get; set; }

        /// <summary>
        /// Gets or sets the counter of idle mode
        /// </summary>
        public int IdleModeCounter { get; set; }

        /// <summary>
        /// Gets or sets the counter of fan curve enable flag
        /// </summary>
        public bool IsCustomFanCurveEnable { get; set; }

        /// <summary>
        /// Gets or sets the counter of fan curve algo flag
        /// </summary>
        public bool IsCustomFanCurveAlgo { get; set; }

        public bool IsXtuCompatibleWithOmenCap { get; set; }

        /// <summary>
        /// Initialize Intel XTU Interface
        /// </summary>
        public void IntelXtuInit()
        {
            // Returns at once when the service is already up. It also does nothing when
            // IsVBSEnable is set and HasOsBiosMicrocode is false.
            if (IsIntelXtuInit)
            {
                return;
            }

            if (UtilitySingleton.Instance.IsVBSEnable && !IntelOCUtility.Instance.HasOsBiosMicrocode())
            {
                return;
            }

            // Initialisation needs the service checked by IsCapServiceRunning to be running and an
            // accepted XTU version. If initialisation throws, IsIntelXtuInit stays false and the
            // error is logged and sent as an RpcCallEvent, so SetPL1 falls through to the BIOS
            // route.
            if (UtilitySingleton.Instance.IsCapServiceRunning("HPOmenCap") &&
                    PerformanceControlHelper.CheckXtuVersion())
            {
                try
                {
                    IsIntelXtuInit = OmenHsaClient.InitializeIntelSDKService();
                }
                catch (Exception e)
                {
                    this.LogError(e.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", e.Message);
                }
            }
        }

        /// <summary>
        /// Tune XTU
        /// </summary>
        /// <param name="id">Tuning ID</param>
        /// <param name="value">Setting value</param>
        public void IntelXtuTune(XTUTuningID id, decimal value)
        {
            // The async tune runs on the thread pool and the caller blocks until it finishes. A
            // failure is caught inside the task, so Wait does not throw. The failure clears
            // IsIntelXtuInit, which moves later SetPL1, GetPL1 and GetSystemData calls off the XTU
            // route.
            var proposal = new XTUClientTuningProposal
            {
                Id = (uint)id,
                Value = value,
            };

            Task.Run(async () =>
            {
                try
                {
                    await XTUTuning.XTUTune(proposal);
                    DebugLog($"IntelXtuTune(), id = {id}, value = {value}");
                }
                catch (Exception ex)
                {
                    IsIntelXtuInit = false;
                    this.LogError("IntelXtuTune(), Error = " + ex.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "IntelXtuTune(), Error = " + ex.Message);
                }
            }).Wait();
        }

        /// <summary>
        /// Get the value set by XTU currently
        /// </summary>
        /// <param name="id">TuningID</param>
        /// <returns>Value set by XTU</returns>
        public decimal GetActiveValue(XTUTuningID id)
        {
            // The caller blocks on task.Result. On failure, a placeholder control whose Id is the
            // exception's HResult stands in, and the method returns that placeholder's
            // ActiveValue; IsIntelXtuInit is cleared, as in IntelXtuTune.
            var task = Task.Run(async () =>
            {
                XTUClientTuningControl tuningControl;
                try
                {
                    tuningControl = await XTUTuning.XTUGetControl((uint)id);
                }
                catch (Exception ex)
                {
                    IsIntelXtuInit = false;
                    this.LogError("GetActiveValue(): " + ex.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetActiveValue(): " + ex.Message);
                    tuningControl = new XTUClientTuningControl
                    {
                        Id = (uint)ex.HResult
                    };
                }

                return tuningControl;
            });
            var control = task.Result;

            return control.ActiveValue;
        }

        /// <summary>
        /// Get the monitor value of XTU
        /// </summary>
        /// <param name="id">MonitorID</param>
        /// <returns>MonitorValue</returns>
        public decimal GetMonitorValue(XTUMonitorID id)
        {
            // value starts at 0 and is assigned only on success, so a failed query returns 0 and
            // also clears IsIntelXtuInit.
            decimal value = 0;
            var task = Task.Run(async () =>
            {
                try
                {
                    value = await XTUMonitor.XTUGetValue((uint)id);
                }
                catch (Exception ex)
                {
                    IsIntelXtuInit = false;
                    this.LogError("GetMonitorValue(): " + ex.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetMonitorValue(): " + ex.Message);
                }
                return value;
            });
            value = task.Result;
            return value;
        }

        /// <summary>
        /// Get number of fans
        /// </summary>
        public bool GetNumOfFan()
        {
            Pl1ClipEventSource.Debug("Heartbeat...");
            // Returns false only when the fan query fails with a WMI exception while the
            // HPSysInfoCap service is still running; that case also raises the restart toast
            // through SendSysInfoCapDead. Any other failure still counts as a healthy heartbeat.
            if (!_omenHsaClient.GetNumOfFan() && _omenHsaClient.LastFusionError == FusionError.WMIException &&
                UtilitySingleton.Instance.IsCapServiceRunning("HPSysInfoCap"))
            {
                Pl1ClipEventSource.Log.Error("Heartbeat Error - WMI failure");
                SendSysInfoCapDead();
                return false;
            }
              
            return true;
        }

        /// <summary>
        /// Get GPU Status
        /// </summary>
        public byte[] GetGpuStatus()
        {
            // Both buffers are four bytes. data keeps its zeros unless the BIOS returns a
            // non-empty result, so a failed or empty call yields four zero bytes. The caller
            // blocks on Wait until the query ends.
            byte[] inputData = new byte[4];
            byte[] data = new byte[4];
            Task.Run(async () =>
            {
                try
                {
                    var result = await _omenHsaClient.BiosWmiCmd_Get(PerformanceTuningCommandType, GpuPowerRequestCommand, inputData, inputData.Length, 4);

                    if (result != null && result.Length > 0)
                    {
                        data = result;
                    }
                }
                catch(Exception ex)
                {
                    this.LogError($"GetIRSensorValue(), error: {ex.Message}");
                }
            }).Wait();

            return data;
        }

        /// <summary>
        /// Set TGP status to BIOS by WMI command.
        /// </summary>
        /// <param name="enable">Enable status</param>
        public async void SetTGPAsync(bool enable)
        {
            // Being async void, this cannot be awaited: the caller continues before the BIOS
            // command completes, and failures are only logged.
            var inputData = new[] { System.Convert.ToByte(enable) };
            DebugLog($"SetTGPAsync(), enable = {enable}");

            try
            {
                await _omenHsaClient.BiosWmiCmd_Set(
                    PerformanceTuningCommandType,
                    (int)WmiCommandSystemSetting.SYSTEM_SETTING_GPU_STATUS,
                    inputData);
            }
            catch (Exception ex)
            {
                this.LogError($"SetTGPAsync(), error: {ex.Message}");
            }
        }

        /// <summary>
        /// Set TGP+PPAB status to BIOS by WMI command.
        /// </summary>
        /// <param name="tgpEnable">TGP Enable status</param>
        /// <param name="ppabEnable">PPAB Enable status</param>
        /// <param name="state">Graphics power state</param>
        public async void SetTgpPpabAsync(bool tgpEnable, bool ppabEnable, GpuDState state)
        {
            // The bytes go out in this order: TGP flag, PPAB flag, D-state, then the
            // Dynamic_Boost_level value. Once the GPU status write completes, SetConcurrentTdp
            // reapplies the TPP offset.
            var inputData = new[] { System.Convert.ToByte(tgpEnable), System.Convert.ToByte(ppabEnable), System.Convert.ToByte(state), (byte)GpuDState.Dynamic_Boost_level };
            DebugLog($"SetTgpPpabAsync(), tgpEnable = {tgpEnable}, ppabEnable = {ppabEnable}, state = {state}");

            try
            {
                await _omenHsaClient.BiosWmiCmd_Set(
                    PerformanceTuningCommandType,
                    (int)WmiCommandSystemSetting.SYSTEM_SETTING_GPU_STATUS,
                    inputData);
                await SetConcurrentTdp();
            }
            catch (Exception ex)
            {
                this.LogError($"SetTgpPpabAsync(), error: {ex.Message}");
            }
        }

        /// <summary>
        /// Set GPU status to BIOS by WMI command.
        /// </summary>
        /// <param name="cTGP">Boost status</param>
        /// <param name="ppab">PPAB Status</param>
        /// <param name="dState">Graphics power state</param>
        /// <param name="gps">GPS status</param>
        /// <returns>Execution result</returns>
        public bool SetGpuStatus(int cTGP, int ppab, int dState, int gps)
        {
            // Convert.ToByte throws OverflowException for any argument outside 0..255 before
            // anything is sent. Convert.ToBoolean treats any non-zero int as true.
            var inputData = new[] { System.Convert.ToByte(cTGP), System.Convert.ToByte(ppab), System.Convert.ToByte(dState), System.Convert.ToByte(gps) };
            // A send happens only when some value differs from what Context holds, and Context is
            // updated first. Calling (1, 1, 2, 0) after Context recorded (1, 0, 2, 0) sends and
            // returns true; repeating the same call returns false without sending.
            if (Context.TgpEnable != System.Convert.ToBoolean(cTGP) || 
                Context.PpabEnable != System.Convert.ToBoolean(ppab) ||
                Context.DState != (GpuDState)dState ||
                Context.Gps != gps)
            {
                DebugLog($"SetGpuStatus(), cTGP = {cTGP}, ppab = {ppab}, dState = {dState}, gps = {gps}");
                Context.TgpEnable = System.Convert.ToBoolean(cTGP);
                Context.PpabEnable = System.Convert.ToBoolean(ppab);
                Context.DState = (GpuDState)dState;
                Context.Gps = gps;

                // The write is fire-and-forget. A true result means the change was queued, not
                // that the BIOS accepted it, and an exception inside the task goes unobserved
                // here.
                Task.Run(async () =>
                {
                    await _omenHsaClient.BiosWmiCmd_Set(
                        PerformanceTuningCommandType,
                        (int)WmiCommandSystemSetting.SYSTEM_SETTING_GPU_STATUS,
                        inputData);
                    await SetConcurrentTdp();
                });
                return true;
            }

            return false;
        }
        /// <summary>
        /// Set power limit by BIOS command.
        /// </summary>
        /// <param name="pl1">PL1 value to set</param>
        /// <param name="pl2">PL2 value to set</param>
        public void SetPowerLimit(decimal pl1, decimal pl2 = 0)
        {
            // On Intel, PL2 is always sent as 255 whatever the argument. On other platforms a zero
            // PL2 falls back to PL1, so SetPowerLimit(54) sends 54 for both.
            if (PerformanceControlHelper.IsIntelPlatform)
            {
                pl2 = 255;
            }
            else
            {
                if (pl2 == 0)
                {
                    pl2 = pl1;
                }
            }
            // SetPL4 and SetConcurrentTdp use the same command with this slot layout: PL2, PL1,
            // PL4, cTDP. Each caller fills only its own slots and puts 0xff in the rest.
            // Convert.ToByte rounds the decimal and throws OverflowException above 255, on the
            // caller's thread.
            var inputData = new[] { System.Convert.ToByte(pl2), System.Convert.ToByte(pl1), (byte)0xff, (byte)0xff };
            DebugLog($"SetPowerLimit(), pl1 = {pl1}, pl2 = {pl2}");

            // The command is not awaited, so the caller returns before it runs and its result is
            // discarded.
            Task.Run(async () =>
            {
                return await _omenHsaClient.BiosWmiCmd_Set(
                    PerformanceTuningCommandType,
                    (int)WmiCommandSystemSetting.SYSTEM_SETTING_CPU_POWER_SETTING,
                    inputData);
            });
        }

        /// <summary>
        /// Set PL4 by various methods
        /// </summary>
        /// <param name="value">PL4 value to set</param>
        public void SetPL4(decimal value)
        {
            // The register route is tried first. Otherwise a BIOS command is used: two bytes wide
            // where IsTwoBytePL4Support is set, one byte elsewhere.
            if (IsMsrDriverInit)
            {
                SetPowerLimit4ByMsr(value);
            }
            else
            {
                if (PerformanceControlHelper.IsTwoBytePL4Support) // 2 Byte PL4 Support
                {
                    var inputData = new byte[128];
                    DebugLog($"SetPL4(), value = {value}, _algorithmStatePL4 = {_algorithmStatePL4}");

                    // Zero, negative and repeated values are skipped. The value is split
                    // little-endian into bytes 2 and 3, so 300 W (0x12C) gives 0x2C then 0x01.
                    if (value > 0 && value != _algorithmStatePL4)
                    {
                        _algorithmStatePL4 = (int)value;
                        // The first two bytes are fixed values for the CPU_ADVANCE_SETTINGS
                        // command, and the rest of the 128-byte buffer stays zero.
                        inputData[0] = 0x20;
                        inputData[1] = 0x00;
                        inputData[2] = (byte)((uint)value & 0xFF);
                        inputData[3] = (byte)(((uint)value >> 8) & 0xFF);

                        Task.Run(async () =>
                        {
                            return await _omenHsaClient.BiosWmiCmd_Set(
                                PerformanceTuningCommandType,
                                (int)CpuCommand.CPU_ADVANCE_SETTINGS,
                                inputData);
                        });
                    }
                }
                else // AMD Platform Only Support Max 255W PL4
                {
                    // The single-byte slot caps PL4 at 255, so a request for 300 is sent and
                    // remembered as 255. A later 300 then counts as a repeat and is skipped.
                    if (value > 255)
                    {
                        value = 255;
                    }
                    var inputData = new[] { (byte)0xff, (byte)0xff, System.Convert.ToByte(value), (byte)0xff };
                    DebugLog($"SetPL4(), value = {value}, _algorithmStatePL4 = {_algorithmStatePL4}");

                    if (value > 0 && value != _algorithmStatePL4)
                    {
                        _algorithmStatePL4 = (int)value;
                        Task.Run(async () =>
                        {
                            return await _omenHsaClient.BiosWmiCmd_Set(
                                PerformanceTuningCommandType,
                                (int)WmiCommandSystemSetting.SYSTEM_SETTING_CPU_POWER_SETTING,
                                inputData);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Set Concurrent TDP
        /// </summary>
        public async Task SetConcurrentTdp()
        {
            // Acts only when all of these hold: TPP applies to the current mode,
            // ChangeTppToDynamicBoost is off, the user enabled TPP mode with an offset, and the
            // machine is on AC. Otherwise nothing is sent.
            if (IsTppSupportInCurrentMode && !PerformanceControlHelper.ChangeTppToDynamicBoost)
            {
                if (CurrentSettings.PerformanceModeTppMode)
                {
                    if (CurrentSettings.PerformanceModeTppOffset.HasValue &&
                        SystemInformation.PowerStatus.PowerLineStatus != PowerLineStatus.Offline)
                    {
                        // The value sent is the user offset plus the platform minimum, placed in
                        // the fourth slot. An offset of 5 with a TppMinValue of 10 sends 15; the
                        // byte cast keeps only the low eight bits.
                        var value = (byte)((int)CurrentSettings.PerformanceModeTppOffset + PowerContextSettings.TppMinValue);
                        var inputData = new[] { (byte)0xff, (byte)0xff, (byte)0xff, value };
                        this.LogInfo($"value={value}");

                        await _omenHsaClient.BiosWmiCmd_Set(
                            PerformanceTuningCommandType,
                            (int)WmiCommandSystemSetting.SYSTEM_SETTING_CPU_POWER_SETTING,
                            inputData);
                    }
                }
            }
        }

        /// <summary>
        /// Set power limit by MSR driver.
        /// </summary>
        /// <param name="pl1Value">PL1 value to set</param>
        /// <param name="pl2Value">PL2 value to set</param>
        protected bool SetPowerLimitByMsr(decimal pl1Value, decimal pl2Value = 0)
        {
            // ReadHWData is opened before every use in this class.
            SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Open();

            bool result = true;

            // Watts are scaled to eighths by POWER_UNIT, so 45 W becomes 360. Only 120..32768 is
            // accepted, which is 15 W to 4096 W. Convert.ToUInt64 rounds, so a request that is not
            // a multiple of 0.125 W reads back as a different value and the call returns false.
            ulong tmpValue = Convert.ToUInt64((pl1Value * POWER_UNIT));
            if (tmpValue >= 120 && tmpValue <= 32768)
            {
                // Recommend to set same value for PL1 & PL2
                // PL1 > PL2 is meanless. PL2 is the max power that can sustain 
                if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x8000020000000000 + tmpValue, out uint low, out uint high))
                {
                    decimal pl1Result = Convert.ToInt32(low & 0x7FFF) / POWER_UNIT;
                    if (pl1Result != pl1Value)
                    {
                        this.LogError($"pl1Result={pl1Result}, pl1Value={pl1Value}");
                        result = false;
                    }
                }
                else
                {
                    this.LogError("ReadHWData.Rdmsr() error");
                    result = false;
                }
            }
            else
            {
                this.LogError($"pl1Value={pl1Value} is ignored due to out-of-range");
                result = false;
            }

            // PL2 is tried only when PL1 succeeded and a positive PL2 was given; a PL2 of 0 leaves
            // the result to PL1 alone. The PL2 read-back comes from the high word instead of the
            // low one.
            if (result)
            {
                if (pl2Value > 0)
                {
                    ulong tmpValue2 = Convert.ToUInt64((pl2Value * POWER_UNIT));
                    if (tmpValue2 >= 120 && tmpValue2 <= 32768)
                    {
                        if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x8000030000000000 + tmpValue2, out uint low, out uint high))
                        {
                            decimal pl2Result = Convert.ToInt32(high & 0x7FFF) / POWER_UNIT;
                            if (pl2Result != pl2Value)
                            {
                                this.LogError($"pl2Result={pl2Result}, pl2Value={pl2Value}");
                                result = false;
                            }
                        }
                        else
                        {
                            this.LogError("ReadHWData.Rdmsr() error");
                            result = false;
                        }
                    }
                    else
                    {
                        this.LogError($"pl2Value={pl2Value} is ignored due to out-of-range");
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get power limit by MSR driver.
        /// </summary>
        /// <param name="pl1">PL1 value by MSR</param>
        /// <param name="pl2">PL2 value by MSR</param>
        protected void GetPowerLimitByMsr(out decimal pl1, out decimal pl2)
        {
            SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Open();

            // One register read gives both limits: bits 0..14 of the low word hold PL1 and the
            // same bits of the high word hold PL2, in eighths of a watt, so 360 means 45 W. A
            // failed read reports 0 for both.
            if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x610, out var low, out var high))
            {
                pl1 = Convert.ToInt32(low & 0x7FFF) / POWER_UNIT;
                pl2 = Convert.ToInt32(high & 0x7FFF) / POWER_UNIT;
                DebugLog($"GetPowerLimitByMsr(), pl1={pl1}, pl2={pl2}");
            }
            else
            {
                this.LogError("ReadHWData.Rdmsr failed");
                pl1 = 
                pl2 = 0;
            }
        }

        /// <summary>
        /// Get Power Limit1 value
        /// </summary>
        /// <returns>Power Limit1 value (W)</returns>
        protected decimal GetPL1()
        {
            // The register route is tried first, then XTU. With neither available the result is 0,
            // including on Intel platforms that set PL1 only through the BIOS.
            if (IsMsrDriverInit)
            {
                GetPowerLimitByMsr(out var pl1,out var pl2);
                return pl1;
            }
            else if (IsIntelXtuInit)
            {
                return GetActiveValue(XTUTuningID.RATE_LIMIT_SHORT);
            }

            return 0;
        }

        /// <summary>
        /// Get power data such as pl4, cTDP etc.
        /// </summary>
        /// <param name="pl4">PL4 in BIOS side</param>
        /// <param name="concurrentTdp">cTDP in BIOS side</param>
        public void GetPowerData(out int pl4, out int concurrentTdp)
        {
            // The request carries an empty input and allows up to 128 bytes back; PL4 is byte 6
            // and cTDP is byte 7 of the reply. A failed or empty call leaves the zeroed buffer, so
            // both come back as 0.
            byte[] inputData = new byte[0];
            byte[] data = new byte[128];
            Task.Run(async () =>
            {
                try
                {
                    var result = await _omenHsaClient.BiosWmiCmd_Get(
                        PerformanceTuningCommandType,
                        CpuPowerDataCommand,
                        inputData,
                        inputData.Length,
                        128);

                    if (result != null && result.Length > 0)
                    {
                        data = result;
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"GetPowerData(), error: {ex.Message}");
                }
            }).Wait();
            pl4 = data[6];
            concurrentTdp = data[7];
            DebugLog($"GetPowerData(), pl4={pl4}, concurrentTdp={concurrentTdp}");
        }

        protected bool SetIccMaxByMsr(decimal iccMaxAmpere)
        {
            SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Open();

            bool result = true;
            // The accepted range comes from the unleashed-mode settings. Amperes are scaled by 4,
            // so 100 A becomes 400, and the low 15 bits of the read-back divided by 4 must give
            // 100 again.
            if ( iccMaxAmpere >= PowerContextSettings.UnleashedModeMinIccMax && 
                 iccMaxAmpere <= PowerContextSettings.UnleashedModeMaxIccMax)
            {
                ulong tmpValue = Convert.ToUInt64(iccMaxAmpere * 4);

                if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x8000080000000000 + tmpValue, out uint low, out uint high))
                {
                    var iccMaxResult = Convert.ToInt32(low & 0x7FFF)/ 4;
                    if (iccMaxResult != iccMaxAmpere)
                    {
                        this.LogError($"iccMaxAmpereResult={iccMaxResult}, iccMaxAmpere={iccMaxAmpere}");
                        result = false;
                    }
                }
                else
                {
                    this.LogError("ReadHWData.Rdmsr() error");
                    result = false;
                }
            }
            else
            {
                this.LogError($"iccMaxAmpere={iccMaxAmpere} is ignored due to out-of-range");
                result = false;
            }

            return result;
        }

        protected decimal GetIccMaxByMsr()
        {
            decimal result = 0;
            SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Open();

            // The current limit is read back the same way, so 400 gives 100 A. A failed read
            // returns 0.
            if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x8000090000000000, out var low, out var high))
            {
                result = Convert.ToInt32(low & 0x7FFF)/ 4;
                DebugLog( $"iccMaxResult={result}");
            }
            else
            {
                this.LogError("ReadHWData.Rdmsr failed");
            }

            return result;
        }

        /// <summary>
        /// Set power limit 4 by MSR driver.
        /// </summary>
        /// <param name="pl4Value">PL4 value to set</param>
        protected bool SetPowerLimit4ByMsr(decimal pl4Value)
        {
            SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Open();

            bool result = true;

            // PL4 uses a 13-bit field: the value in eighths of a watt must lie in 120..0x1FFF,
            // which is 15 W to about 1023.9 W. 200 W goes out as 1600 and must read back, masked
            // with 0x1FFF, as 200.
            ulong tmpValue = Convert.ToUInt64((pl4Value * POWER_UNIT));
            if (tmpValue >= 120 && tmpValue <= 0x1FFF)
            {
                if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x80000A0000000000 + tmpValue, out uint low, out uint high))
                {
                    decimal pl4Result = Convert.ToInt32(low & 0x1FFF) / POWER_UNIT;
                    if (pl4Result != pl4Value)
                    {
                        this.LogError($"pl4Result={pl4Result}, pl4Value={pl4Value}");
                        result = false;
                    }
                }
                else
                {
                    this.LogError("ReadHWData.Rdmsr() error");
                    result = false;
                }
            }
            else
            {
                this.LogError($"pl4Value={pl4Value} is ignored due to out-of-range");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get power limit 4 by MSR driver.
        /// </summary>
        /// <param name="pl4">PL4 value by MSR</param>
        protected void GetPowerLimit4ByMsr(out decimal pl4)
        {
            SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Open();

            // A failed read reports PL4 as 0.
            if (SystemAdvPerformanceHelper.CommonUtilities.ReadHWData.Rdmsr(0x80000AFFFFFFFFFF, out var low, out var high))
            {
                pl4 = Convert.ToInt32(low & 0x1FFF) / POWER_UNIT;
                DebugLog($"GetPowerLimit4ByMsr(), pl4={pl4}");
            }
            else
            {
                this.LogError("ReadHWData.Rdmsr failed");
                pl4 = 0;
            }
        }

        /// <summary>
        /// -1 means no speed has been sent yet, so the next SetManualFanSpeed always goes out.
        /// ResetManualFanSpeed puts -1 back to force a resend.
        /// </summary>
        private int _lastFanSpeed = -1;
        public void ResetManualFanSpeed()
        {
            _lastFanSpeed = -1;
        }

        /// <summary>
        /// Set Manual Fan Speed.
        /// </summary>
        /// <param name="fanSpeed">The fan speed in percentage.</param>
        /// <param name="mode">The performance mode.</param>
        public void SetManualFanSpeed(int fanSpeed, PerformanceMode mode, bool isIdleMode = false)
        {
            // Nothing happens without software fan control support. Repeats are judged on fanSpeed
            // only, so the same speed with a different mode is not resent. The level change runs
            // on the thread pool without waiting, and _lastFanSpeed is recorded before it
            // completes.
            if (PowerControlHelper.IsSwFanControlSupport)
            {
                if (_lastFanSpeed != fanSpeed)
                {
                    FanSpeedEventSource.Debug($"SetManualFanSpeed(), {(isIdleMode ?  "IdleMode " : "")}ManualSliderFan case, fanSpeed = {fanSpeed}, mode = { mode}");

                    Task.Run(async () =>
                    {
                        await PerformanceControlHelper.SetSwFanControlLevel(fanSpeed, mode);
                    }).ConfigureAwait(false);
                    _lastFanSpeed = fanSpeed;
                }
            }
        }

        /// <summary>
        /// Get is thermal throttling status.
        /// </summary>
        /// <returns>Is Thermal Throttling</returns>
        public bool GetIsThermalThrottling()
        {
            // Throttling is reported when the reply's third byte equals 1. A failed call, an empty
            // reply, or a reply shorter than three bytes (which throws inside the try) all give
            // false. The caller blocks until the query ends.
            var inputData = new byte[] { 0, 0x04, 0, 0 };
            bool isThermalThrottling = false;
            Task.Run(async () =>
            {
                try
                {
                    var result = await _omenHsaClient.BiosWmiCmd_Get(
                        PerformanceTuningCommandType,
                        (int)WmiCommandSystemInfo.SYSTEM_INFO_GET_THERMAL_POLICY_VERSION,
                        inputData,
                        inputData.Length,
                        128);

                    if (result != null && result.Length > 0)
                    {
                        isThermalThrottling = result[2] == 1;
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"GetIsThermalThrottling(), error: {ex.Message}");
                }
            }).Wait();
            return isThermalThrottling;
        }

        /// <summary>
        /// Initialize power limit settings.
        /// </summary>
        public virtual void InitSettings()
        {
            this.LogInfo("InitSettings()");

            // A null PowerContextSettings is only logged, and initialisation carries on.
            if (PowerContextSettings == null)
            {
                this.LogInfo("PowerContextSettings is null");
            }

            var platfrom = DeviceModel.Instance.GetDevice().ToString();
            var sku = PerformanceControlHelper.GetPlatformSku();

            // No interval is set, so the System.Timers.Timer default of 100 ms applies and the
            // first cloud settings check runs shortly after start. With AutoReset false it fires
            // once, until OnCheckVersionEvent re-arms it.
            _checkVersionTimer = new Timer();
            _checkVersionTimer.Elapsed += (sender, e) => OnCheckVersionEvent(sender, e, platfrom, sku);
            _checkVersionTimer.AutoReset = false;
            _checkVersionTimer.Start();

            this.LogInfo("InitSettings completed");
        }

        Timer _checkVersionTimer;
        private void OnCheckVersionEvent(object sender, ElapsedEventArgs e, string platform, string sku)
        {
            this.LogInfo($"Begin check version");

            // The download starts without waiting for it. The same one-shot timer is then re-armed
            // at one day, so checks repeat daily for as long as the process runs.
            Task.Run(async () =>
            {
                await PowerConfigHelper.DownloadSettingsFromCloud(platform, sku);
            });

            _checkVersionTimer.Stop();
            // cloud check interval = 1 day
            _checkVersionTimer.Interval = TimeSpan.FromDays(1).TotalMilliseconds;
            _checkVersionTimer.Start();
        }

        /// <summary>
        /// Heartbeat of the smart algorithm
        /// </summary>
        public bool OnTimedEventHearbeat()
        {
            // Fails when StartHearbeatTimer has not created the heartbeat thread. On Intel, unless
            // the custom fan curve algorithm runs, it also fails when none of ReadHWData, XTU or
            // BIOS WMI can set PL1. Otherwise the fan-count query decides.
            if (_heartbeatThread == null)
            {
                Pl1ClipEventSource.Log.Error("Heartbeat Error - Invalid thread");
                return false;
            }

            if (SupportPowerControl && !IsCustomFanCurveAlgo && PerformanceControlHelper.IsIntelPlatform)
            {
                if (!IsMsrDriverInit && !IsIntelXtuInit && !BiosOCHelper.IsWmiSupport)
                {
                    Pl1ClipEventSource.Log.Error("Heartbeat Error - XTU failure");
                    return false;
                }
            }

            return GetNumOfFan();
        }

        protected virtual bool NoWayToSetPL1()
        {
            // Only Intel laptops can end up with no route; desktops and other platforms always get
            // false. Subclasses can override this.
            if (!DeviceModel.IsDesktop && PerformanceControlHelper.IsIntelPlatform && !IsMsrDriverInit && !IsIntelXtuInit && !BiosOCHelper.IsWmiSupport)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Save data to Storage.
        /// </summary>
        /// <param name="key">Key for reading</param>
        /// <param name="value">Saving value</param>
        public void SetDataToStorage(string key, object value)
        {
            // CreateSubKey opens the HKCU key for writing and creates it when missing.
            // RegistryKey.SetValue stores a decimal such as a PL1 value as a string value.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegRootPath);
            if (registryKey != null)
            {
                registryKey.SetValue(key, value);
                registryKey.Close();
                registryKey.Dispose();
            }
        }

        /// <summary>
        /// Read data from Storage.
        /// </summary>
        /// <param name="key">Key for reading</param>
        /// <returns>Restored value</returns>
        public object ReadDataFromStorage(string key)
        {
            // This also uses CreateSubKey, so even a read creates the key if it is absent. A
            // missing value returns null.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegRootPath);
            object value = null;
            if (registryKey != null)
            {
                value = registryKey.GetValue(key);
                registryKey.Close();
                registryKey.Dispose();
            }
            return value;
        }

        /// <summary>
        /// Start Heartbeat.
        /// </summary>
        private Thread _heartbeatThread;
        public void StartHearbeatTimer()
        {
            // The thread is created once, and later calls do nothing until Stop clears the field.
            // The interval is read once when the thread starts (30000 ms if settings are missing),
            // and the loop wakes every 100 ms to check it, so a heartbeat can run up to 100 ms
            // late.
            if (_heartbeatThread == null)
            {
                _heartbeatThread = new Thread(() =>
                {
                    int interval = PowerContextSettings != null ? PowerContextSettings.IntervalHeartbeat : 30000;
                    DateTime lastHeartbeat = DateTime.Now;
                    while (true)
                    {
                        Thread.Sleep(100);
                        if ((DateTime.Now - lastHeartbeat).TotalMilliseconds >= interval)
                        {
                            lastHeartbeat = DateTime.Now;
                            // The result is ignored here, but a WMI failure still raises the toast
                            // inside GetNumOfFan.
                            GetNumOfFan();
                        }
                    }
                });
                // IsBackground is left at its default of false, so this endless loop keeps the
                // process alive until Stop aborts it.
                _heartbeatThread.Priority = ThreadPriority.Highest;
                _heartbeatThread.Start();
                // One immediate heartbeat runs on the caller's thread right after the loop starts.
                GetNumOfFan();
            }
        }

        /// <summary>
        /// The pipe server and the values it feeds: CPU package power, IR temperature and ambient
        /// temperature. PerformanceMonitorCallback writes them; GetSystemData and
        /// GetSystemTemperatureData read them.
        /// </summary>
        private PipeServerV3 _pipeServerPM;
        private Thread _threadMonitor;
        private decimal _cpuPowerPM;
        private int _irTempPM;
        private int _ambientTempPM;
        public void StartMonitorThread()
        {
            // This runs once, until Stop clears the thread. The pipe server starts before any feed
            // is registered, so the first reply already has a listener.
            if (_threadMonitor == null)
            {
                this.LogInfo("StartMonitorThread()");

                _pipeServerPM = new PipeServerV3(_pipeServerNamePM, PerformanceMonitorCallback);
                _pipeServerPM.StartServer();

                // Desktops register the ambient temperature feed. Laptops register the IR feed
                // only when the OS, not the BIOS, controls the fans; later switches are handled by
                // the IsNBBiosFanControl setter.
                if (DeviceModel.IsDesktop)
                {
                    // Desktop
                    SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServerNamePM, PerformanceMonitorRegisterType.AMBIENT_TEMP_DT, PerformanceControlHelper.IsUnleashedModeSupport ? 1000 : PowerContextSettings.IrCycle * 1000);
                }
                else if (!IsNBBiosFanControl)
                {
                    // Laptop + OS Control
                    SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServerNamePM, PerformanceMonitorRegisterType.IR_TEMP_NB, PerformanceControlHelper.IsUnleashedModeSupport ? 1000 : PowerContextSettings.IrCycle * 1000);
                }

                // The background thread runs the subclass's MonitorThread override, and Stop
                // aborts it.
                _threadMonitor = new Thread(MonitorThread)
                {
                    IsBackground = true
                };
                _threadMonitor.Start();
            }
        }
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            // Only GPU_SIMPLE and CPU_SIMPLE messages are handled. Each carries a JSON
            // PerformanceMonitorData_Simple that is copied into the matching field; other types
            // are ignored.
            var revmsg = (PerseusRevMsg)obj;
            if (revmsg.FuncType == (int)PerformanceMonitorRegisterType.GPU_SIMPLE)
            {
                string receiveString = revmsg.SendParameter as string;
                var monitorData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(receiveString);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, monitorData);
            }
            else if (revmsg.FuncType == (int)PerformanceMonitorRegisterType.CPU_SIMPLE)
            {
                string receiveString = revmsg.SendParameter as string;
                var monitorData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(receiveString);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, monitorData);
            }
        }

        public void DebugLog(string message)
        {
        }

        /// <summary>
        /// Set default value of PL1.
        /// </summary>
        public void SetPL1DefaultValue()
        {
            // Specific Fan Control Algorithm doesn't use Default PL1
            if (IsCustomFanCurveAlgo)
            {
                // Returning here leaves both PL1DefaultValue and PL2DefaultValue as they were.
                return;
            }

            // The user's PL1 applies only in Performance mode, on platforms with PL1 support, and
            // when it is positive. Otherwise a platform default is picked below.
            if (PerformanceControlHelper.IsPowerLimit1Support && CurrentMode == PerformanceMode.Performance && CurrentSettings.PowerLimit1 > 0)
            {
                PL1DefaultValue = CurrentSettings.PowerLimit1 ;
            }
            else
            {
                // Intel Platform
                if (PerformanceControlHelper.IsIntelPlatform)
                {
                    // Desktop
                    if (DeviceModel.IsDesktop)
                    {
                        var culture = new CultureInfo("en-US");

                        var CpuPL1Defaults = new Dictionary<string, int>()
                        {
                            { "I5", PowerContextSettings.PL1DefaultValueI5 },
                            { "I7", PowerContextSettings.PL1DefaultValueI7 },
                            { "I9", PowerContextSettings.PL1DefaultValueI9 }
                        };

                        PL1DefaultValue = PowerContextSettings.PL1DefaultValueI7;
                        // The first two characters of the CPU model, uppercased with en-US rules,
                        // pick the default: a model starting i9-13900 gives I9. Anything other
                        // than I5, I7 or I9 keeps the I7 value set just above.
                        var key = HardwareInfo.CpuModel.Substring(0, 2)?.ToUpper(culture);
                        if (key != null && CpuPL1Defaults.ContainsKey(key))
                        {
                            PL1DefaultValue = CpuPL1Defaults[key];
                        }
                    }
                    // NB
                    else
                    {
                        // Intel laptops start from the I5 default, raised to
                        // NbPL1UpperBoundPerformance in performance modes when that setting is
                        // non-zero.
                        PL1DefaultValue = PowerContextSettings.PL1DefaultValueI5;
                        if (IsPerformanceMode && PowerContextSettings.NbPL1UpperBoundPerformance != 0)
                        {
                            PL1DefaultValue = PowerContextSettings.NbPL1UpperBoundPerformance;
                        }
                    }
                }
                else
                {
                    // Other platforms use PL1DefaultValue. In performance modes it is replaced by
                    // the upper bound, or by the overclock bound when BIOS-defined OC is
                    // supported, and a zero bound is not skipped here.
                    PL1DefaultValue = PowerContextSettings.PL1DefaultValue;
                    if (IsPerformanceMode)
                    {
                        PL1DefaultValue = PowerContextSettings.NbPL1UpperBoundPerformance;
                        if (PerformanceControlHelper.IsBiosDefinedOcSupport)
                        {
                            PL1DefaultValue = PowerContextSettings.NbPL1UpperBoundPerformanceWithOC;
                        }
                    }
                }
            }

            if (PerformanceControlHelper.IsPowerLimit2Support)
            {
                // PL2 takes the user's value only in Performance mode with a positive PowerLimit2.
                // Otherwise it is UnleashedModeDefaultPL2, or 0 when the platform has no PL2
                // support.
                var pl2Default = CurrentMode != PerformanceMode.Performance || CurrentSettings.PowerLimit2 <= 0 ?
                    IXVEVO.Omen.Core.Model.Device.Models.PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultPL2 :
                    CurrentSettings.PowerLimit2;
                PL2DefaultValue = pl2Default;
            }
            else
            {
                PL2DefaultValue = 0;
            }
            this.LogInfo($"PL1DefaultValue={PL1DefaultValue}, PL2DefaultValue={PL2DefaultValue}");
        }

        /// <summary>
        /// Set power limit.
        /// </summary>
        /// <param name="pl1">Power Limit1 value to set (W)</param>
        /// <param name="pl2">Power Limit2 value to set (W)</param>
        /// <returns>Success to set or not (true: success, false: fail)</returns>
        public bool SetPL1(decimal pl1, decimal pl2 = 0)
        {
            string control = null;
            // A pl1 of zero or less changes nothing and returns false.
            if (pl1 > 0)
            {
                if (PerformanceControlHelper.IsIntelPlatform)
                {
                    if (IsMsrDriverInit)
                    {
                        // MSR driver control
                        control = "MSR";
                        // When the register write fails to verify, the register route is dropped:
                        // the CPU power feed is unregistered, XTU is tried, and the call repeats
                        // through XTU or BIOS. The retry cannot loop, because IsMsrDriverInit is
                        // already false.
                        if (!SetPowerLimitByMsr(pl1, pl2))
                        {
                            IsMsrDriverInit = false;

                            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServerNamePM, PerformanceMonitorRegisterType.CPU_POWER, 1000);

                            IntelXtuInit();
                            return SetPL1(pl1, pl2);
                        }
                    }
                    else if (IsIntelXtuInit)
                    {
                        // XTU control
                        control = "XTU";
                        // pl2 is ignored on the XTU route and on the Intel BIOS route, where
                        // SetPowerLimit forces PL2 to 255.
                        IntelXtuTune(XTUTuningID.RATE_LIMIT_SHORT, pl1);
                    }
                    else if (BiosOCHelper.IsWmiSupport)
                    {
                        // BIOS control
                        control = "BIOS";
                        SetPowerLimit(pl1, 0);
                    }
                }
                else
                {
                    // BIOS control (AMD platform)
                    control = "BIOS";
                    SetPowerLimit(pl1, pl2);
                }

                // The value is saved even on Intel when no route applied; in that case the method
                // still returns false.
                SaveCurrentPL1(pl1);
            }
            DebugLog($"SetPL1(), type = {control}, pl1 = {pl1}, pl2 = {pl2}");
            return control != null;
        }

        /// <summary>
        /// Get system data at IdleMode
        /// </summary>
        public void GetSystemDataIdleMode()
        {
            try
            {
                Context.CpuTemp = _cpu_Perf_Data.TemperatureRawDouble;
                Context.IrTemp = _irTempPM;

                // CPU and IR temperatures refresh on every idle pass. GPU, PCH and VR refresh only
                // when IdleModeCounter is 0, a counter the caller manages.
                if (IdleModeCounter == 0)
                {
                    // GPU Temp
                    Context.GpuTemp = _gpu_Perf_Data.TemperatureRawDouble;

                    // PCH Temp, BIOS doesn't return value from HWMontior.
                    if (PerformanceControlHelper.IsPchSensorSupport)
                    {
                        Context.PchTemp = SystemPerformanceHelper.GetPCHSensorValue();
                    }
                    if (PerformanceControlHelper.IsVrSensorSupport)
                    {
                        Context.VrTemp = SystemPerformanceHelper.GetVRSensorValue();
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError("GetSystemDataIdleMode(): " + ex.Message);
            }
        }

        /// <summary>
        /// Get system data
        /// </summary>
        public void GetSystemData()
        {
            try
            {
                // Intel Platform
                if (PerformanceControlHelper.IsIntelPlatform)
                {
                    // On the register route, PL1 comes from the register and power from the
                    // monitor feed. On the XTU route both come from XTU. On the BIOS-only route
                    // there is no measured power, so CpuPower mirrors CpuPL1.
                    if (IsMsrDriverInit)
                    {
                        GetPowerLimitByMsr(out var pl1, out var pl2);
                        Context.CpuPL1 = pl1;
                        Context.CpuPower = _cpuPowerPM;
                    }
                    else if (IsIntelXtuInit)
                    {
                        Context.CpuPL1 = GetActiveValue(XTUTuningID.RATE_LIMIT_SHORT);
                        Context.CpuPower = GetMonitorValue(XTUMonitorID.CPU_PACKAGE_POWER);
                    }
                    else if (BiosOCHelper.IsWmiSupport)
                    {
                        // A CpuPL1 of 0 is seeded from PL1DefaultValue. SetPL1DefaultValue must
                        // have run first: casting a null default throws, and the catch below then
                        // skips the rest of this update.
                        if (Context.CpuPL1 == 0)
                        {
                            Context.CpuPL1 = (decimal)PL1DefaultValue;
                        }
                        Context.CpuPower = Context.CpuPL1;
                    }
                }
                else
                {
                    if (Context.CpuPL1 == 0)
                    {
                        Context.CpuPL1 = (decimal)PL1DefaultValue;
                    }
                    Context.CpuPower = Context.CpuPL1;
                }
                UpdateThrottlingStatus();

                // GPU Usage
                Context.GpuUsage = _gpu_Perf_Data.UsageInt;
                
                // CPU Temp
                Context.CpuTemp = _cpu_Perf_Data.TemperatureRawDouble;

                // GPU Temp
                Context.GpuTemp = _gpu_Perf_Data.TemperatureRawDouble;
                
                // IR Temp
                Context.IrTemp = _irTempPM;

                // PCH and VR sensors are read only when IrSensorCounter is 0, which keeps their
                // slower reads off most passes.
                if (IrSensorCounter == 0)
                {
                    // PCH Temp, BIOS doesn't return value from HWMontior.
                    if (PerformanceControlHelper.IsPchSensorSupport)
                    {
                        Context.PchTemp = SystemPerformanceHelper.GetPCHSensorValue();
                    }
                    if (PerformanceControlHelper.IsVrSensorSupport)
                    {
                        Context.VrTemp = SystemPerformanceHelper.GetVRSensorValue();
                    }
                }

                // IR Sensor's D-Cover closing Threshold
                Context.IrSensorThreshold = IsPerformanceMode
                    ? PowerContextSettings.IrSensorThreshold
                    : 48;
            }
            catch (Exception ex)
            {
                this.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Get system temperature data
        /// </summary>
        public void GetSystemTemperatureData()
        {
            try
            {
                Context.CpuTemp = _cpu_Perf_Data.TemperatureRawDouble;
                Context.GpuTemp = _gpu_Perf_Data.TemperatureRawDouble;
                Context.AmbientTemp = _ambientTempPM;
            }
            catch (Exception ex)
            {
                this.LogError("GetSystemTemperatureData(): " + ex.Message);
            }
        }

        /// <summary>
        /// The performance or balanced limit is chosen by IsPerformanceMode. UpdateThrottlingStatus
        /// flags throttling when CpuTemp reaches it, so a temperature of 95 against a limit of 95
        /// counts as throttling.
        /// </summary>
        public int TemperatureThrottling => IsPerformanceMode
            ? PowerContextSettings.temperatureThrottlingPerformance
            : PowerContextSettings.temperatureThrottlingBalance;

        public void UpdateThrottlingStatus()
        {
            Context.IsThrottling = Context.CpuTemp >= TemperatureThrottling;
        }

        private decimal _lastPL1Value = 0;
        public void SaveCurrentPL1(decimal value)
        {
            // A write happens only when the value changes. _lastPL1Value starts at 0, so the first
            // positive PL1 is always saved. In performance modes the value is also saved under
            // PerformancePL1.
            if (_lastPL1Value != value)
            {
                _lastPL1Value = value;
                DebugLog("SaveCurrentPL1(), currentPL1 = " + value);
                DebugLog("SaveCurrentPL1(), SetDataToStorage(), RegKeyPL1=" + RegKeyPL1);
                SetDataToStorage(RegKeyPL1, value);
                if (IsPerformanceMode)
                {
                    DebugLog("SaveCurrentPL1(), SetDataToStorage(), RegKeyPerformancePL1=" + RegKeyPerformancePL1);
                    SetDataToStorage(RegKeyPerformancePL1, value);
                }
            }
        }

        /// <summary>
        /// Start algorithm
        /// </summary>

        public bool Start()
        {
            // Returns false when already running. On Intel, unless the custom fan curve algorithm
            // is in use, ReadHWData is preferred and XTU is tried only when the driver is not
            // installed.
            if (!IsRunning)
            {
                this.LogInfo("Start()");

                if (!IsCustomFanCurveAlgo && PerformanceControlHelper.IsIntelPlatform)
                {
                    if (SystemAdvPerformanceHelper.CommonUtilities.CommonUtility.IsDriverInstalled())
                    {
                        // MSR Driver
                        IsMsrDriverInit = true;
                        if (!IsNBBiosFanControl) // Only Laptop we need to register the performance monitor command
                        {
                            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServerNamePM, PerformanceMonitorRegisterType.CPU_POWER, 1000);
                        }                         
                    }
                    else
                    {
                        // Xtu init process
                        IntelXtuInit();
                    }

                    // If MSR driver and XTU are all released, we can only use BIOS by KCS in limited condition
                    if (NoWayToSetPL1())
                    {
                        // IsRunning stays false, so Start can be called again later.
                        this.LogError("No way to set PL1. Won't start the algorithm...");
                        return false; // No way to set PL1
                    }
                    else
                    {
                        this.LogInfo($"Algorithm goes with {(IsMsrDriverInit? "MSR" : IsIntelXtuInit ? "XTU":"BIOS")} for Intel platform");
                    }
                }

                // Non-Intel platforms and the custom fan curve algorithm start without probing any
                // PL1 route.
                IsRunning = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stop algorithm
        /// </summary>
        public void Stop()
        {
            this.LogInfo("Stop()");

            // Clearing IsRunning lets a later Start run again. The feed unregistered below matches
            // the one StartMonitorThread registered for the device type.
            IsRunning = false;
            if (_threadMonitor != null)
            {
                _threadMonitor.Abort();
                _threadMonitor = null;
                SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring( false, _pipeServerNamePM, 
                    DeviceModel.IsDesktop ? PerformanceMonitorRegisterType.AMBIENT_TEMP_DT : PerformanceMonitorRegisterType.IR_TEMP_NB, 1000);
            }

            if (_pipeServerPM != null)
            {
                _pipeServerPM.Dispose();
                _pipeServerPM = null;
            }

            if (_heartbeatThread != null)
            {
                Pl1ClipEventSource.Log.Info("Heartbeat Stop - User logout");
                // Aborting and nulling both threads lets StartMonitorThread and StartHearbeatTimer
                // create fresh ones; until then, OnTimedEventHearbeat reports failure.
                _heartbeatThread.Abort();
                _heartbeatThread = null;
            }

            // Stop ends by flagging a parameter reset for the next run; PL1 itself is not flagged.
            ResetParameters();
        }

        /// <summary>
        /// Reset algorithm
        /// </summary>
        public void ResetParameters(bool needResetPL1 = false)
        {
            this.LogInfo("ResetParameters()");

            // needResetPL1 can only set NeedResetPL1, so passing false leaves an earlier request
            // standing. NeedResetParam is set on every call.
            if (needResetPL1)
            {
                NeedResetPL1 = true;
            }
            NeedResetParam = true;
        }

        /// <summary>
        /// Update custom fan curve table value in power context
        /// </summary>
        /// <param name="customTable">Latest custom fan curve table</param>
        public void UpdateCustomFanCurveTable(SwFanControlCustom customTable)
        {
            // The table is replaced on the shared PlatformSettings object, so every reader of
            // PerformanceControlHelper.PlatformSettings sees it.
            PowerContextSettings.SwFanControlCustomFanCurve = customTable;
        }

        /// <summary>
        /// Send pipe message with command and data to power control background
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="data">Data</param>
        public void SendPipeMessage(PerformanceControlCmd command, object data = null)
        {
            // Messages go out only while the user's UI is running. The send is queued on the
            // thread pool and not awaited, so delivery failures are not seen here; the command
            // travels as an int inside PerformanceControlMsg.
            if (OmenSessionHelper.IsUserOmenUiRunning)
            {
                Task.Run(() =>
                {
                    var message = new PerseusRevMsg
                    {
                        SendParameter = new PerformanceControlMsg { Command = (int)command, Data = data }
                    };
                    _pipeClient.SendMsgAsync(message);
                });
            }
        }

        /// <summary>
        /// Send Pipe message with command and data to OmenInstallMonitor
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="data">Data</param>
        public void SendPipeMessageOIM(OmenInstallMonitorCmd command, object data = null)
        {
            // Unlike SendPipeMessage, this does not check for a running UI. The command goes in
            // FuncType, with the raw data as the parameter.
            Task.Run(() =>
            {
                var message = new PerseusRevMsg
                {
                    FuncType = (int)command,
                    SendParameter = data
                };
                _pipeClientOIM.SendMsgAsync(message);
            });
        }

        /// <summary>
        /// Send pipe message to OMEN Overlay Plugin
        /// </summary>
        /// <param name="message">message</param>
        public void SendPipeMessageOverlay(PerseusRevMsg message)
        {
            Task.Run(() => _pipeClientOverlay.SendMsgAsync(message));
        }

        /// <summary>
        /// Send pipe message with command and data to PowerOption.UI
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="data">Data</param>
        public void SendPipeMessagePO(PerformanceControlCmd command, object data = null)
        {
            // The message shape matches SendPipeMessage, but it goes to the power options UI pipe
            // whether or not the main UI is running.
            Task.Run(() =>
            {
                var message = new PerseusRevMsg
                {
                    SendParameter = new PerformanceControlMsg { Command = (int)command, Data = data }
                };
                _pipeClientPO.SendMsgAsync(message);
            });
        }

        private DateTime _lastSysInfoCapToastTime;
        private bool _dontShowSysInfoCapToastAgain = false;
        public void SendSysInfoCapDead()
        {
            // The restart toast appears at most once every 5 minutes. _lastSysInfoCapToastTime
            // starts at DateTime.MinValue, so the first call shows it. Don't show again suppresses
            // the toast for the life of this object, because the flag is never stored.
            if (!_dontShowSysInfoCapToastAgain && DateTime.Now.Subtract(_lastSysInfoCapToastTime).TotalMinutes >= 5)
            {
                _lastSysInfoCapToastTime = DateTime.Now;
                SendSysInfoCapToast();
            }
        }

        public void SendIsAutoSwitchingToEcoMode()
        {
            // The UI receives the bool itself; the overlay receives it as the string True or
            // False, with the command in FuncType.
            SendPipeMessage(
                PerformanceControlCmd.IsAutoSwitchingToEcoMode,
                ShouldAutoSwitchToEcoMode());

            var autoSwitchToEcoMode = ShouldAutoSwitchToEcoMode();
            var message = new PerseusRevMsg
            {
                FuncType = (int)(PerformanceControlCmd.IsAutoSwitchingToEcoMode),
                SendParameter = autoSwitchToEcoMode.ToString()
            };
            SendPipeMessageOverlay(message);
        }

        private void PerformanceMonitorCallback(object obj)
        {
            var revmsg = (PerseusRevMsg)obj;
            var receiveString = revmsg.SendParameter as string;

            // Each payload is parsed on the thread pool, so the callback returns before parsing
            // finishes. The parsed value overwrites the field that GetSystemData reads, and a
            // later message simply replaces it.
            switch (revmsg.FuncType)
            {
                case (int)PerformanceMonitorRegisterType.CPU_POWER:
                    Task.Run(() =>
                    {
                        var perData = JsonConvert.DeserializeObject<PerformanceMonitorData_Detail>(receiveString);
                        var data = perData.Data;
                        if (data != null && data.Count > 0)
                        {
                            // Only CPU_POWER_PACKAGE from the first entry is used, cast to int
                            // before it is stored in the decimal field.
                            if (data[0].ContainsKey("CPU_POWER_PACKAGE"))
                            {
                                _cpuPowerPM = (int)data[0]["CPU_POWER_PACKAGE"];
                            }
                        }
                    });
                    break;

                case (int)PerformanceMonitorRegisterType.IR_TEMP_NB:
                    Task.Run(() =>
                    {
                        var perData = JsonConvert.DeserializeObject<PerformanceMonitorData_Temp>(receiveString);
                        _irTempPM = perData.TemperatureInt;
                    });
                    break;

                case (int)PerformanceMonitorRegisterType.AMBIENT_TEMP_DT:
                    Task.Run(() =>
                    {
                        var perData = JsonConvert.DeserializeObject<PerformanceMonitorData_Temp>(receiveString);
                        _ambientTempPM = perData.TemperatureInt;
                    });
                    break;
            }
        }

        private void SendSysInfoCapToast()
        {
            this.LogInfo("Called");
            // The logo is loaded from an images folder beside the running assembly.
            // SysInfoCapToastActivatedCallBack compares against the two button arguments.
            string image = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
            var buttons = new ToastButton[] {
                new ToastButton(IXVEVO.Omen.Core.Common.Properties.Resources.Text_RestartApp,
                    TOAST_ARG_RESTART_APP),
                new ToastButton(IXVEVO.Omen.Core.Common.Properties.Resources.Text_DontShowAgainUpperCase,
                    TOAST_ARG_DONT_SHOW_AGAIN)
            };

            try
            {
                Utility.SendToast(IXVEVO.Omen.Core.Common.Properties.Resources.Text_AppRestartRequired,
                    IXVEVO.Omen.Core.Common.Properties.Resources.Text_AppRestartRequiredDescription,
                    null,
                    image,
                    ToastTag.UI,
                    true,
                    buttons,
                    ToastScenario.Default,
                    SysInfoCapToastActivatedCallBack,
                    SysInfoCapToastDismissedCallBack);
            }
            catch (Exception ex)
            {
                this.LogError(ex.ToString());
            }
        }

        private void SysInfoCapToastActivatedCallBack(Windows.UI.Notifications.ToastNotification sender, object args)
        {
            var arguments = args as Windows.UI.Notifications.ToastActivatedEventArgs;
            var action = arguments.Arguments;
            this.LogInfo($"action={action}");

            Task.Run(() =>
            {
                // Any activation argument other than the Don't show again one asks
                // OmenInstallMonitor to restart the app.
                if (action.Equals(TOAST_ARG_DONT_SHOW_AGAIN))
                {
                    _dontShowSysInfoCapToastAgain = true;
                }
                else
                {
                    SendPipeMessageOIM(OmenInstallMonitorCmd.RestartOmenGamingHub, null);
                }
            });
        }

        private void SysInfoCapToastDismissedCallBack(Windows.UI.Notifications.ToastNotification sender, Windows.UI.Notifications.ToastDismissedEventArgs args)
        {
        }

        /// <summary>
        /// The registry value name is the text of the enum member's name.
        /// </summary>
        public static readonly string RegKeyPL1 = XTUTuningID.RATE_LIMIT_SHORT.ToString();

        public static readonly string RegKeyPerformancePL1 = "PerformancePL1";

        /// <summary>
        /// The path is relative to HKEY_CURRENT_USER, so stored values are per user.
        /// </summary>
        private const string RegRootPath = "Software\\IXVEVO\\OMEN Ally\\PowerControl";

        private const string TOAST_ARG_RESTART_APP = "RestartApp";

        private const string TOAST_ARG_DONT_SHOW_AGAIN = "DontShowAgain";

        /// <summary>
        /// The string is lowercase because IsGraphicsCardMaxQ lowercases the model before matching.
        /// </summary>
        public const string MaxQStr = "max-q";

        private const int SYSINFOCAP_TOAST_INTERVAL = 5; // interval of sysinfo cap toast is 5 minutes.

        public const int IntelXTUInitSucess = 1;

        public const int IdleModePeriod = 6;

        /// <summary>
        /// BIOS WMI command type of performance tuning
        /// </summary>
        private const int PerformanceTuningCommandType = 0x20008;

        /// <summary>
        /// BIOS WMI command to read the GPU power status
        /// </summary>
        private const int GpuPowerRequestCommand = 33;

        /// <summary>
        /// BIOS WMI command to read the CPU power data
        /// </summary>
        private const int CpuPowerDataCommand = 42;

        /// <summary>
        /// value of power unit
        /// </summary>
        private const decimal POWER_UNIT = 8;
    }
}
