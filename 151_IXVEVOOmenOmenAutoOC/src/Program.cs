/*
 * Entry point of the auto-overclocking process. Main starts logging, records the CPU name,
 * connects the UI pipe and then requires exactly one argument. For "Undervolting" it seeds the
 * saved settings if needed and runs the tuner with the GUI shown. For any other argument it
 * replays previously saved arguments, if there are any, through ProcessCommands before running.
 * Afterwards it removes the screensaver registration and, for algorithm versions up to V11, blocks
 * on the monitor and dynamic-adjustment threads; the remaining methods signal the GUI over the
 * pipe or serve as test routines.
 */
using System;
using System.Diagnostics;
using System.Threading;

using System.ServiceProcess;
using Microsoft.Win32.TaskScheduler;
using System.Security.Principal;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger.APIs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Model.Device;
using System.Management;

namespace IXVEVO.Omen.OmenAutoOC
{
    class Program
    {
        private const string TaskName = "IXVEVO OMEN AUTO-OC Task";
        private const string TaskNameGui = "IXVEVO OMEN AUTO-OC UI Task";
        private const string FromTaskScheduler = "TaskScheduler";
        /// <summary>
        /// Shared by Main, DismissGuiWindow and the test path. Its uninstall calls run on both the
        /// success path and the exception path.
        /// </summary>
        private static ScreenSaver _screenSaver = new ScreenSaver();

        private static void Main(string[] args)
        {
            try
            {
                InitializeOmenLog();
                OMENEventSource.Log.Info("GetCPUInfo(): " + GetCPUInfo());
                UIHelper.Connect();//init pipe
                // Zero or several arguments end the run here, after the pipe connect but before
                // any tuning, GUI message or screensaver cleanup.
                if (args.Length != 1)
                {
                    OMENEventSource.Log.Info("Launched without [args].");
                    return;
                }
                OMENEventSource.Log.Info("Read args from registry");
                AutoOverclocking autoOc = new AutoOverclocking();
                OMENEventSource.Log.Info("Launched args [" + args[0] + "] ");
                autoOc.Init(args[0]);
                // Read before the branch: the undervolting path only inspects the saved set, while
                // the other path consumes it.
                string[] arrSavedArgs = autoOc.AutoOcSettings.ReadArgs();
                if (args[0].Equals("Undervolting"))
                {
                    // Seeds the store when nothing is saved, or when the first saved token is not
                    // -underVoltageOffset.
                    if (arrSavedArgs == null || !arrSavedArgs[0].Equals("-underVoltageOffset"))
                    {
                        autoOc.AutoOcSettings.WriteArgs("Initial registry");
                    }
                    // This init packet is sent before the OC_Start packet from ShowGuiWindow.
                    UIHelper.SendMessage(new PipePacket { CommandType = PipeCommandType.Init_Undervolting });
                    ShowGuiWindow();
                    autoOc.Start();
                    DismissGuiWindow();
                }
                else
                {
                    // With nothing saved, no tuning runs and no GUI is shown, but the cleanup and
                    // background threads below still run.
                    if (arrSavedArgs != null)
                    {
                        ShowGuiWindow();
                        // Deleted before replay, so the saved set is consumed even if
                        // ProcessCommands or Start throws.
                        autoOc.AutoOcSettings.DeleteArgs();
                        autoOc.ProcessCommands(arrSavedArgs);
                        autoOc.Start();
                        DismissGuiWindow();
                    }
                }
                _screenSaver.UninstallReg();
                OMENEventSource.Log.Info("The OC was finished...");
                // For V10 and V11 this call blocks on a monitor loop that has no exit. The log
                // line below is therefore reached only when the call returns early for later
                // versions.
                StartBackgroundThreads(autoOc.GetDynamicAdjustmentThread());
                OMENEventSource.Log.Info("\n ---------- the Auto-OC program exits. \n");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Exception: " + ex.Message);
                // Logs at most two levels of inner exceptions; anything deeper is not logged.
                if (ex.InnerException != null)
                {
                    OMENEventSource.Log.Error("Inner Exception: " + ex.InnerException.Message);

                    if (ex.InnerException.InnerException != null)
                    {
                        OMENEventSource.Log.Error("Inner 2 Exception: " + ex.InnerException.InnerException.Message);
                    }
                }
                // Dismissal uninstalls the screensaver, and UninstallReg then repeats the success
                // path's registry cleanup.
                DismissGuiWindow();
                _screenSaver.UninstallReg();
            }
        }
        /// <summary>
        /// With no suffix the file is OmenAutoOC_.log; a suffix of "x" gives OmenAutoOC_x_.log.
        /// </summary>
        private static void InitializeOmenLog(string suffix=null)
        {
            string logFileName = "OmenAutoOC_.log";

            if (suffix != null)
            {
                logFileName = $"OmenAutoOC_{suffix}_.log";
            }


            OMENLogConfig.Instance.StartTracing(OMENTrace.Log, OmenAutoOcConsts.AppLocalDir, "HPOMEN", logFileName, 30, false);
            OMENEventSource.Log.Info("OmenAutoOC log Start");
        }

