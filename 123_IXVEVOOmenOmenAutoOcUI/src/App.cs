/*
 * Starts the overclock progress UI in hidden form, then picks a mode from each command-line
 * argument: "/d" (desktop) or "/s" (sign-in) opens a Communicator on a mode-specific pipe, and any
 * other argument shuts the dispatcher down. The HKCU "IsCrashed" value works as a run marker.
 * Desktop mode sets it to 1 after deciding how to launch, and closing the window or cancelling
 * resets it to 0. A 1 left over, together with a nonzero HKLM "IsAdjusted", makes the next desktop
 * start launch with "AutoOCCrashed". The window must exist before any Communicator is built,
 * because Communicator reads Application.Current.MainWindow and subscribes to its cancel event.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.OmenAutoOcUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Communicator also reaches this same window through Application.Current.MainWindow.
        /// </summary>
        private AutoOCProgressWindow _mainWindow;
        private Communicator _communicator;
        /// <summary>
        /// HKCU-backed settings holding the IsCrashed marker; assigned in OnStartup before any
        /// argument is handled.
        /// </summary>
        private AutoOcSettings _settingCrash;
        /// <summary>
        /// Created lazily and at most once, because StartMonitorTimer only builds it while the
        /// field is null.
        /// </summary>
        private System.Timers.Timer _timerMonitor;
    
        /// <summary>
        /// A suffix of "desktop" gives a log named "OmenAutoOcUI_desktop_.log"; each startup branch
        /// calls this first so its own entries are captured.
        /// </summary>
        private void InitializeOmenLog(string suffix)
        {
            string fileName = "OmenAutoOcUI_" + suffix + "_.log";
            OMENLogConfig.Instance.StartTracing(OMENTrace.Log, CommonConsts.AppLocalDir, "OGH", fileName);
            this.LogInfo("OmenAutoOcUI log Start");
        }
    
        /// <summary>
        /// Clearing the marker on close means a normally closed run is not seen as a crash on the
        /// next desktop start.
        /// </summary>
        private void AutoOCProgressWindow_Closing(object sender, CancelEventArgs e)
        {
            this.LogInfo("enter AutoOCProgressWindow_Closing()");
            if (_settingCrash != null)
            {  
                _settingCrash.WriteArgs(OmenAutoOcUIConsts.RegNameIsCrashed, 0, RegistryValueKind.DWord);
            }
        }
    
        /// <summary>
        /// Both App.OnCancel and later Communicator.OnCancel subscribe to CancelButtonClick;
        /// handlers run in subscription order, so the marker is cleared before the cancel packet is
        /// sent.
        /// </summary>
        private void CreateAutoOCProgressWindow()
        {
            _mainWindow = new AutoOCProgressWindow
            {
                Visibility = Visibility.Hidden
            };
    
            _mainWindow.Closing += AutoOCProgressWindow_Closing;
            _mainWindow.CancelButtonClick += OnCancel;
            Application.Current.MainWindow = _mainWindow;
        }
    
        /// <summary>
        /// Only when the UI culture differs from en-US is that culture copied to CurrentCulture as
        /// well; under en-US neither culture is touched.
        /// </summary>
        private void SetLanguage()
        {
            var defaultCi = new System.Globalization.CultureInfo("en-US");
            if (!defaultCi.Equals(Thread.CurrentThread.CurrentUICulture))
            {
                defaultCi = Thread.CurrentThread.CurrentUICulture;
    
                Thread.CurrentThread.CurrentCulture = defaultCi;
                Thread.CurrentThread.CurrentUICulture = defaultCi;
            }
        }
    
        /// <summary>
        /// A missing value reads as 0 and gives false. This must be read before OnStartup writes 1,
        /// or every desktop start would look like a crash.
        /// </summary>
        private bool CheckIfCrashed()
        {
            int isCrashed = _settingCrash.ReadArgs(OmenAutoOcUIConsts.RegNameIsCrashed);
            this.LogInfo("isCrashed = " + isCrashed);
            return isCrashed != 0;
        }

        /// <summary>
        /// The HKLM key is opened read-only; if it cannot be opened, ReadArgs returns 0 and this
        /// gives false.
        /// </summary>
        private bool CheckIfAdjusted()
        {
            // read the flag from the HKLM registry
            var settingCrashedCheck = new AutoOcSettings(Registry.LocalMachine);
            return settingCrashedCheck.ReadArgs("IsAdjusted") != 0;
        }

        /// <summary>
        /// Cancelling counts as a normal end of the run, so the marker goes back to 0.
        /// </summary>
        private void OnCancel()
        {
             this.LogInfo(string.Format("enter {0}: {1}()", this, nameof(OnCancel)));
             if (_settingCrash != null)
            {
                _settingCrash.WriteArgs(OmenAutoOcUIConsts.RegNameIsCrashed, 0, RegistryValueKind.DWord);
            }
        }
    
        /// <summary>
        /// Sets an interval of 60000 ms, one minute, with AutoReset, so Elapsed keeps firing on a
        /// thread-pool thread until it is stopped.
        /// </summary>
        private void StartMonitorTimer()
        {
            this.LogInfo("enter StartMonitorTimer()");
            if (_timerMonitor == null)
            {
                _timerMonitor = new System.Timers.Timer();
                _timerMonitor.Interval = 60000;
                _timerMonitor.Elapsed += OnTimedEvent;
                _timerMonitor.AutoReset = true;
                _timerMonitor.Enabled = true;
            }
        }
    
        /// <summary>
        /// Runs off the UI thread. Once the package is found missing, it asks the service to remove
        /// AutoOC and disposes the timer; the field stays non-null, so StartMonitorTimer will not
        /// recreate it.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (!Utility.IsUwpInstalled("AD2F1837.OMENCommandCenter"))
            {
                _communicator?.SendRemoveAutoOC();
                _timerMonitor.Stop();
                _timerMonitor.Dispose();
            }
        }
    
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            SetLanguage();
            CreateAutoOCProgressWindow();
            _settingCrash = new AutoOcSettings(Registry.CurrentUser);
    
            // Each argument is handled in turn; with no arguments none of the branches run.
            foreach (string sArg in e.Args)
            {
                string pipeName;
                switch (sArg)
                {
                    case "/d":  // Desktop
                        InitializeOmenLog("desktop");
                        pipeName = "AutoOcGuiPipeDesktop";
                        _communicator = new Communicator(pipeName);
                        _communicator.Start();
    
                        var arg = "AutoOC";
                        // Example: IsCrashed left at 1 by a run that was neither closed nor
                        // cancelled, with IsAdjusted = 1, selects "AutoOCCrashed".
                        if (CheckIfCrashed() && CheckIfAdjusted())
                        {
                            arg = "AutoOCCrashed";
                        }
                        {
                            _communicator.CheckIfLaunchOCC(arg);
                        }
    
                        // Written only after the crash check, so the check sees the previous run's
                        // value; it stays 1 until Closing or OnCancel clears it.
                        _settingCrash.WriteArgs(OmenAutoOcUIConsts.RegNameIsCrashed, 1, RegistryValueKind.DWord);
                        StartMonitorTimer();
                        break;
                    // Sign-in mode only opens the pipes: no crash check, no launch and no monitor
                    // timer.
                    case "/s":  // sign in
                        InitializeOmenLog("logon");
                        pipeName = "AutoOcGuiPipeLogon";
                        _communicator = new Communicator(pipeName);
                        _communicator.Start();
                        break;
                    default:
                        InitializeOmenLog("default");
                        // Any other argument stops the dispatcher, which ends the application.
                        Current.Dispatcher.InvokeShutdown();
                        break;
                }
            }
        }
    
        protected override void OnExit(ExitEventArgs e)
        {
            this.LogInfo("APP is shutting down.");
            // The final log line is written before tracing stops, so it is still recorded.
            OMENLogConfig.Instance.StopTracing();
            base.OnExit(e);
        }
    }
}
