/*
 * Reads CPU and GPU telemetry and writes power limits and GPU settings, either through the Intel
 * XTU SDK or through BIOS WMI commands sent by an OmenHsaClient, and keeps PL1 values in the
 * current user's registry. Start checks platform, VBS and WMI support, launches XTU init without
 * waiting for it, then starts a background thread running the subclass's MonitorThread and a
 * repeating heartbeat timer. Stop aborts that thread, drops the timer and sets IsModeChange and
 * IsSetMode to true. Most getters wrap an async call in Task.Run and block on Result or Wait,
 * falling back to a default value when the call throws. IsIntelXtuInit is the shared switch: init
 * sets it, any failing XTU call clears it, and SetPL1 and GetSystemData read it to choose between
 * the XTU path and the WMI path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK;
using IXVEVO.Omen.Core.Common.BiosOC;
using Microsoft.Win32;
using static IXVEVO.Omen.Core.Common.OmenHsaConsts;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    public abstract class PowerControlBase
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER used by SetDataToStorage and ReadDataFromStorage;
        /// PowerControlFactory reads the same path.
        /// </summary>
        private const string RegRootPath = @"Software\IXVEVO\OMEN Ally\PowerControl";
        /// <summary>
        /// The value name comes from the enum member's name, so renaming XTUTuningID.PL1 changes
        /// which registry value is written.
        /// </summary>
        public static readonly string RegKeyPL1 = XTUTuningID.PL1.ToString();
        public static readonly string RegKeyPerformancePL1 = "PerformancePL1";
        public const string MaxQStr = "max-q";
        /// <summary>
        /// The only InitOverclocking result that counts as success.
        /// </summary>
        public const int IntelXTUInitSucess = 1;
        public const int IdleModePeriod = 6;
        OmenHsaClient _omenHsaClient = new OmenHsaClient();
        /// <summary>
        /// The pipe name ends with the current process's session id, so each Windows session gets a
        /// different pipe name.
        /// </summary>
        protected PipeClientV2 _pipeClient = new PipeClientV2($"IXVEVO.Omen.Background.PerformanceControlBg{Process.GetCurrentProcess().SessionId}", null);
        private System.Timers.Timer _timerHeartbeat;
        /// <summary>
        /// Last PL4 sent by SetPL4, stored as an int and starting at 0; SetPL4 does not resend a
        /// value equal to it.
        /// </summary>
        private int PL4ValueOld
        {
            get; set;
        }
        private System.Threading.Thread _threadMonitor;
        public bool IsPerformanceMode
        {
            get
            {
                // On a desktop, Extreme alone counts as performance; every other case falls
                // through to the bit test below.
                if (PowerContext.IsDesktop && CurrentMode == PerformanceMode.Extreme)
                {
                    return CurrentMode == PerformanceMode.Extreme;
                }

                // The masked value is compared with exactly 1, not with nonzero, so the result is
                // true only when the bits CurrentMode shares with Performance add up to 1.
                return (((byte)CurrentMode & (byte)PerformanceMode.Performance) == 1);
            }
        }

        public PerformanceMode CurrentMode
        { get; set; }


        /// <summary>
        /// ResetParameters sets this and IsSetMode to true, and Stop calls it.
        /// </summary>
        public bool IsModeChange
        {
            get; set;
        }

        public bool IsSetMode
        {
            get; set;
        }
        public bool IsIntelXtuInit
        {
            private set; get;
        }
        // True while an IntelXtuInit call is waiting for the SDK's answer.
        private volatile bool _isIntelXtuIniting;
        public bool IsRunning
        {
            private set; get;
        }

        public bool IsResume
        { get; set; }

        public ThermalControl CurrentThermalMode { get; set; } = ThermalControl.Auto;


        /// <summary>
        /// Caches the Max-Q check; it stays null until IsGraphicsCardMaxQ is first read.
        /// </summary>
        private bool? _isGraphicsCardMaxQ;
        public bool IsGraphicsCardMaxQ
        {
            get
            {
                // The check runs only once: the NVIDIA GPU model is lowercased and searched for
                // MaxQStr, and every later read returns the cached result.
                if (this._isGraphicsCardMaxQ.HasValue == false)
                {
                    var gpuModel = HardwareInfo.NvGpuModel.ToLower();
                    this._isGraphicsCardMaxQ = gpuModel.Contains(MaxQStr);
                    this.LogInfo("gpuModel = " + gpuModel);
                }

                return this._isGraphicsCardMaxQ.Value;
            }
        }

        public decimal? PL1DefaultValue
        {
            private set; get;
        }

        public int IrSensorCounter
        {
            set; get;
        }

        public int IdleModeCounter
        {
            set; get;
        }
        /// <summary>
        /// Last speed passed to SetSwFanControlLevel; -1 means none has been sent, so the next
        /// SetManualFanSpeed call always sends.
        /// </summary>
        private int _lastFanSpeed = -1;

        public bool IsCustomFanCurveEnable
        {
            set; get;
        }

        public bool IsCustomFanCurveAlgo
        {
            set; get;
        }
	    /// <summary>
	    /// Runs on the background thread created in StartMonitorThread; Thread.Start is called with
	    /// no argument, so data arrives as null.
	    /// </summary>
	    public abstract void MonitorThread(object data);
        /// <summary>
        /// Fire-and-forget: callers cannot await it, so IsIntelXtuInit stays false until the SDK
        /// answers. It is true only when the SDK returns exactly IntelXTUInitSucess; any other
        /// value or an exception leaves it false. _isIntelXtuIniting is set until the answer.
        /// </summary>
        public async void IntelXtuInit()
        {
            int val = -1;
            // Once init has succeeded, later calls do nothing; after a failure, the next call
            // tries again.
            if (IsIntelXtuInit == false)
            {
                _isIntelXtuIniting = true;
                try
                {

                    val = await HardwareProb.InitOverclocking();
                    IsIntelXtuInit = (IntelXTUInitSucess == val);
                }catch(Exception ex)
                {
                    this.LogError("Overclocking IntelXtuInit Error = " + ex.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Overclocking IntelXtuInit Error = " + ex.Message);
                }
                finally
                {
                    _isIntelXtuIniting = false;
                }
            }

        }

        /// <summary>
        /// Runs XTUTune on the thread pool and blocks the caller until it ends; an exception is
        /// logged and clears IsIntelXtuInit, so SetPL1 and GetSystemData use the WMI path from then
        /// on.
        /// </summary>
        public void IntelXtuTune(XTUTuningID id, decimal value)
        {
            var tp = new XTUClientTuningProposal
            {
                Id = (uint)id,
                Value = value
            };
            Task.Run(async () =>
            {
                try
                {
                    await XTUTuning.XTUTune(tp);
                    this.DebugLog(string.Format("IntelXtuTune(), id = {0}, value = {1}", id.ToString(), value));
                }
                catch (Exception er)
                {
                    IsIntelXtuInit = false;
                    this.LogError("IntelXtuTune(), Error = " + er.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "IntelXtuTune(), Error = " + er.Message);
                }
            }).Wait();
        }

        /// <summary>
        /// Blocks until the SDK answers; on an exception it clears IsIntelXtuInit and returns the
        /// ActiveValue of a control built only with the error's HResult as Id.
        /// </summary>
        public decimal GetActiveValue(XTUTuningID id)
        {
             XTUClientTuningControl control;
            var rst = Task.Run(async () =>
            {
                try
                {
                    control = await XTUTuning.XTUGetControl((uint)id);
                }catch ( Exception er)
                {
                    IsIntelXtuInit = false;
                    this.LogError("GetActiveValue(): " + er.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetActiveValue(): " + er.Message);
                    control = new XTUClientTuningControl()
                    {
                        Id = (uint)er.HResult
                    };
                }
                return control;
            });
            control = rst.Result;
            return control.ActiveValue;
        }

        /// <summary>
        /// Blocks until the SDK answers; on an exception it returns decimal 0 and clears
        /// IsIntelXtuInit.
        /// </summary>
        public decimal GetMonitorValue(XTUMonitorID id)
        {
            decimal value = default(decimal);
            var rst = Task.Run(async () =>
            {
                try
                {
                    value = await XTUMonitor.XTUGetValue((uint)id);
                }
                catch (Exception er)
                {
                    IsIntelXtuInit = false;
                    this.LogError("GetMonitorValue(): " + er.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetMonitorValue(): " + er.Message);
                }
                return value;
            });
            value = rst.Result;
            return value;
        }

        /// <summary>
        /// async void: callers cannot await it, and the fan count it reads is only passed to
        /// DebugLog, not stored.
        /// </summary>
        public async void GetNumOfFanAsync()
        {
            var inputData = new byte[4];
            try
            {
                var data = await _omenHsaClient.BiosWmiCmd_Get((int)WmiCommand.GET_SYSTEM_INFO, (int)WmiCommandSystemInfo.SYSTEM_INFO_GET_NUM_OF_FAN, inputData, inputData.Length, (int)WmiPowerMode.PERFORMANCE);
                if ((data != null) && (data.Length > 0))
                {
                    this.DebugLog(string.Format("Number of fan = {0}", data[SystemInfoDataIndex.Index_0]));
                }
            }
            catch (Exception er)
            {
                this.LogError("GetNumOfFanAsync(), error: " + er.Message);
            }
        }

        /// <summary>
        /// Blocks on the BIOS query and returns the first byte of the reply (0–255), or -1 when the
        /// call throws or the reply is null or empty.
        /// </summary>
        public int GetIRSensorValue()
        {
            var inputData = new byte[4];
            var temperature = -1;

            var task = Task.Run<int>(async () =>
            {
                try
                {
                    var data = await _omenHsaClient.BiosWmiCmd_Get((int)WmiCommand.GET_SYSTEM_INFO, (int)WmiCommandSystemInfo.SYSTEM_INFO_GET_SMART_COMFORT_SENSOR_STATUS, inputData, inputData.Length, (int)WmiPowerMode.PERFORMANCE);
                    if ((data != null) && (data.Length > 0))
                    {
                        temperature = data[SystemInfoDataIndex.Index_0];
                        this.DebugLog(string.Format("IR sensor = {0}", temperature));
                    }
                }
                catch (Exception er)
                {
                    this.LogError("GetIRSensorValue(), error: " + er.Message);
                }
                return temperature;

            });
            temperature = task.Result;
            return temperature;
        }

        /// <summary>
        /// Returns four zero bytes unless the BIOS reply is non-empty; in that case it returns the
        /// reply array itself, whatever its length.
        /// </summary>
        public byte[] GetGpuStatus()
        {
            var inputData = new byte[4];
            byte[] rst = new byte[4];

            Task.Run(async () =>
            {
                try
                {
                    var data = await _omenHsaClient.BiosWmiCmd_Get((int)WmiCommand.GET_SYSTEM_INFO, (int)WmiCommandSystemInfo.SYSTEM_INFO_GET_GPU_STATUS, inputData, inputData.Length, (int)WmiPowerMode.PERFORMANCE);
                    if ((data != null) && (data.Length > 0))
                    {
                        rst = data;
                    }
                }
                catch (Exception er)
                {
                    this.LogError("GetIRSensorValue(), error: " + er.Message);
                }
                return;
            }).Wait();
            return rst;
        }


        public async void SetTGPAsync(bool enable)
        {
            // Sends a single byte, 1 to enable or 0 to disable, to the GPU status setting.
            var inputData = new byte[] { Convert.ToByte(enable) };

            DebugLog(string.Format("SetTGPAsync(), enable = {0}", enable));
            try
            {
                await _omenHsaClient.BiosWmiCmd_Set((int)WmiCommand.SET_SYSTEM_SETTING, (int)WmiCommandSystemSetting.SYSTEM_SETTING_GPU_STATUS, inputData);
            }
            catch (Exception er)
            {
                this.LogError("SetTGPAsync(), error: " + er.Message);
            }
        }


        public async void SetTgpPpabAsync(bool tgpEnable, bool ppabEnable,  GpuDState state)
        {
            var gpuLevel = 0x57;
            // Byte order: TGP flag, PPAB flag, D-state, then a fixed level value.
            var inputData = new byte[] { Convert.ToByte(tgpEnable), Convert.ToByte(ppabEnable), Convert.ToByte(state), Convert.ToByte(gpuLevel) };

            DebugLog(string.Format("SetTgpPpabAsync(), tgpEnable = {0}, ppabEnable = {1}, state = {2}", tgpEnable, ppabEnable, state));
            try
            {
                await _omenHsaClient.BiosWmiCmd_Set((int)WmiCommand.SET_SYSTEM_SETTING, (int)WmiCommandSystemSetting.SYSTEM_SETTING_GPU_STATUS, inputData);
            }
            catch (Exception er)
            {
                this.LogError("SetTgpPpabAsync(), error: " + er.Message);
            }
        }

        /// <summary>
        /// Sends only when at least one of the four values differs from ctx, so repeating the same
        /// values is a no-op. ctx is updated before the send, and the send is not awaited, so a
        /// failed WMI call still leaves ctx holding the new values.
        /// </summary>
        public void SetGpuStatus(ref PowerContext ctx, int cTGP, int ppab, int dState, int gps)
        {
            // Convert.ToByte(int) throws OverflowException for values outside 0–255, before any
            // comparison is made.
            var inputData = new byte[] { Convert.ToByte(cTGP), Convert.ToByte(ppab), Convert.ToByte(dState), Convert.ToByte(gps) };
            if (ctx.TgpEnable != Convert.ToBoolean(cTGP) ||
                    ctx.PpabEnable != Convert.ToBoolean(ppab) ||
                    ctx.DState != (GpuDState)dState ||
                    ctx.Gps != gps)
            {
                DebugLog(string.Format("SetGpuStatus(), cTGP = {0}, ppab = {1}, dState = {2}, gps = {3}", cTGP, ppab, dState, gps));
                ctx.TgpEnable = Convert.ToBoolean(cTGP);
                ctx.PpabEnable = Convert.ToBoolean(ppab);
                ctx.DState = (GpuDState)dState;
                ctx.Gps = (gps);
                Task.Run(async () =>
                {
                    return await _omenHsaClient.BiosWmiCmd_Set((int)WmiCommand.SET_SYSTEM_SETTING, (int)WmiCommandSystemSetting.SYSTEM_SETTING_GPU_STATUS, inputData);
                });
            }
        }

        public void SetPowerLimit(decimal value)
        {
            // Convert.ToByte(decimal) rounds to the nearest whole number, with ties going to the
            // even number (45.5 becomes 46, 44.5 becomes 44), and throws outside 0–255. Layout:
            // value, value, SET_DEFAULT, 0.
            var inputData = new byte[] { Convert.ToByte(value), Convert.ToByte(value), Convert.ToByte(OmenHsaConsts.SetDefaultValue.SET_DEFAULT), 0x00 };

            if (PowerControlHelper.IsIntelPlatform)
            {
                // On Intel, the first byte becomes SET_DEFAULT, so only the second byte carries
                // the limit.
                inputData[0] = (byte)SetDefaultValue.SET_DEFAULT;
            }

            DebugLog(string.Format("SetPowerLimit(), value = {0}", value));
            // The task is neither awaited nor kept, so a failing WMI call goes unseen here.
            Task.Run(async () =>
             {
                 return await _omenHsaClient.BiosWmiCmd_Set((int)WmiCommand.SET_SYSTEM_SETTING, (int)WmiCommandSystemSetting.SYSTEM_SETTING_CPU_POWER_SETTING, inputData);
             });
        }

        public void SetPL4(decimal value)
        {
            // PL4 travels in the third byte; the first two are SET_DEFAULT so those fields are
            // left at their defaults.
            var inputData = new byte[] { (byte)SetDefaultValue.SET_DEFAULT, (byte)SetDefaultValue.SET_DEFAULT, Convert.ToByte(value), 0x00 };

            DebugLog(string.Format("SetPL4(), value = {0}, PL4ValueOld = {1}", value, PL4ValueOld));
            // Zero is not sent. PL4ValueOld keeps the truncated int, so 65.7 is stored as 65 and
            // sent as 66; calling again with 65.7 still differs from 65 and is sent again.
            if ((value > 0) && (value != PL4ValueOld))
            {
                PL4ValueOld = (int)value;
                Task.Run(async () =>
                {
                    return await _omenHsaClient.BiosWmiCmd_Set((int)WmiCommand.SET_SYSTEM_SETTING, (int)WmiCommandSystemSetting.SYSTEM_SETTING_CPU_POWER_SETTING, inputData);
                });
            }
        }

        public void ResetManualFanSpeed()
        {
            _lastFanSpeed = -1;
        }

        public void SetManualFanSpeed(int fanSpeed, PerformanceMode mode)
        {
            // Sends only when software fan control is supported and the speed changed; the same
            // speed is passed for both fan arguments.
            if (PowerControlHelper.IsSwFanControlSupport && _lastFanSpeed != fanSpeed)
            {
                _omenHsaClient.SetSwFanControlLevel(fanSpeed, fanSpeed);
                _lastFanSpeed = fanSpeed;
            }
        }

        /// <summary>
        /// Blocks on a BIOS query and returns true only when the third reply byte equals 1; an
        /// error or an empty reply gives false.
        /// </summary>
        public bool GetIsThermalThrottling()
        {
            var inputData = new byte[]
			{
				OmenHsaConsts.WmiCommandThermalThrottlingConsts.GET_THERMAL_THROTTLING_CMD,
				OmenHsaConsts.WmiCommandThermalThrottlingConsts.GET_THERMAL_THROTTLING_SUB_CMD,
				0x00,
				0x00
			};
            var isThermalThrottling = false;
            Task.Run(async () =>
            {
                try
                {
                    var data = await _omenHsaClient.BiosWmiCmd_Get((int)WmiCommand.GET_SYSTEM_INFO, (int)WmiCommandSystemInfo.SYSTEM_INFO_GET_THERMAL_POLICY_VERSION, inputData, inputData.Length, 128);
                    if ((data != null) && (data.Length > 0))
                    {
                        isThermalThrottling = (data[OmenHsaConsts.SystemInfoDataIndex.Index_2] == 1);
                    }
                }
                catch (Exception er)
                {
                    this.LogError("GetIsThermalThrottling(), error: " + er.Message);
                }
                return;
            }).Wait();
            return isThermalThrottling;
        }

        public virtual void InitSettings(string platform, string sku, string displayName)
        {
            PowerContext.InitSettings(platform, sku, displayName);
        }

        /// <summary>
        /// Does nothing on Intel when the custom fan algorithm is off, XTU is not initialized and
        /// WMI is unsupported; otherwise it only queries the fan count.
        /// </summary>
        public virtual void OnTimedEventHearbeat(object source, System.Timers.ElapsedEventArgs e)
        {
            if ((IsCustomFanCurveAlgo == false) && (PowerControlHelper.IsIntelPlatform == true) && (IsIntelXtuInit == false) && (BiosOCHelper.IsWmiSupport == false))
            {
                return;
            }
            GetNumOfFanAsync();
        }

        public void SetDataToStorage(string key, object value)
        {
            // CreateSubKey opens the key or creates it. SetValue(string, object) stores a decimal
            // as a string, which is why readers convert it back with Convert.ToDecimal.
            RegistryKey software = Registry.CurrentUser.CreateSubKey(RegRootPath);
            if (software != null)
            {
                software.SetValue(key, value);
                software.Close();
                software.Dispose();
            }
        }

        public object ReadDataFromStorage(string key)
        {
            // Returns null when the value does not exist.
            RegistryKey software = Registry.CurrentUser.CreateSubKey(RegRootPath);
            object val = null;
            if (software != null)
            {
                val = software.GetValue(key);
                software.Close();
                software.Dispose();
            }
            return val;
        }

        private void StartHearbeatTimer()
        {
            // The null check makes repeated calls harmless. AutoReset makes the timer fire every
            // IntervalHeartbeat milliseconds on thread-pool threads, and one fan query is made
            // right away.
            if (_timerHeartbeat == null)
            {
                this.LogInfo("StartHearbeatTimer()");

                _timerHeartbeat = new System.Timers.Timer
                {
                    Interval = PowerContext.Settings.IntervalHeartbeat,
                };

                _timerHeartbeat.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEventHearbeat);
                _timerHeartbeat.AutoReset = true;
                _timerHeartbeat.Enabled = true;
                GetNumOfFanAsync();
            }
        }

        private void StartMonitorThread()
        {
            if (_threadMonitor == null)
            {
                this.LogInfo("StartMonitorThread()");

                _threadMonitor = new System.Threading.Thread(this.MonitorThread);
                // A background thread does not keep the process alive when it exits.
                _threadMonitor.IsBackground = true;
                _threadMonitor.Start();
            }
        }

        private void InitSdkService()
        {
            // XTU is not initialized when VBS is enabled; SetPL1 and GetSystemData then take the
            // WMI or non-XTU paths.
            if (PowerControlHelper.IsIntelPlatform && UtilitySingleton.Instance.IsVBSEnable == false)
            {
                IntelXtuInit();
            }
        }

        public void DebugLog(string message)
        {
        }

        public void SetPL1DefaultValue()
        {
            SetPL1DefaultValue(CurrentMode);
        }

        /// <summary>
        /// Sets PL1DefaultValue by platform, form factor and mode; it must run before
        /// GetSystemData, which casts the nullable value, and it leaves the value unchanged when
        /// the custom fan algorithm is on.
        /// </summary>
        public void SetPL1DefaultValue(PerformanceMode mode)
        {
            
            if(IsCustomFanCurveAlgo == true){
                return;
            }

            System.Convert.ToDecimal(ReadDataFromStorage(RegKeyPerformancePL1));
            // Same exact-1 bit test as IsPerformanceMode, applied to the given mode.
            bool isPerformance = (((byte)mode & (byte)PerformanceMode.Performance) == 1);
            if (PowerControlHelper.IsIntelPlatform)
            {
                if (PowerContext.IsDesktop)
                {
                    var ci = new CultureInfo("en-US");
                    var pl1List = new Dictionary<string, int>
                    {
                        {"I5", PowerContext.Settings.PL1DefaultValueI5 },
                        {"I7", PowerContext.Settings.PL1DefaultValueI7 },
                        {"I9", PowerContext.Settings.PL1DefaultValueI9 }
                    };
                    // The I7 value is the fallback when the CPU model prefix is not I5, I7 or I9.
                    PL1DefaultValue = PowerContext.Settings.PL1DefaultValueI7;

                    // The first two characters are uppercased with en-US culture, so a model
                    // starting with "i9" selects the I9 default.
                    var cpuModel = HardwareInfo.CpuModel.Substring(0, 2)?.ToUpper(ci);
                    if (cpuModel != null && pl1List.ContainsKey(cpuModel))
                    {
                        PL1DefaultValue = (decimal)pl1List[cpuModel];
                        return;
                    }
                }
                else
                {
                    // On Intel notebooks the I5 value is the base; performance mode replaces it
                    // with the notebook upper bound.
                    PL1DefaultValue = PowerContext.Settings.PL1DefaultValueI5;
                    if (isPerformance)
                    {
                        PL1DefaultValue = PowerContext.Settings.NbPL1UpperBoundPerformance;
                    }
                }
            }
            else
            {
                // On non-Intel platforms, performance mode uses the upper bound, and the
                // overclocking bound when AMD OC is supported.
                PL1DefaultValue = PowerContext.Settings.PL1DefaultValue;
                if (isPerformance)
                {
                    PL1DefaultValue = PowerContext.Settings.NbPL1UpperBoundPerformance;
                    if (PowerControlHelper.IsAmdOcSupport)
                    {
                        PL1DefaultValue = PowerContext.Settings.NbPL1UpperBoundPerformanceWithOC;
                    }
                }
            }
        }
        public void SetPL1(decimal value)
        {
            DebugLog(string.Format("SetPL1(), value = {0}", value));
            // Values of zero or less are ignored entirely, including the save.
            if (value > 0)
            {
                if (PowerControlHelper.IsIntelPlatform)
                {
                    // Intel prefers XTU, then WMI; with neither available nothing is sent, but the
                    // value is still saved below.
                    if (IsIntelXtuInit)
                    {
                        IntelXtuTune(XTUTuningID.PL1, value);
                    }
                    else if (BiosOCHelper.IsWmiSupport)
                    {
                        SetPowerLimit(value);
                    }
                }
                else
                {
                    SetPowerLimit(value);
                }

                // Runs whichever path was taken, so the registry can hold a PL1 that was never
                // applied.
                SaveCurrentPL1(value);
            }
        }
        /// <summary>
        /// Blocks with no timeout until a running XTU init answers. A failed init is not retried
        /// here; the caller then goes on with the non-XTU paths.
        /// </summary>
        public void WaitForServiceReady()
        {
            if (PowerControlHelper.IsIntelPlatform && UtilitySingleton.Instance.IsVBSEnable == false)
            {
                // Exits once init has succeeded or no init is running, polling every
                // IntervalAlgoShort milliseconds.
                while (IsIntelXtuInit == false && _isIntelXtuIniting)
                {
                    Thread.Sleep((int)PowerContext.Settings.IntervalAlgoShort);
                }
                this.LogInfo("Intel XTU service init was done...");
            }
        }

        public void GetSystemDataIdleMode(ref PowerContext context)
        {
            try
            {
                // CPU
                var task = Task.Run<string>(async () =>
                {
                    return await SystemPerformanceHelper.GetTemperature(SystemType.CPU);
                });

                var temperature = task.Result;
                context.CpuTemp = Convert.ToDouble(temperature);

                if (IdleModeCounter == 0)
                {
                    // GPU
                    var task2 = Task.Run<string>(async () =>
                    {
                        return await SystemPerformanceHelper.GetTemperature(SystemType.GPU);
                    });
                    var gpuTemperature = task2.Result;
                    context.GpuTemp = Convert.ToDouble(gpuTemperature);
                    context.IrTemp = GetIRSensorValue();
                }
            }
            catch (Exception er)
            {
                this.LogError("GetSystemDataIdleMode(): " + er.Message);
            }
        }

        /// <summary>
        /// Fills PL1, power and throttling first, then GPU usage, CPU, GPU and IR temperatures. The
        /// WMI and non-Intel throttling checks therefore compare the CpuTemp left by the previous
        /// call, not the one read later here.
        /// </summary>
        public void GetSystemData(ref PowerContext context)
        {
            try
            {
                if (PowerControlHelper.IsIntelPlatform)
                {
                    if (IsIntelXtuInit)
                    {
                        // CPU, PL1
                        context.CpuPL1 = GetActiveValue(XTUTuningID.PL1);
                        context.CpuPower = GetMonitorValue(XTUMonitorID.CPUPackagePower);
                        context.IsThrottling = GetMonitorValue(XTUMonitorID.ThermalThrottling) == 1;
                    }
                    else if (BiosOCHelper.IsWmiSupport)
                    {
                        if (context.CpuPL1 == 0)
                        {
                            // Casting a null PL1DefaultValue throws InvalidOperationException,
                            // which the catch below logs, skipping every later reading, so
                            // SetPL1DefaultValue has to run first.
                            context.CpuPL1 = (decimal)PL1DefaultValue;
                        }
                        context.CpuPower = context.CpuPL1;
                        // Without XTU, throttling is assumed at a CPU temperature of 97 or above.
                        context.IsThrottling = context.CpuTemp >= 97;
                    }
                }
                else
                {
                    if (context.CpuPL1 == 0)
                    {
                        context.CpuPL1 = (decimal)PL1DefaultValue;
                    }
                    context.CpuPower = context.CpuPL1;

                    UpdateThrottlingStatus(context);
                }

                // GPU
                var task = Task.Run<double>(async () =>
                {
                    return await SystemPerformanceHelper.GetPercentage(SystemType.GPU);
                });
                context.GpuUsage = (int)task.Result;

                // CPU
                var task1 = Task.Run<string>(async () =>
                {
                    return await SystemPerformanceHelper.GetTemperature(SystemType.CPU);
                });
                var temperature = task1.Result;
                context.CpuTemp = Convert.ToDouble(temperature);

                // GPU
                var task2 = Task.Run<string>(async () =>
                {
                    return await SystemPerformanceHelper.GetTemperature(SystemType.GPU);
                });
                var gpuTemperature = task2.Result;
                context.GpuTemp = Convert.ToDouble(gpuTemperature);

                // The IR sensor is read only when the caller's IrSensorCounter is 0.
                if (IrSensorCounter == 0)
                {
                    context.IrTemp = GetIRSensorValue();
                }

                // The threshold comes from settings in performance mode and is 48 otherwise.
                context.IrSensorThreshold = this.IsPerformanceMode ? PowerContext.Settings.IrSensorThreshold : 48;
            }
            catch (Exception er)
            {
                this.LogError("GetSystemData(): " + er.Message);
            }
        }

        public void GetSystemTemperatureData(PowerContext context)
        {
            try
            {
                // CPU
                var task = Task.Run(async () =>
                {
                    return await SystemPerformanceHelper.GetTemperature(SystemType.CPU);
                });
                var temperature = task.Result;
                context.CpuTemp = Convert.ToDouble(temperature);

                //IR Sensor 
                if (IrSensorCounter == 0)
                {
                    // Desktops read ambient temperature from the HSA client; notebooks read the IR
                    // sensor.
                    if (PowerContext.IsDesktop)
                    {
                        context.AmbientTemp = this._omenHsaClient.DtGetTemperature();
                    }
                    else
                    {
                        context.IrTemp = GetIRSensorValue();
                    }
                }
            }
            catch (Exception er)
            {
                this.LogError("GetSystemTemperatureData(): " + er.Message);
            }
        }

        public void UpdateThrottlingStatus(PowerContext context)
        {
            int threshold;
            if (PowerControlHelper.IsIntelPlatform)
            {
                // Intel uses one threshold for every mode, while AMD picks one by performance
                // mode; throttling means CpuTemp is at or above it.
                threshold = PowerContext.Settings.temperatureThrottlingIntel;
            }
            else
            {
                // Update AMD threshold
                threshold = this.IsPerformanceMode ? PowerContext.Settings.temperatureThrottlingAmdPerformance : PowerContext.Settings.temperatureThrottlingAmdBalance;
            }

            context.IsThrottling = (context.CpuTemp >= threshold);
        }
        /// <summary>
        /// Last PL1 written to the registry; it starts at 0, so the first positive value is always
        /// saved.
        /// </summary>
        decimal _lastPL1Value = 0;
        public void SaveCurrentPL1(decimal value)
        {
            // Repeating the same value skips both registry writes; in performance mode the value
            // is also written under PerformancePL1.
            if (_lastPL1Value != value)
            {
                _lastPL1Value = value;
                DebugLog("SaveCurrentPL1(), currentPL1 = " + value.ToString());
                DebugLog("SaveCurrentPL1(), SetDataToStorage(), RegKeyPL1=" + RegKeyPL1);
                SetDataToStorage(RegKeyPL1, value);

                if (IsPerformanceMode)
                {
                    DebugLog("SaveCurrentPL1(), SetDataToStorage(), RegKeyPerformancePL1=" + RegKeyPerformancePL1);
                    SetDataToStorage(RegKeyPerformancePL1, value);
                }
            }
        }
        public void Start(bool isResume = false)
        {
            // Start does nothing while running. The early return below leaves IsRunning false, so
            // a later Start checks the conditions again.
            if (IsRunning == false)
            {
                this.LogInfo("Start()");

                if ((IsCustomFanCurveAlgo == false) && PowerControlHelper.IsIntelPlatform && UtilitySingleton.Instance.IsVBSEnable == true && BiosOCHelper.IsWmiSupport == false)
                {
                    return;
                }

                IsRunning = true;
                IsResume = isResume;
                // With the custom fan algorithm on, XTU is never initialized, but the monitor
                // thread and heartbeat timer still start.
                if (IsCustomFanCurveAlgo == false) {
                    InitSdkService();
                }
                StartMonitorThread();
                StartHearbeatTimer();
            }
        }

        public void Stop()
        {
            this.LogInfo("Stop()");

            // Cleared before the thread is aborted. The timer is stopped and dropped without
            // Dispose, and a later Start creates new ones; ResetParameters runs even when nothing
            // was running.
            IsRunning = false;
            if (_threadMonitor != null)
            {
                _threadMonitor.Abort();
                _threadMonitor = null;
            }
            if (_timerHeartbeat != null)
            {
                _timerHeartbeat.Stop();
                _timerHeartbeat = null;
            }
            ResetParameters();
        }

        public void ResetParameters()
        {
            this.LogInfo("ResetParameters()");

            IsModeChange = true;
            IsSetMode = true;
        }

        public void UpdateCustomFanCurveTable(SwFanControlCustom customTable)
        {
            // Settings is static, so the new table applies to every PowerControlBase instance.
            PowerContext.Settings.SwFanControlCustomFanCurve = customTable;
        }
    }

}