        #region "Overclocking"
        /// <summary>
        /// Samples CPU temperature every 500 ms. On every 60th pass, roughly every 30 s plus call
        /// time, it checks the ambient warning, raises a thermal warning if one is due and resets
        /// the helper's parameters. It never returns.
        /// </summary>
        static void ThreadMonitorAmbientTemperature(object state)
        {
            Int32 iThreadCoolingTime = 0;
            OMENEventSource.Log.Info("enter ThreadMonitorAmbientTemperature()");
            IntelXTUHelper.ResetParameters();
            while (true)
            {
                IntelXTUHelper.UpdateCpuTemperature();
                if (++iThreadCoolingTime == 60)
                {
                    if (IntelXTUHelper.AmbientTempretureWarning())
                    {
                        IntelXTUHelper.ThermalWarning();
                    }
                    IntelXTUHelper.ResetParameters();
                    iThreadCoolingTime = 0;
                }

                Thread.Sleep(500);
            }
        }
        #endregion

        #region "Function Calls"
        /// <summary>
        /// Returns the Name of the last Win32_Processor instance the WMI query yields, or an empty
        /// string if it yields none. When there are several processors, earlier names are
        /// overwritten.
        /// </summary>
        static string GetCPUInfo()
        {
            string cpuInfo = string.Empty;
            using (var mos = new ManagementObjectSearcher("select * from Win32_Processor"))
            {
                foreach (ManagementObject mObject in mos.Get())
                {
                    cpuInfo = mObject["Name"].ToString();
                }
            }

            return cpuInfo;
        }
        /// <summary>
        /// Kills every process with this name except the current one. An exception from Kill stops
        /// the loop.
        /// </summary>
        static void TerminateOldProcess(string name)
        {
            Process[] processes = Process.GetProcessesByName(name);
            foreach (Process oldProcess in processes)
            {
                if (oldProcess.Id != Process.GetCurrentProcess().Id)
                {
                    oldProcess.Kill();
                }
            }
        }

        static void ShowGuiWindow()
        {
            OMENEventSource.Log.Info("enter ShowGuiWindow()");
            UIHelper.SendMessage(new PipePacket { CommandType = PipeCommandType.OC_Start });
        }
        /// <summary>
        /// Uninstalls the screensaver, waits 3 ms and sends OC_END. It disconnects the pipe only
        /// when UIHelper.IsLogon is true; otherwise the pipe stays open.
        /// </summary>
        private static void DismissGuiWindow()
        {
            OMENEventSource.Log.Info("enter DismissGuiWindow()");
            _screenSaver.Uninstall();
            Thread.Sleep(3);
            UIHelper.SendMessage(new PipePacket { CommandType = PipeCommandType.OC_END });
            if (UIHelper.IsLogon)
            {
                UIHelper.Disconnect();
            }
        }
        #endregion
        /// <summary>
        /// Returns at once for V12, UndervoltingV0 and UndervoltingV1. Otherwise it starts the
        /// monitor as a background thread, starts the supplied thread and joins them in that order.
        /// The first Join waits as long as the monitor loop runs.
        /// </summary>
        private static void StartBackgroundThreads(Thread dynamicAdjustThread)
        {
            if (IntelXTUHelper.AlgoVer > AlgorithmVersion.V11)
            {
                return;
            }
            Thread monitorThread = null;
            
            monitorThread = new Thread(ThreadMonitorAmbientTemperature);
            monitorThread.IsBackground = true;
            monitorThread.Start();
            if (dynamicAdjustThread != null)
            {
                // Null means there is no dynamic adjustment. A thread that has already been
                // started makes Start throw ThreadStateException.
                dynamicAdjustThread.Start();
            }
            if (monitorThread != null)
            {
                OMENEventSource.Log.Info("monitorThread.IsAlive= " + monitorThread.IsAlive.ToString());
                if (monitorThread.IsAlive)
                {
                    monitorThread.Join();
                }
            }
            if (dynamicAdjustThread != null)
            {
                OMENEventSource.Log.Info("dynamicAdjustThread.IsAlive = " + dynamicAdjustThread.IsAlive.ToString());
                if (dynamicAdjustThread.IsAlive)
                {
                    dynamicAdjustThread.Join();
                }
            }
        }
        /// <summary>
        /// Sends a thermal toast packet every 10 s, indefinitely.
        /// </summary>
        static void TestThread(object state)
        {
            while (true)
            {
                UIHelper.SendMessage(new PipePacket { CommandType = PipeCommandType.Toast_Thermal });
                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// With no arguments it ends other OmenAutoOC processes, starts logging and installs the
        /// screensaver. With any argument it connects, shows the GUI, reports progress three times,
        /// dismisses the GUI, then runs TestThread and waits on it.
        /// </summary>
        static void TestScreensaver(string[] args)
        {
            AutoOverclocking autoOc = new AutoOverclocking();
            if (args.Length == 0)
            {
                TerminateOldProcess("OmenAutoOC");
                InitializeOmenLog();
                _screenSaver.Install();
            }
            else
            {
                InitializeOmenLog();
                UIHelper.Connect();
                ShowGuiWindow();

                int countdown = 3;
                // Post-decrement: the test sees 3, 2 and 1, so UpdateProgress receives 2, 1 and 0,
                // each paired with 2, 500 ms apart.
                while (countdown-- > 0)
                {
                    UIHelper.UpdateProgress(countdown, 2);
                    Thread.Sleep(500);
                }

                DismissGuiWindow();

                Thread alertThread = new Thread(TestThread);
                alertThread.IsBackground = true;
                alertThread.Start();
                // Blocks the caller indefinitely, because TestThread never returns.
                alertThread.Join();
            }
        }
    }
}
