/*
 * Runs a background monitor that lets pipe clients subscribe to periodic CPU, GPU, network, fan
 * and temperature reports. A client registers by sending its own pipe name, optionally followed by
 * a period, to one of the registration pipes opened in Initial. Each category keeps a lock-guarded
 * table of client names and periods, plus a flag that says whether anyone is subscribed.
 * Registration points a one-shot timer at the smallest requested period. Each timer handler reads
 * the hardware, sends the result to every client pipe in its tables and rearms only while its
 * flags and the running flag stay set. Deregistration removes a name and recomputes the flag,
 * which ends the loop once the table is empty.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Background;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Timers;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper;
using Enums = IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg
{
    /// <summary>
    /// Entry
    /// </summary>
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Set by Initial and UserLogon and cleared by UserLogout; it tracks the session's logon
        /// state as these callbacks report it.
        /// </summary>
        private bool _isUserLogon;
        /// <summary>
        /// Master switch for every timer loop. Initial sets it and Dispose clears it. Each timer
        /// handler checks it before anything else, so once it is false no handler samples,
        /// broadcasts or calls Start again.
        /// </summary>
        private static bool _bProcessRunning = false;
        /// <summary>
        /// General command pipe, handled by ReceiveMsg, which acts only on the Config event.
        /// </summary>
        private static PipeServer _pipeServer = null;
        /// <summary>
        /// Registration pipes, one per data category. Every one of them delivers to
        /// ReceiveMsg_Registration, which picks the category from the message's FuncType, not from
        /// the pipe the message arrived on. The separate pipe names only give clients distinct
        /// endpoints to connect to.
        /// </summary>
        private static PipeServer _pipeServer_Registration_CPU = null;
        private static PipeServer _pipeServer_Registration_GPU = null;
        private static PipeServer _pipeServer_Registration_CPU_Detail = null;
        private static PipeServer _pipeServer_Registration_GPU_Detail = null;
        private static PipeServer _pipeServer_Registration_Fan_NB = null;
        private static PipeServer _pipeServer_Registration_Fan_DT = null;
        private static PipeServer _pipeServer_Registration_NET = null;
        private static PipeServer _pipeServer_Registration_CPU_POWER = null;
        private static PipeServer _pipeServer_Registration_CPU_ARCH = null;
        private static PipeServer _pipeServer_Registration_Ir_Temp_NB = null;
        private static PipeServer _pipeServer_Registration_Ambient_Temp_DT = null;
        /// <summary>
        /// Deregistration pipes that mirror the registration set. All of them deliver to
        /// ReceiveMsg_Degegistration, which also dispatches on FuncType.
        /// </summary>
        private static PipeServer _pipeServer_Deregistration_CPU = null;
        private static PipeServer _pipeServer_Deregistration_GPU = null;
        private static PipeServer _pipeServer_Deregistration_CPU_Detail = null;
        private static PipeServer _pipeServer_Deregistration_GPU_Detail = null;
        private static PipeServer _pipeServer_Deregistration_Fan_NB = null;
        private static PipeServer _pipeServer_Deregistration_Fan_DT = null;
        private static PipeServer _pipeServer_Deregistration_NET = null;
        private static PipeServer _pipeServer_Deregistration_CPU_POWER = null;
        private static PipeServer _pipeServer_Deregistration_CPU_ARCH = null;
        private static PipeServer _pipeServer_Deregistration_Ir_Temp_NB = null;
        private static PipeServer _pipeServer_Deregistration_Ambient_Temp_DT = null;

        /// <summary>
        /// Unit used whenever a temperature string is formatted. It starts at Celsius and is
        /// reloaded from SystemPerformanceHelper.ReadTemperatureUnitReg at the end of Initial's
        /// background task and on every Config message.
        /// </summary>
        private static Enums.TemperatureUnit _temperatureUnit = Enums.TemperatureUnit.C;
        /// <summary>
        /// Subscription flags, one per category. Registration sets a flag to true, and
        /// deregistration sets it to whether its table still has entries. The timer handlers read
        /// the flags to decide what to sample, whom to send to and whether to rearm. The flags are
        /// written outside the locks that guard the tables.
        /// </summary>
        private static bool _bPM_GPU_Simple = false;
        private static bool _bPM_CPU_Simple = false;
        private static bool _bPM_GPU_Detail = false;
        private static bool _bPM_CPU_Detail = false;
        private static bool _bPM_NET_Simple = false;
        private static bool _bPM_Fan_NB = false;
        private static bool _bPM_Fan_DT = false;
        private static bool _bPM_CPU_POWER = false;
        private static bool _bPM_CPU_ARCH = false;
        private static bool _bPM_Ir_Temp_NB = false;
        private static bool _bPM_Ambient_Temp_DT = false;
        /// <summary>
        /// Subscriber tables, each mapping a client pipe name to the period in milliseconds it
        /// asked for. The key is also the pipe name Broadcast connects to, so a registered name
        /// must be a pipe the client serves. Additions, removals and the broadcast loops in the
        /// timer handlers all run under the matching Lock_ object.
        /// </summary>
        private static Dictionary<string, double> _pipeClient_GPU =
            new Dictionary<string, double>();

        private static Dictionary<string, double> _pipeClient_CPU_Simple =
            new Dictionary<string, double>();
        /// <summary>
        /// Clients of the GPU detail report. They share the GPU timer with _pipeClient_GPU, and a
        /// detail registration computes the interval over both tables.
        /// </summary>
        private static Dictionary<string, double> _pipeClient_GPU_Detail =
            new Dictionary<string, double>();

        /// <summary>
        /// The CPU simple, detail, power and arch tables all feed one timer, so every CPU
        /// registration computes its interval across all four.
        /// </summary>
        private static Dictionary<string, double> _pipeClient_CPU_Detail =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_Fan_NB =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_Fan_DT =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_NET_Simple =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_CPU_POWER =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_CPU_ARCH =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_Ir_Temp_NB =
            new Dictionary<string, double>();
        private static Dictionary<string, double> _pipeClient_Ambient_Temp_DT =
            new Dictionary<string, double>();

        /// <summary>
        /// One lock per table, so a timer handler broadcasting for one category does not hold up
        /// registrations in another. Registration and deregistration run on the dispatcher thread,
        /// while System.Timers.Timer raises Elapsed on pool threads, which is why the tables need
        /// locking.
        /// </summary>
        private static readonly object Lock_GPU_Simple = new object();

        private static readonly object Lock_CPU_Simple = new object();

        private static readonly object Lock_GPU_Detail = new object();

        private static readonly object Lock_CPU_Detail = new object();

        private static readonly object Lock_Fan_NB = new object();

        private static readonly object Lock_Fan_DT = new object();

        private static readonly object Lock_NET_Simple = new object();

        private static readonly object Lock_CPU_POWER = new object();

        private static readonly object Lock_CPU_ARCH = new object();

        private static readonly object Lock_Ir_Temp_NB = new object();

        private static readonly object Lock_Ambient_Temp_DT = new object();

        /// <summary>
        /// Smoothed CPU package temperature carried from one CPU tick to the next; -1 means there
        /// is no history. The CPU handler sets it back to -1 when it finds nothing to monitor, so a
        /// later subscription starts the smoothing afresh.
        /// </summary>
        private static double _cpu_temperature_last = -1;
        /// <summary>
        /// One-shot output timers, one per loop; the GPU and CPU timers each serve several
        /// categories. Initial replaces these instances with configured ones before it starts any
        /// pipe server, so a registration always finds a wired timer.
        /// </summary>
        private static System.Timers.Timer _outputTimer_CPU = new System.Timers.Timer();
        private static System.Timers.Timer _outputTimer_GPU = new System.Timers.Timer();
        private static System.Timers.Timer _outputTimer_NET = new System.Timers.Timer();
        private static System.Timers.Timer _outputTimer_FAN_NB = new System.Timers.Timer();
        private static System.Timers.Timer _outputTimer_FAN_DT = new System.Timers.Timer();
        private static System.Timers.Timer _outputTimer_IR_TEMP_NB = new System.Timers.Timer();
        private static System.Timers.Timer _outputTimer_AMBIENT_TEMP_DT = new System.Timers.Timer();
        /// <summary>
        /// Stateful CPU sampler reused across ticks. The CPU handler swaps in a new instance when a
        /// sample lacks expected keys or asks for re-initialization.
        /// </summary>
        private static IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CPU.Status _cpuStatus = new IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CPU.Status();

        /// <summary>
        /// Set by AddressChangedCallback when a network address changes and passed to the next
        /// network speed sample. The network task clears it after broadcasting.
        /// </summary>
        private static bool _networkChanged = false;

        /// <summary>
        /// Called immediately after loading the handler, you need to return False to end the process
        /// </summary>
        /// <returns>Set True to indicate success, and set False to indicate failure.</returns>
        public override bool Initial()
        {
            this.LogInfo($"PerformanceMonitorBg Initial()", "Initial");

            if (!this._isUserLogon)
            {
                this._isUserLogon = true;
            }

            // The running flag, the GPU sentinels and all timers are set up synchronously, before
            // the pipe servers start on a background task. As a result, no registration can reach
            // a timer that is not yet configured.
            _bProcessRunning = true;

            // -1 marks that no GPU reading exists yet. The GPU handler overwrites both values on
            // every tick, including with -1 when no discrete GPU value is found.
            OmenHsaClient.GPUTemperature = -1;
            OmenHsaClient.GPUUsage = -1;

            SAGHelper.IsSmartAccessGraphicsSupport(DeviceModel.DeviceType.ToString());

            // Each timer fires once (AutoReset false) after Interval milliseconds. Its handler
            // calls Start again at the end of a tick, so the next countdown begins only when the
            // handler reaches that call. The 1000 ms here is only the starting value; every
            // registration replaces it with the smallest requested period.
            _outputTimer_CPU = new System.Timers.Timer();
            _outputTimer_CPU.Interval = 1000;
            _outputTimer_CPU.Elapsed += OnOutputTimedEvent_CPU;
            _outputTimer_CPU.AutoReset = false;

            _outputTimer_GPU = new System.Timers.Timer();
            _outputTimer_GPU.Interval = 1000;
            _outputTimer_GPU.Elapsed += OnOutputTimedEvent_GPU;
            _outputTimer_GPU.AutoReset = false;

            _outputTimer_NET = new System.Timers.Timer();
            _outputTimer_NET.Interval = 1000;
            _outputTimer_NET.Elapsed += OnOutputTimedEvent_NET;
            _outputTimer_NET.AutoReset = false;

            _outputTimer_FAN_NB = new System.Timers.Timer();
            _outputTimer_FAN_NB.Interval = 1000;
            _outputTimer_FAN_NB.Elapsed += OnOutputTimedEvent_FAN_NB;
            _outputTimer_FAN_NB.AutoReset = false;

            _outputTimer_FAN_DT = new System.Timers.Timer();
            _outputTimer_FAN_DT.Interval = 1000;
            _outputTimer_FAN_DT.Elapsed += OnOutputTimedEvent_FAN_DT;
            _outputTimer_FAN_DT.AutoReset = false;

            _outputTimer_IR_TEMP_NB = new System.Timers.Timer();
            _outputTimer_IR_TEMP_NB.Interval = 1000;
            _outputTimer_IR_TEMP_NB.Elapsed += OnOutputTimedEvent_IR_TEMP_NB;
            _outputTimer_IR_TEMP_NB.AutoReset = false;

            _outputTimer_AMBIENT_TEMP_DT = new System.Timers.Timer();
            _outputTimer_AMBIENT_TEMP_DT.Interval = 1000;
            _outputTimer_AMBIENT_TEMP_DT.Elapsed += OnOutputTimedEvent_AMBIENT_TEMP_DT;
            _outputTimer_AMBIENT_TEMP_DT.AutoReset = false;

            // The pipe servers start on a pool task, so Initial returns true at once. Each server
            // name ends with the current process's session id, so every Windows session gets its
            // own endpoints and clients must append the same id. The null checks keep a repeated
            // Initial from creating a second server under the same name.
            Task.Factory.StartNew(() =>
            {
                if (_pipeServer_Registration_GPU == null)
                {
                    // The registration servers share one handler. Which table a message updates
                    // depends on its FuncType, not on which of these pipes received it.
                    _pipeServer_Registration_GPU = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_GPU.StartServer();
                }

                if (_pipeServer_Registration_GPU_Detail == null)
                {
                    _pipeServer_Registration_GPU_Detail = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Detail.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_GPU_Detail.StartServer();
                }

                if (_pipeServer_Registration_Fan_NB == null)
                {
                    _pipeServer_Registration_Fan_NB = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.NB.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_Fan_NB.StartServer();
                }

                if (_pipeServer_Registration_NET == null)
                {
                    _pipeServer_Registration_NET = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.NET.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_NET.StartServer();
                }

                if (_pipeServer_Registration_Fan_DT == null)
                {
                    _pipeServer_Registration_Fan_DT = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.DT.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_Fan_DT.StartServer();
                }

                if (_pipeServer_Registration_CPU == null)
                {
                    _pipeServer_Registration_CPU = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_CPU.StartServer();
                }

                if (_pipeServer_Registration_CPU_Detail == null)
                {
                    _pipeServer_Registration_CPU_Detail = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Detail.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_CPU_Detail.StartServer();
                }

                if (_pipeServer_Registration_CPU_POWER == null)
                {
                    _pipeServer_Registration_CPU_POWER = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_POWER.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_CPU_POWER.StartServer();
                }

                if (_pipeServer_Registration_CPU_ARCH == null)
                {
                    _pipeServer_Registration_CPU_ARCH = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_ARCH.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_CPU_ARCH.StartServer();
                }

                if (_pipeServer_Registration_Ir_Temp_NB == null)
                {
                    _pipeServer_Registration_Ir_Temp_NB = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ir.Temp.NB.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_Ir_Temp_NB.StartServer();
                }

                if (_pipeServer_Registration_Ambient_Temp_DT == null)
                {
                    _pipeServer_Registration_Ambient_Temp_DT = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ambient.Temp.DT.Registration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Registration);
                    _pipeServer_Registration_Ambient_Temp_DT.StartServer();
                }

                // Clients must connect to the deregistration endpoints using exactly these names,
                // spelling included, with the session id appended.
                if (_pipeServer_Deregistration_GPU == null)
                {
                    _pipeServer_Deregistration_GPU = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_GPU.StartServer();
                }

                if (_pipeServer_Deregistration_GPU_Detail == null)
                {
                    _pipeServer_Deregistration_GPU_Detail = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Detail.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_GPU_Detail.StartServer();
                }

                if (_pipeServer_Deregistration_Fan_NB == null)
                {
                    _pipeServer_Deregistration_Fan_NB = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.NB.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_Fan_NB.StartServer();
                }

                if (_pipeServer_Deregistration_Fan_DT == null)
                {
                    _pipeServer_Deregistration_Fan_DT = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.DT.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_Fan_DT.StartServer();
                }

                if (_pipeServer_Deregistration_NET == null)
                {
                    _pipeServer_Deregistration_NET = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.NET.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_NET.StartServer();
                }

                if (_pipeServer_Deregistration_CPU == null)
                {
                    _pipeServer_Deregistration_CPU = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_CPU.StartServer();
                }

                if (_pipeServer_Deregistration_CPU_Detail == null)
                {
                    _pipeServer_Deregistration_CPU_Detail = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Detail.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_CPU_Detail.StartServer();
                }

                if (_pipeServer_Deregistration_CPU_POWER == null)
                {
                    _pipeServer_Deregistration_CPU_POWER = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_POWER.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_CPU_POWER.StartServer();
                }

                if (_pipeServer_Deregistration_CPU_ARCH == null)
                {
                    _pipeServer_Deregistration_CPU_ARCH = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_ARCH.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_CPU_ARCH.StartServer();
                }

                if (_pipeServer_Deregistration_Ir_Temp_NB == null)
                {
                    _pipeServer_Deregistration_Ir_Temp_NB = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ir.Temp.NB.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_Ir_Temp_NB.StartServer();
                }

                if (_pipeServer_Deregistration_Ambient_Temp_DT == null)
                {
                    _pipeServer_Deregistration_Ambient_Temp_DT = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ambient.Temp.DT.Degegistration{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg_Degegistration);
                    _pipeServer_Deregistration_Ambient_Temp_DT.StartServer();
                }

                // General command endpoint, created last; ReceiveMsg uses it only to reload the
                // temperature unit.
                if (_pipeServer == null)
                {
                    _pipeServer = new PipeServerV3($"IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg{Process.GetCurrentProcess().SessionId.ToString()}",
                    ReceiveMsg);
                    _pipeServer.StartServer();
                }

                // Until this line runs, _temperatureUnit keeps its Celsius default. A Config
                // message on the general pipe reloads it later.
                _temperatureUnit = SystemPerformanceHelper.ReadTemperatureUnitReg();
                // Any address change sets _networkChanged, so the next network sample is taken
                // with that flag set.
                NetworkChange.NetworkAddressChanged += AddressChangedCallback;
            });
            return true;
        }

        /// <summary>
        /// Called immediately after unloading the handler
        /// </summary>
        /// <returns>Set True to indicate success, and set False to indicate failure.</returns>
        public override bool Dispose()
        {
            this.LogInfo($"PerformanceMonitorBg Dispose()", "Dispose");

            // Only the running flag is cleared. Each timer handler checks it first and then skips
            // both its work and its Start call, so every loop ends after at most one more tick.
            // The pipe servers and the address-change subscription are left as they are.
            _bProcessRunning = false;

            return true;
        }

        /// <summary>
        /// Called immediately after a user logout
        /// </summary>
        public override void UserLogout()
        {
            // Records the logout; the monitoring loops keep running regardless.
            this._isUserLogon = false;
        }

        /// <summary>
        /// Called immediately after a user logon
        /// </summary>
        public override void UserLogon()
        {
            // Records the logon; registrations and timers are unaffected.
            this._isUserLogon = true;
        }

        /// <summary>
        /// Handles the general pipe. The body runs synchronously through the WPF application
        /// dispatcher, so it is serialized with the registration and deregistration handlers. Only
        /// Config is acted on; every other FuncType is logged and ignored.
        /// </summary>
        public void ReceiveMsg(object obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                PerseusRevMsg revMsg = (PerseusRevMsg)obj;
                this.LogInfo($"ReceiveMsg_Registration generic: {revMsg.FuncType} , {revMsg.SendParameter.ToString()}", "ReceiveMsg");
                switch (revMsg.FuncType)
                {
                    // Reloading the unit changes the strings in all later temperature reports,
                    // because every handler reads _temperatureUnit while formatting.
                    case (int)ePerfMonitorPipeEvent.Config:
                        _temperatureUnit = SystemPerformanceHelper.ReadTemperatureUnitReg();
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Adds a subscriber or refreshes an existing one. SendParameter carries the client's pipe
        /// name, optionally followed by +period and a number of milliseconds, and Parsing splits
        /// the two. The body runs through Dispatcher.Invoke, so registrations are handled one at a
        /// time, while each table lock guards against the timer handlers. Every branch then sets
        /// its category flag and restarts its timer at the smallest period now stored.
        /// </summary>
        public void ReceiveMsg_Registration(object obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                PerseusRevMsg revMsg = (PerseusRevMsg)obj;
                this.LogInfo($"ReceiveMsg_Registration: {revMsg.FuncType} , {revMsg.SendParameter.ToString()}", "ReceiveMsg_Registration");
                if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterGpuSimple)
                {
                    // Starting value only; it is always replaced inside the lock by the minimum
                    // that GetMinimumPeriod computes.
                    double miniumTimeTaskPeriod = 1000;
                    lock (Lock_GPU_Simple)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        // For example, ClientPipe+period500 yields key ClientPipe and period 500,
                        // while ClientPipe alone keeps the 1000 ms default.
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        // An empty key is not stored, but the flag below is still set and the
                        // timer still restarted.
                        if (!key.Equals(string.Empty))
                        {
                            // Removing first lets a client re-register with a new period;
                            // Dictionary.Add would throw on a duplicate key.
                            if (_pipeClient_GPU.ContainsKey(key))
                            {
                                _pipeClient_GPU.Remove(key);
                            }

                            _pipeClient_GPU.Add(key, period);
                        }
                        // The simple GPU branch takes the minimum over simple GPU clients. With
                        // periods 500 and 2000 the timer runs every 500 ms, so the 2000 ms client
                        // is also sent data every 500 ms.
                        miniumTimeTaskPeriod = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_GPU });
                    }
                    _bPM_GPU_Simple = true;

                    // Check there is any task needed to be ran, if so, star the self-adjusting timer
                    if (_bPM_GPU_Simple || _bPM_GPU_Detail)
                    {
                        // Stop followed by Start restarts the countdown from zero at the new
                        // interval, even when the timer was already counting.
                        _outputTimer_GPU.Interval = miniumTimeTaskPeriod;
                        _outputTimer_GPU.Stop();
                        _outputTimer_GPU.Start();
                    }
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterGpuDetail)
                {
                    double t2 = 1000;
                    lock (Lock_GPU_Detail)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s 
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_GPU_Detail.ContainsKey(key))
                            {
                                _pipeClient_GPU_Detail.Remove(key);
                            }

                            _pipeClient_GPU_Detail.Add(key, period);
                        }
                        // Detail clients share the GPU timer with simple clients, so the minimum
                        // here covers both tables.
                        t2 = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_GPU, _pipeClient_GPU_Detail });
                    }
                    _bPM_GPU_Detail = true;

                    // Check there is any task needed to be ran, if so, star the self-adjusting timer
                    if (_bPM_GPU_Simple || _bPM_GPU_Detail)
                    {
                        _outputTimer_GPU.Interval = t2;
                        _outputTimer_GPU.Stop();
                        _outputTimer_GPU.Start();
                    }
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterFanRedbug)
                {
                    // The fan, temperature and network branches each have their own timer and a
                    // single table. The minimum is taken over that table alone, and the timer is
                    // restarted unconditionally.
                    double t2 = 1000;
                    lock (Lock_Fan_NB)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_Fan_NB.ContainsKey(key))
                            {
                                _pipeClient_Fan_NB.Remove(key);
                            }

                            _pipeClient_Fan_NB.Add(key, period);
                        }
                        // Example: stored periods 1000 and 300 give a 300 ms fan tick for every
                        // client in this table.
                        t2 = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_Fan_NB });
                    }
                    _bPM_Fan_NB = true;
                    _outputTimer_FAN_NB.Interval = t2;
                    _outputTimer_FAN_NB.Stop();
                    _outputTimer_FAN_NB.Start();
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterFanDesktop)
                {
                    double miniumTimeTaskPeriod = 1000;
                    lock (Lock_Fan_DT)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_Fan_DT.ContainsKey(key))
                            {
                                _pipeClient_Fan_DT.Remove(key);
                            }

                            _pipeClient_Fan_DT.Add(key, period);
                        }
                        // Same pattern as the other fan table: the minimum over this table only,
                        // then a restart of its own timer.
                        miniumTimeTaskPeriod = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_Fan_DT });
                    }
                    _bPM_Fan_DT = true;

                    _outputTimer_FAN_DT.Interval = miniumTimeTaskPeriod;
                    _outputTimer_FAN_DT.Stop();
                    _outputTimer_FAN_DT.Start();
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterIrTempNotebook)
                {
                    double t2 = 1000;
                    lock (Lock_Ir_Temp_NB)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_Ir_Temp_NB.ContainsKey(key))
                            {
                                _pipeClient_Ir_Temp_NB.Remove(key);
                            }

                            _pipeClient_Ir_Temp_NB.Add(key, period);
                        }
                        // Computed over the single temperature table; the restart below applies
                        // the result straight away.
                        t2 = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_Ir_Temp_NB });
                    }
                    _bPM_Ir_Temp_NB = true;
                    _outputTimer_IR_TEMP_NB.Interval = t2;
                    _outputTimer_IR_TEMP_NB.Stop();
                    _outputTimer_IR_TEMP_NB.Start();
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterAmbientTempDesktop)
                {
                    double t2 = 1000;
                    lock (Lock_Ambient_Temp_DT)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_Ambient_Temp_DT.ContainsKey(key))
                            {
                                _pipeClient_Ambient_Temp_DT.Remove(key);
                            }

                            _pipeClient_Ambient_Temp_DT.Add(key, period);
                        }
                        // Computed over the single ambient table; if the table is empty the result
                        // is GetMinimumPeriod's large fallback.
                        t2 = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_Ambient_Temp_DT });
                    }
                    _bPM_Ambient_Temp_DT = true;
                    _outputTimer_AMBIENT_TEMP_DT.Interval = t2;
                    _outputTimer_AMBIENT_TEMP_DT.Stop();
                    _outputTimer_AMBIENT_TEMP_DT.Start();
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterNet)
                {
                    double t2 = 1000;
                    lock (Lock_NET_Simple)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_NET_Simple.ContainsKey(key))
                            {
                                _pipeClient_NET_Simple.Remove(key);
                            }

                            _pipeClient_NET_Simple.Add(key, period);
                        }
                        // Interval for the network loop; one sample per tick serves every network
                        // client.
                        t2 = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_NET_Simple });
                    }
                    _bPM_NET_Simple = true;
                    _outputTimer_NET.Interval = t2;
                    _outputTimer_NET.Stop();
                    _outputTimer_NET.Start();
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuSimple)
                {
                    double miniumTimeTaskPeriod = 1000;
                    lock (Lock_CPU_Simple)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1s
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_CPU_Simple.ContainsKey(key))
                            {
                                _pipeClient_CPU_Simple.Remove(key);
                            }

                            _pipeClient_CPU_Simple.Add(key, period);
                        }
                        // A single _cpuStatus.Update call per tick serves every CPU report, so the
                        // interval is the smallest period across all four CPU tables. Example: a
                        // simple client at 1000 and a power client at 250 give a 250 ms tick for
                        // all CPU clients.
                        miniumTimeTaskPeriod = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_CPU_Simple, _pipeClient_CPU_Detail, _pipeClient_CPU_POWER, _pipeClient_CPU_ARCH });
                    }
                    _bPM_CPU_Simple = true;

                    // Check there is any task needed to be ran, if so, star the self-adjusting timer
                    if (_bPM_CPU_Simple || _bPM_CPU_Detail || _bPM_CPU_POWER || _bPM_CPU_ARCH)
                    {
                        _outputTimer_CPU.Interval = miniumTimeTaskPeriod;
                        _outputTimer_CPU.Stop();
                        _outputTimer_CPU.Start();
                    }
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuDetail)
                {
                    double miniumTimeTaskPeriod = 1000;
                    lock (Lock_CPU_Detail)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1ss
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_CPU_Detail.ContainsKey(key))
                            {
                                _pipeClient_CPU_Detail.Remove(key);
                            }

                            _pipeClient_CPU_Detail.Add(key, period);
                        }
                        // As in every CPU branch, the minimum covers all four CPU tables because
                        // they share _outputTimer_CPU.
                        miniumTimeTaskPeriod = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_CPU_Simple, _pipeClient_CPU_Detail, _pipeClient_CPU_POWER, _pipeClient_CPU_ARCH });
                    }
                    _bPM_CPU_Detail = true;

                    if (_bPM_CPU_Simple || _bPM_CPU_Detail || _bPM_CPU_POWER || _bPM_CPU_ARCH)
                    {
                        _outputTimer_CPU.Interval = miniumTimeTaskPeriod;
                        _outputTimer_CPU.Stop();
                        _outputTimer_CPU.Start();
                    }
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuPower)
                {
                    double miniumTimeTaskPeriod = 1000;
                    lock (Lock_CPU_POWER)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1ss
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_CPU_POWER.ContainsKey(key))
                            {
                                _pipeClient_CPU_POWER.Remove(key);
                            }

                            _pipeClient_CPU_POWER.Add(key, period);
                        }
                        // Power clients receive the same CPU dictionary as detail clients, so they
                        // share the timer and the minimum.
                        miniumTimeTaskPeriod = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_CPU_Simple, _pipeClient_CPU_Detail, _pipeClient_CPU_POWER, _pipeClient_CPU_ARCH });
                    }
                    _bPM_CPU_POWER = true;

                    if (_bPM_CPU_Simple || _bPM_CPU_Detail || _bPM_CPU_POWER || _bPM_CPU_ARCH)
                    {
                        _outputTimer_CPU.Interval = miniumTimeTaskPeriod;
                        _outputTimer_CPU.Stop();
                        _outputTimer_CPU.Start();
                    }
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuArch)
                {
                    double miniumTimeTaskPeriod = 1000;
                    lock (Lock_CPU_ARCH)
                    {
                        string key = string.Empty;
                        double period = 1000; //default set 1ss
                        Parsing(revMsg.SendParameter.ToString(), ref key, ref period);
                        if (!key.Equals(string.Empty))
                        {
                            if (_pipeClient_CPU_ARCH.ContainsKey(key))
                            {
                                _pipeClient_CPU_ARCH.Remove(key);
                            }

                            _pipeClient_CPU_ARCH.Add(key, period);
                        }
                        // Arch clients share the CPU timer too, so this minimum also spans all
                        // four CPU tables.
                        miniumTimeTaskPeriod = GetMinimumPeriod(new List<Dictionary<string, double>> { _pipeClient_CPU_Simple, _pipeClient_CPU_Detail, _pipeClient_CPU_POWER, _pipeClient_CPU_ARCH });
                    }
                    _bPM_CPU_ARCH = true;

                    if (_bPM_CPU_Simple || _bPM_CPU_Detail || _bPM_CPU_POWER || _bPM_CPU_ARCH)
                    {
                        _outputTimer_CPU.Interval = miniumTimeTaskPeriod;
                        _outputTimer_CPU.Stop();
                        _outputTimer_CPU.Start();
                    }
                }
            });
        }

        /// <summary>
        /// Removes a subscriber. The FuncType values are the same Register events used for
        /// registration. SendParameter is used whole as the key, without Parsing, so a client
        /// stored as Name after sending Name+period500 must send just Name. Unknown names are
        /// ignored. No timer is touched here: once a flag drops to false, that category's next tick
        /// finds nothing to do and does not rearm.
        /// </summary>
        public void ReceiveMsg_Degegistration(object obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                PerseusRevMsg revMsg = (PerseusRevMsg)obj;
                this.LogInfo($"ReceiveMsg_Degegistration: {revMsg.FuncType} , {revMsg.SendParameter.ToString()}", "ReceiveMsg_Degegistration");
                // Clearing the GPU simple flag alone does not stop the GPU timer while detail
                // clients remain, because the handler rearms whenever either GPU flag is set.
                if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterGpuSimple)
                {
                    lock (Lock_GPU_Simple)
                    {
                        // Removal is by exact key match, so a name differing in case or spacing is
                        // left in the table.
                        if (_pipeClient_GPU.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_GPU.Remove(revMsg.SendParameter.ToString());
                        }
                    }

                    // Adjust the PerformanceMonitoring mode
                    _bPM_GPU_Simple = _pipeClient_GPU.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterGpuDetail)
                {
                    lock (Lock_GPU_Detail)
                    {
                        if (_pipeClient_GPU_Detail.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_GPU_Detail.Remove(revMsg.SendParameter.ToString());
                        }
                    }

                    // Adjust the PerformanceMonitoring mode
                    _bPM_GPU_Detail = _pipeClient_GPU_Detail.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterFanRedbug)
                {
                    // The fan loop stops once this table is empty, because its handler rearms only
                    // while the flag is set.
                    lock (Lock_Fan_NB)
                    {
                        if (_pipeClient_Fan_NB.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_Fan_NB.Remove(revMsg.SendParameter.ToString());
                        }
                    }
                    // Adjust the PerformanceMonitoring mode
                    _bPM_Fan_NB = _pipeClient_Fan_NB.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterFanDesktop)
                {
                    lock (Lock_Fan_DT)
                    {
                        if (_pipeClient_Fan_DT.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_Fan_DT.Remove(revMsg.SendParameter.ToString());
                        }
                    }
                    // Adjust the PerformanceMonitoring mode
                    _bPM_Fan_DT = _pipeClient_Fan_DT.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterIrTempNotebook)
                {
                    lock (Lock_Ir_Temp_NB)
                    {
                        if (_pipeClient_Ir_Temp_NB.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_Ir_Temp_NB.Remove(revMsg.SendParameter.ToString());
                        }
                    }
                    // Adjust the PerformanceMonitoring mode
                    _bPM_Ir_Temp_NB = _pipeClient_Ir_Temp_NB.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterAmbientTempDesktop)
                {
                    lock (Lock_Ambient_Temp_DT)
                    {
                        if (_pipeClient_Ambient_Temp_DT.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_Ambient_Temp_DT.Remove(revMsg.SendParameter.ToString());
                        }
                    }
                    // Adjust the PerformanceMonitoring mode
                    _bPM_Ambient_Temp_DT = _pipeClient_Ambient_Temp_DT.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterNet)
                {
                    // The network loop ends after its next tick once no network client remains.
                    lock (Lock_NET_Simple)
                    {
                        if (_pipeClient_NET_Simple.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_NET_Simple.Remove(revMsg.SendParameter.ToString());
                        }
                    }
                    // Adjust the PerformanceMonitoring mode
                    _bPM_NET_Simple = _pipeClient_NET_Simple.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuSimple)
                {
                    lock (Lock_CPU_Simple)
                    {
                        if (_pipeClient_CPU_Simple.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_CPU_Simple.Remove(revMsg.SendParameter.ToString());
                        }
                    }

                    // Adjust the PerformanceMonitoring mode
                    _bPM_CPU_Simple = _pipeClient_CPU_Simple.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuDetail)
                {
                    lock (Lock_CPU_Detail)
                    {
                        if (_pipeClient_CPU_Detail.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_CPU_Detail.Remove(revMsg.SendParameter.ToString());
                        }
                    }

                    // Adjust the PerformanceMonitoring mode
                    _bPM_CPU_Detail = _pipeClient_CPU_Detail.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuPower)
                {
                    lock (Lock_CPU_POWER)
                    {
                        if (_pipeClient_CPU_POWER.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_CPU_POWER.Remove(revMsg.SendParameter.ToString());
                        }
                    }

                    // Adjust the PerformanceMonitoring mode
                    _bPM_CPU_POWER = _pipeClient_CPU_POWER.Count > 0 ? true : false;
                }
                else if (revMsg.FuncType == (int)ePerfMonitorPipeEvent.RegisterCpuArch)
                {
                    lock (Lock_CPU_ARCH)
                    {
                        if (_pipeClient_CPU_ARCH.ContainsKey(revMsg.SendParameter.ToString()))
                        {
                            _pipeClient_CPU_ARCH.Remove(revMsg.SendParameter.ToString());
                        }
                    }

                    // Adjust the PerformanceMonitoring mode
                    _bPM_CPU_ARCH = _pipeClient_CPU_ARCH.Count > 0 ? true : false;
                }
            });
        }

        /// <summary>
        /// Typed wrappers around Broadcast. Each one casts obj to its report type and serializes it
        /// to JSON with Newtonsoft, or sends an empty string when obj is null. An object of another
        /// type throws InvalidCastException on the caller's thread, before any task is queued.
        /// </summary>
        private static void Broadcast_PerformanceMonitorData_Simple(string clientID, int cmd, object obj = null, int waiting = 50)
        {
            string input = obj == null ? string.Empty : JsonConvert.SerializeObject((PerformanceMonitorData_Simple)obj);

            Broadcast(clientID, cmd, input, waiting);
        }

        /// <summary>
        /// Detail reports carry a list of name-to-value dictionaries, which serialize as a JSON
        /// array of objects.
        /// </summary>
        private static void Broadcast_PerformanceMonitorData_Detail(string clientID, int cmd, object obj = null, int waiting = 50)
        {
            string input = obj == null ? string.Empty : JsonConvert.SerializeObject((PerformanceMonitorData_Detail)obj);

            Broadcast(clientID, cmd, input, waiting);
        }

        /// <summary>
        /// Fan reports carry either FanSpeed or FanSpeedList, depending on which fan handler filled
        /// them.
        /// </summary>
        private static void Broadcast_PerformanceMonitorData_Fan(string clientID, int cmd, object obj = null, int waiting = 50)
        {
            string input = obj == null ? string.Empty : JsonConvert.SerializeObject((PerformanceMonitorData_Fan)obj);

            Broadcast(clientID, cmd, input, waiting);
        }

        /// <summary>
        /// Used for both the temperature and the ambient reports; only the event id passed by the
        /// caller differs.
        /// </summary>
        private static void Broadcast_PerformanceMonitorData_Temp(string clientID, int cmd, object obj = null, int waiting = 50)
        {
            string input = obj == null ? string.Empty : JsonConvert.SerializeObject((PerformanceMonitorData_Temp)obj);

            Broadcast(clientID, cmd, input, waiting);
        }

        /// <summary>
        /// Network reports carry the upload and download values already divided by 1024 in the
        /// network handler.
        /// </summary>
        private static void Broadcast_PerformanceMonitorData_Net(string clientID, int cmd, object obj = null, int waiting = 50)
        {
            string input = obj == null ? string.Empty : JsonConvert.SerializeObject((PerformanceMonitorData_Net)obj);

            Broadcast(clientID, cmd, input, waiting);
        }

        /// <summary>
        /// Sends one message to one client pipe without blocking the caller, because the work runs
        /// on a pool task that nobody awaits. The cmd value becomes FuncType and the JSON text
        /// becomes SendParameter.
        /// </summary>
        private static void Broadcast(string clientID, int cmd, string input, int waiting = 50)
        {
            Task.Run(async () =>
            {
                // A new client object is made for every send; nothing is reused between ticks.
                var client = new PipeClientV3(clientID);

                // If the client's server is not up, nothing is sent. A client that disappears
                // without deregistering is therefore skipped silently on every tick while its
                // entry stays in the table.
                if (client.IsServerExist())
                {
                    var perseusRevMsg = new PerseusRevMsg
                    {
                        FuncType = cmd,
                        SendParameter = input
                    };

                    await client.SendMsgAsync(perseusRevMsg);
                    // The delay holds only this pool task, by waiting milliseconds (50 by
                    // default); the timer handler that queued it has already moved on.
                    await Task.Delay(waiting);
                }
            }).ConfigureAwait(false);
        }

        //Parsing input message to client id and task period
        private static void Parsing(string input, ref string name, ref double period)
        {
            try
            {
                // Everything before the first +period becomes the name and everything after it
                // must parse as a double. +period500 with nothing in front yields an empty name,
                // which the caller ignores.
                if (input.Contains("+period"))
                {
                    name = input.Remove(input.IndexOf("+period"));
                    string periodString = input.Remove(0, input.IndexOf("+period") + "+period".Length);
                    period = Convert.ToDouble(periodString);
                }
                else
                {
                    name = input;
                }
            }
            catch
            {
            }
        }

        //Get minimum period
        private static double GetMinimumPeriod(List<Dictionary<string, double>> inputDics)
        {
            // Starts at int.MaxValue - 1, which is 2147483646. When every table is empty that
            // value is returned, and as a timer interval in milliseconds it is roughly 24.8 days.
            double period = int.MaxValue - 1;
            try
            {
                // Otherwise the smallest stored period across all the tables wins. For example,
                // tables {a:1000} and {b:250, c:500} give 250.
                if (inputDics.Count > 0)
                {
                    foreach (Dictionary<string, double> dic in inputDics)
                    {
                        if (dic.Count > 0)
                        {
                            foreach (KeyValuePair<string, double> pair in dic)
                            {
                                if (pair.Value < period)
                                {
                                    period = pair.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // If enumeration throws, the catch returns whatever minimum had been reached so far.
            return period;
        }

        /// <summary>
        /// GPU tick, serving both simple and detail clients. It reads every GPU sensor dictionary
        /// once and publishes the discrete GPU temperature and load to OmenHsaClient. It then
        /// builds a formatted simple report if simple clients exist and a raw detail report if
        /// detail clients exist, and rearms. When neither flag is set, or the service is stopping,
        /// it returns without Start, ending the loop until the next registration.
        /// </summary>
        private static void OnOutputTimedEvent_GPU(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_GPU_Simple || _bPM_GPU_Detail)
                {
                    // The handler treats each dictionary in this list as one device's readings and
                    // identifies a device by its key that starts with GPU_NAME.
                    List<Dictionary<string, double>> gpuDics = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU.Status.GPUStatus.Update();
                    // -1 means no reading. These stay -1 unless the first named device is discrete
                    // and carries the matching key.
                    int gpuTemperatureInt = -1;
                    int gpuUsageInt = -1;
                    double gpuTemperatureRaw = -1;

                    if (gpuDics.Count > 0)
                    {
                        // The shared GPU.Status._gpuInfoDic is replaced only when the sample is
                        // non-empty, so an empty sample leaves the previous readings in place.
                        IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU.Status._gpuInfoDic = gpuDics;

                        foreach (Dictionary<string, double> dic in gpuDics)
                        {
                            // Only the first dictionary with a GPU_NAME key is examined; the loop
                            // breaks after it whether or not that device is discrete.
                            // HardwareInfo.IsDiscreteGPU receives the matching key.
                            var devieName = dic.FirstOrDefault(x => x.Key.StartsWith("GPU_NAME"));

                            if (!string.IsNullOrEmpty(devieName.Key))
                            {
                                if (dic.ContainsKey("GPU_TEMP_CORE") && HardwareInfo.IsDiscreteGPU(devieName.Key))  // get dGPU core temperature
                                {
                                    var gpuTemperatureCore = dic.FirstOrDefault(x => x.Key.StartsWith("GPU_TEMP_CORE"));
                                    gpuTemperatureRaw = gpuTemperatureCore.Value;
                                    // The temperature is rounded up for display and state, so 45.2
                                    // becomes 46. The unrounded value stays in gpuTemperatureRaw
                                    // for OmenHsaClient and TemperatureRawDouble.
                                    gpuTemperatureInt = (int)Math.Ceiling(gpuTemperatureRaw);
                                }

                                if (dic.ContainsKey("GPU_LOAD_CORE") && HardwareInfo.IsDiscreteGPU(devieName.Key)) // get dGPU load
                                {
                                    var gpuLoadCore = dic.FirstOrDefault(x => x.Key.StartsWith("GPU_LOAD_CORE"));
                                    // The load is rounded up the same way, so 12.1 becomes 13.
                                    gpuUsageInt = (int)Math.Ceiling(gpuLoadCore.Value);
                                }
                                break;
                            }                            
                        }
                    }

                    // Written on every tick, so -1 replaces an earlier value whenever this sample
                    // had no discrete GPU reading.
                    OmenHsaClient.GPUTemperature = gpuTemperatureRaw;
                    OmenHsaClient.GPUUsage = gpuUsageInt;

                    if (_bPM_GPU_Simple)
                    {
                        PerformanceMonitorData_Simple gpu = new PerformanceMonitorData_Simple();

                        // A GPU with neither a positive load nor a positive temperature is
                        // reported as inactive with placeholders. For example, load 0 with
                        // temperature -1 gives BInactive true. If either value is positive the
                        // report is active, and a non-positive part shows as -- or as a literal 0
                        // percent.
                        if (gpuUsageInt <= 0 && gpuTemperatureInt <= 0)
                        {
                            // Mark it as INACTIVE
                            gpu.BInactive = true;
                            gpu.UsageInt = -1;
                            gpu.UsageString = "--%";
                            gpu.TemperatureInt = -1;
                            gpu.TemperatureString = "--";
                            gpu.TemperatureState = Enums.TemperatureState.Normal;
                            gpu.TemperatureRawDouble = -1;
                        }
                        else
                        {
                            gpu.BInactive = false;
                            gpu.UsageInt = gpuUsageInt;
                            // A load of 0 in an active report still prints as a number; only -1
                            // prints as --%.
                            gpu.UsageString = gpuUsageInt >= 0 ? $"{gpuUsageInt}{Resources.Text_Percent_Sign}" : "--%";
                            gpu.TemperatureInt = gpuTemperatureInt;
                            gpu.TemperatureRawDouble = gpuTemperatureRaw;
                            if (gpuTemperatureInt > 0)
                            {
                                if (_temperatureUnit == Enums.TemperatureUnit.F)
                                {
                                    // The Fahrenheit conversion uses the Celsius value after
                                    // rounding up, not the raw reading.
                                    int fahrenheit = SystemPerformanceHelper.ConvertCtoF(gpuTemperatureInt);
                                    gpu.TemperatureString = $"{fahrenheit}{Resources.Text_Temperature_Unit_F}";
                                }
                                else
                                {
                                    gpu.TemperatureString = $"{gpuTemperatureInt}{Resources.Text_Temperature_Unit}";
                                }
                            }
                            else
                            {
                                gpu.TemperatureString = $"--";
                            }
                            // The state is computed from the rounded Celsius value and the device
                            // class, Desktop or Notebook, taken from DeviceModel.IsDesktop.
                            gpu.TemperatureState = SystemPerformanceHelper.GetGpuTemperatureState(DeviceModel.IsDesktop ? "Desktop" : "Notebook", gpuTemperatureInt);
                        }
                        lock (Lock_GPU_Simple)
                        {
                            foreach (KeyValuePair<string, double> pair in _pipeClient_GPU)
                            {
                                // Clients whose key starts with
                                // GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME are not sent
                                // anything over a pipe. Their data goes to AiDataCollector
                                // in-process, once for each such key.
                                if (pair.Key.StartsWith(GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME))
                                {
                                    AiDataCollector.UpdateGpuInfo(gpu.UsageInt, gpu.TemperatureInt);
                                }
                                else
                                {
                                    Broadcast_PerformanceMonitorData_Simple(pair.Key, (int)ePerfMonitorPipeEvent.ReportGpuSimple, gpu);
                                }
                            }
                        }
                    }
                    // Detail clients get data whenever they are subscribed, even if the simple
                    // report marked the GPU inactive.
                    if (_bPM_GPU_Detail)
                    {
                        PerformanceMonitorData_Detail details = new PerformanceMonitorData_Detail();
                        details.Data = new List<Dictionary<string, double>>();
                        // Detail clients receive every GPU dictionary from this sample, not just
                        // the first named device.
                        details.Data.AddRange(gpuDics.ToList());

                        lock (Lock_GPU_Detail)
                        {
                            foreach (KeyValuePair<string, double> pair in _pipeClient_GPU_Detail)
                            {
                                Broadcast_PerformanceMonitorData_Detail(pair.Key, (int)ePerfMonitorPipeEvent.ReportGpuDetail, details);
                            }
                        }
                    }
                    // Rearms the one-shot timer. This line is reached only when a GPU flag was set
                    // at the start of the tick.
                    _outputTimer_GPU.Start();
                }
            }
        }

        /// <summary>
        /// CPU tick, shared by the simple, detail, power and arch reports. One _cpuStatus.Update
        /// call, given the four flags, yields the dictionary that feeds every report. Simple
        /// clients get a smoothed, formatted summary, while detail, power and arch clients all get
        /// the same raw dictionary under different event ids. The method either rearms and returns,
        /// or falls through to clear the temperature history.
        /// </summary>
        private static void OnOutputTimedEvent_CPU(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_CPU_Simple || _bPM_CPU_Detail || _bPM_CPU_POWER || _bPM_CPU_ARCH)// To avoid unnecessary resource usage
                {
                    // Only the first dictionary from the sampler is used for every CPU report on
                    // this tick.
                    Dictionary<string, double> cpuDic = _cpuStatus.Update(_bPM_CPU_Simple, _bPM_CPU_Detail, _bPM_CPU_POWER, _bPM_CPU_ARCH).FirstOrDefault();

                    if (_bPM_CPU_Simple)
                    {
                        int temperature = -1;
                        int usage = -1;
                        PerformanceMonitorData_Simple cpu = new PerformanceMonitorData_Simple();
                        cpu.BInactive = false;
                        // Defaults used when CPU_LOAD_ALL conversion throws: the usage then reads
                        // -1 with the --% placeholder.
                        cpu.UsageInt = -1;
                        cpu.UsageString = $"--%";

                        if (cpuDic.ContainsKey("CPU_LOAD_ALL"))
                        {
                            KeyValuePair<string, double> u = cpuDic.FirstOrDefault(x => x.Key.Equals("CPU_LOAD_ALL"));
                            try
                            {
                                if (u.Value != double.NaN)
                                {
                                    // Convert.ToInt32 rounds to the nearest integer with ties to
                                    // even, so 42.5 becomes 42 and 43.5 becomes 44.
                                    usage = Convert.ToInt32(u.Value);
                                    cpu.UsageInt = usage;
                                    cpu.UsageString = $"{usage}{Resources.Text_Percent_Sign}";
                                }
                                else
                                {
                                    cpu.UsageInt = -1;
                                    cpu.UsageString = $"--%";
                                }
                            }
                            catch
                            {
                            }
                        }
                        else //OSA or EC
                        {
                            // Without CPU_LOAD_ALL in the sample, the usage comes from
                            // OmenHsaClient.GetCpuUsage instead.
                            usage = Convert.ToInt32(OmenHsaClient.GetCpuUsage());
                            cpu.UsageInt = usage;
                            cpu.UsageString = $"{usage}{Resources.Text_Percent_Sign}";
                        }

                        if (cpuDic.ContainsKey("CPU_TEMP_PACKAGE"))
                        {
                            KeyValuePair<string, double> t = cpuDic.FirstOrDefault(x => x.Key.Equals("CPU_TEMP_PACKAGE"));
                            double original_cpu_temperature = t.Value; // Fan control using the raw data

                            // Asymmetric smoothing of the displayed temperature. With no usable
                            // history (below 10, including the -1 reset value), the reading is
                            // scaled to four fifths, so 80 gives 64. A rise moves only a tenth of
                            // the way: history 64 and reading 90 give 66.6. A fall moves nine
                            // tenths of the way: history 66.6 and reading 50 give 51.66. The shown
                            // value climbs slowly and drops quickly.
                            if (_cpu_temperature_last == -1 || _cpu_temperature_last < 10)
                            {
                                _cpu_temperature_last = original_cpu_temperature * 4 / 5;
                            }
                            else if (original_cpu_temperature > _cpu_temperature_last)
                            {
                                _cpu_temperature_last = (_cpu_temperature_last * 9 + original_cpu_temperature)/ 10;
                            }
                            else
                            {
                                _cpu_temperature_last = (_cpu_temperature_last + original_cpu_temperature * 9) / 10;
                            }
                            // TemperatureInt carries the smoothed, rounded value (66.6 becomes
                            // 67), while TemperatureRawDouble keeps the unsmoothed reading.
                            temperature = Convert.ToInt32(_cpu_temperature_last);
                            cpu.TemperatureInt = temperature;
                            cpu.TemperatureRawDouble = original_cpu_temperature;
                            
                        }
                        else // OSA or EC
                        {
                            // When the sample has no CPU_TEMP_PACKAGE, the temperature comes from
                            // OmenHsaClient.GetCpuTemperature, and this timer thread blocks until
                            // the call finishes. A null or -1 result leaves the temperature at -1.
                            // This path skips the smoothing, and the raw field receives the same
                            // rounded integer.
                            double? ecTemperatureDouble = Task.Run(() => OmenHsaClient.GetCpuTemperature()).ConfigureAwait(false).GetAwaiter().GetResult();
                            if (ecTemperatureDouble != null && ecTemperatureDouble != -1)
                            {
                                temperature = Convert.ToInt32(ecTemperatureDouble);
                            }
                            cpu.TemperatureInt = temperature;
                            cpu.TemperatureRawDouble = temperature;
                        }
                        
                        // -1 is the only value treated as missing here; any other reading,
                        // including 0, is formatted in the configured unit.
                        if (temperature != -1)
                        {
                            if (_temperatureUnit == Enums.TemperatureUnit.F)
                            {
                                int fahrenheit = SystemPerformanceHelper.ConvertCtoF(temperature);
                                cpu.TemperatureString = $"{fahrenheit}{Resources.Text_Temperature_Unit_F}";
                            }
                            else
                            {
                                cpu.TemperatureString = $"{temperature}{Resources.Text_Temperature_Unit}";
                            }
                        }
                        else
                        {
                            cpu.TemperatureString = "--";
                        }

                        // The state comes from DeviceModel, using the CPU name and the integer
                        // shown to the user, with -1 passed through unchanged.
                        cpu.TemperatureState = DeviceModel.GetCpuTemperatureState(HardwareInfo.CpuName, temperature);

                        // The lock is held for the whole loop. Each Broadcast only queues a task,
                        // so registrations for this category wait only briefly.
                        lock (Lock_CPU_Simple)
                        {
                            foreach (KeyValuePair<string, double> pair in _pipeClient_CPU_Simple)
                            {
                                // Matching keys feed AiDataCollector directly, so those clients
                                // are never sent anything over a pipe.
                                if (pair.Key.StartsWith(GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME))
                                {
                                    AiDataCollector.UpdateCpuInfo(cpu.UsageInt, cpu.TemperatureInt);
                                }
                                else
                                {
                                    Broadcast_PerformanceMonitorData_Simple(pair.Key, (int)ePerfMonitorPipeEvent.ReportCpuSimple, cpu);
                                }
                            }
                        }
                    }


                    // Detail, power and arch clients all receive the same one-dictionary report;
                    // only the event id differs.
                    if (_bPM_CPU_Detail || _bPM_CPU_POWER || _bPM_CPU_ARCH)
                    {
                        PerformanceMonitorData_Detail details = new PerformanceMonitorData_Detail();
                        details.Data = new List<Dictionary<string, double>>();
                        details.Data.Add(cpuDic);
                        if (_bPM_CPU_Detail)
                        {
                            lock (Lock_CPU_Detail)
                            {
                                foreach (KeyValuePair<string, double> pair in _pipeClient_CPU_Detail)
                                {
                                    Broadcast_PerformanceMonitorData_Detail(pair.Key, (int)ePerfMonitorPipeEvent.ReportCpuDetail, details);
                                }
                            }
                        }
                        if (_bPM_CPU_POWER)
                        {
                            lock (Lock_CPU_POWER)
                            {
                                foreach (KeyValuePair<string, double> pair in _pipeClient_CPU_POWER)
                                {
                                    Broadcast_PerformanceMonitorData_Detail(pair.Key, (int)ePerfMonitorPipeEvent.ReportCpuPower, details);
                                }
                            }
                        }
                        if (_bPM_CPU_ARCH)
                        {
                            lock (Lock_CPU_ARCH)
                            {
                                foreach (KeyValuePair<string, double> pair in _pipeClient_CPU_ARCH)
                                {
                                    Broadcast_PerformanceMonitorData_Detail(pair.Key, (int)ePerfMonitorPipeEvent.ReportCpuArch, details);
                                }
                            }
                        }
                    }

                    // && binds tighter than ||, so this reads as (detail subscribed and no
                    // CPU_CLOCK_CORE2 key) or a CPU_RE_INITIALIZATION key present. The fresh
                    // sampler is swapped in after this tick's reports are queued and serves the
                    // next tick.
                    if (_bPM_CPU_Detail && !cpuDic.ContainsKey("CPU_CLOCK_CORE2") || cpuDic.ContainsKey("CPU_RE_INITIALIZATION")) //Workaround for CPU state error.
                    {
                        _cpuStatus = new IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CPU.Status();
                    }

                    // Rearms and returns, which skips the history reset below.
                    _outputTimer_CPU.Start();
                    return;
                }
            }

            // Reached only when the service is stopping or no CPU flag is set. Clearing the
            // history makes the next subscription start again from the four-fifths seed.
            _cpu_temperature_last = -1;
        }

        /// <summary>
        /// Network tick. Sampling and broadcasting run in a pool task that is not awaited, and the
        /// timer is rearmed right away, so the next countdown starts when the task is launched
        /// rather than when it ends.
        /// </summary>
        private static void OnOutputTimedEvent_NET(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_NET_Simple)
                {
                    var perfData = new PerformanceMonitorData_Net();

                    // Zero is reported unless the sampler returns exactly two values, which are
                    // read as upload first and download second.
                    Double downloadSpeed = 0;
                    Double uploadSpeed = 0;
                    Task.Run(async () =>
                    {
                        // Passes the current address-change flag to the sampler; this task clears
                        // the flag once its broadcasts are queued.
                        List<double> speeds = await SystemPerformanceHelper.SamplingNetworkSpeedAsync(_networkChanged).ConfigureAwait(false);
                        if (speeds.Count == 2)
                        {
                            uploadSpeed = speeds[0];
                            downloadSpeed = speeds[1];
                        }
                        // Both speeds are divided by 1024 before sending, so 2048 becomes 2.
                        perfData.UploadDouble = uploadSpeed / 1024;
                        perfData.DownloadDouble = downloadSpeed/ 1024;

                        // The clients are read when the task runs, so a client that registered
                        // after the tick started is included.
                        lock (Lock_NET_Simple)
                        {
                            foreach (KeyValuePair<string, double> pair in _pipeClient_NET_Simple)
                            {
                                // Matching keys go to AiDataCollector with the already divided
                                // values instead of a pipe.
                                if (pair.Key.StartsWith(GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME))
                                {
                                    AiDataCollector.UpdateNetworkInfo(perfData.UploadDouble, perfData.DownloadDouble);
                                }
                                else
                                {
                                    Broadcast_PerformanceMonitorData_Net(pair.Key, (int)ePerfMonitorPipeEvent.ReportNet, perfData);
                                }
                            }
                        }

                        _networkChanged = false;
                    });
                    // Rearmed unconditionally once the flag was set at tick start, independent of
                    // how long the sampling task takes.
                    _outputTimer_NET.Start();
                }
            }
        }

        /// <summary>
        /// Fan tick for _pipeClient_Fan_NB clients. It blocks on GetFanLevel and sends only the
        /// first value of the result as FanSpeed, which is 0 when the result is empty because that
        /// is the byte default. It rearms while the flag stays set.
        /// </summary>
        private static void OnOutputTimedEvent_FAN_NB(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_Fan_NB)
                {
                    // .Result blocks this timer thread until the fan level read completes; the
                    // countdown for the next tick starts only afterwards.
                    byte fanSpeedInt = SystemPerformanceHelper.GetFanLevel().Result.FirstOrDefault();
                    PerformanceMonitorData_Fan fanSpeed = new PerformanceMonitorData_Fan();
                    fanSpeed.FanSpeed = fanSpeedInt;

                    lock (Lock_Fan_NB)
                    {
                        foreach (KeyValuePair<string, double> pair in _pipeClient_Fan_NB)
                        {
                            Broadcast_PerformanceMonitorData_Fan(pair.Key, (int)ePerfMonitorPipeEvent.ReportFanRedbug, fanSpeed);
                        }
                    }
                    // Not reached when the flag is false, which ends this loop until a new
                    // registration restarts the timer.
                    _outputTimer_FAN_NB.Start();
                }
            }
        }

        /// <summary>
        /// Same loop for _pipeClient_Fan_DT clients, except that the whole list from DtGetFanLevel
        /// is sent as FanSpeedList.
        /// </summary>
        private static void OnOutputTimedEvent_FAN_DT(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_Fan_DT)
                {
                    // Blocks this timer thread on DtGetFanLevel; every client in the table
                    // receives the same list object.
                    List<int> fanSpeedInt = SystemPerformanceHelper.DtGetFanLevel().Result;
                    PerformanceMonitorData_Fan fanSpeed = new PerformanceMonitorData_Fan();
                    fanSpeed.FanSpeedList = fanSpeedInt;

                    lock (Lock_Fan_DT)
                    {
                        foreach (KeyValuePair<string, double> pair in _pipeClient_Fan_DT)
                        {
                            Broadcast_PerformanceMonitorData_Fan(pair.Key, (int)ePerfMonitorPipeEvent.ReportFanDesktop, fanSpeed);
                        }
                    }
                    _outputTimer_FAN_DT.Start();
                }
            }
        }

        /// <summary>
        /// Temperature tick for _pipeClient_Ir_Temp_NB clients. It reads one sensor value, formats
        /// it in the configured unit, sends it to every client and rearms while the flag stays set.
        /// </summary>
        private static void OnOutputTimedEvent_IR_TEMP_NB(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_Ir_Temp_NB)
                {
                    PerformanceMonitorData_Temp temp = new PerformanceMonitorData_Temp();
                    // A reading of -1 leaves TemperatureString unset, so clients receive -1 as the
                    // integer with no formatted string.
                    temp.TemperatureInt = SystemPerformanceHelper.GetIRSensorValue();
                    // Unlike the CPU path, no smoothing or rounding is applied here; the integer
                    // from GetIRSensorValue is sent as it is.
                    if (temp.TemperatureInt != -1)
                    {
                        if (_temperatureUnit == Enums.TemperatureUnit.F)
                        {
                            temp.TemperatureString = $"{SystemPerformanceHelper.ConvertCtoF(temp.TemperatureInt)}{Resources.Text_Temperature_Unit_F}";
                        }
                        else
                        {
                            temp.TemperatureString = $"{temp.TemperatureInt}{Resources.Text_Temperature_Unit}";
                        }
                    }
                    // Every client in the table gets the same report object on each tick.
                    lock (Lock_Ir_Temp_NB)
                    {
                        foreach (KeyValuePair<string, double> pair in _pipeClient_Ir_Temp_NB)
                        {
                            Broadcast_PerformanceMonitorData_Temp(pair.Key, (int)ePerfMonitorPipeEvent.ReportIrTempNotebook, temp);
                        }
                    }
                    _outputTimer_IR_TEMP_NB.Start();
                }
            }
        }

        /// <summary>
        /// Ambient temperature tick for _pipeClient_Ambient_Temp_DT clients. It follows the same
        /// pattern as the other temperature loop: one read, formatting unless the value is -1, a
        /// send to each client, then a rearm while the flag stays set.
        /// </summary>
        private static void OnOutputTimedEvent_AMBIENT_TEMP_DT(Object source, ElapsedEventArgs e)
        {
            if (_bProcessRunning)
            {
                if (_bPM_Ambient_Temp_DT)
                {
                    PerformanceMonitorData_Temp ambientTemp = new PerformanceMonitorData_Temp();
                    // Sent unchanged as an integer; the string is set only when the value is not
                    // -1.
                    ambientTemp.TemperatureInt = SystemPerformanceHelper.GetAmbientSensorValue();
                    if (ambientTemp.TemperatureInt != -1)
                    {
                        if (_temperatureUnit == Enums.TemperatureUnit.F)
                        {
                            ambientTemp.TemperatureString = $"{SystemPerformanceHelper.ConvertCtoF(ambientTemp.TemperatureInt)}{Resources.Text_Temperature_Unit_F}";
                        }
                        else
                        {
                            ambientTemp.TemperatureString = $"{ambientTemp.TemperatureInt}{Resources.Text_Temperature_Unit}";
                        }
                    }
                    lock (Lock_Ambient_Temp_DT)
                    {
                        foreach (KeyValuePair<string, double> pair in _pipeClient_Ambient_Temp_DT)
                        {
                            Broadcast_PerformanceMonitorData_Temp(pair.Key, (int)ePerfMonitorPipeEvent.ReportAmbientTempDesktop, ambientTemp);
                        }
                    }
                    _outputTimer_AMBIENT_TEMP_DT.Start();
                }
            }
        }

        /// <summary>
        /// Subscribed in Initial's background task and fires on any network address change. It only
        /// logs the event and sets the flag that the next network sample passes to the sampler.
        /// </summary>
        private static void AddressChangedCallback(object sender, EventArgs e)
        {
            OMENEventSource.Log.Info($"[PerformanceMonitorBg] AddressChangedCallback()");
            // Stays true until a network task finishes broadcasting, so several changes before
            // then collapse into one flagged sample.
            _networkChanged = true;
        }
    }
}
