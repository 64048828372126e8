/*
 * Runs a hidden uninstall, install and monitor launch in the background, then closes the window.
 * Loading the window starts two dispatcher timers. One fires once and queues the work on the
 * thread pool. The other polls the shared static flag that the work sets at the end, and closes
 * the window when it sees it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace HPReadHWDataDriverInstaller {
    public partial class MainWindow {
        private DispatcherTimer _timer;
        /// <summary>
        /// Fires only once, because its tick handler stops it before queuing the work.
        /// </summary>
        private DispatcherTimer _timer_Install;

        /// <summary>
        /// Static, set by the thread-pool work item and read by the UI-thread poll in _timer_Tick.
        /// </summary>
        private static bool driverInstalled;

        public MainWindow() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(50);
            _timer.Tick += _timer_Tick;
            _timer.Start();

            _timer_Install = new DispatcherTimer();
            _timer_Install.Interval = TimeSpan.FromMilliseconds(30);
            _timer_Install.Tick += _timer_Tick_Install;
            _timer_Install.Start();
        }

        private void _timer_Tick(object sender, EventArgs e) {
            // Checked every 50 ms, so the window closes within about one tick after the background
            // work finishes.
            if (driverInstalled) {
                _timer.Stop();
                Close();
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void _timer_Tick_Install(object sender, EventArgs e) {
            // Stopping before queuing keeps later 30 ms ticks from starting the whole sequence
            // again.
            _timer_Install.Stop();
            // Running on the thread pool keeps WaitForExit from blocking the dispatcher, so both
            // timers keep ticking meanwhile.
            ThreadPool.QueueUserWorkItem(o => {
                string sStartupPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\IXVEVO\HPReadHWData";

                try {
                    // Run Uninstall first
                    string sUninstPath = sStartupPath + @"\HPReadHWDataUninstall.exe";
                    if( File.Exists(sUninstPath) ) {
                        var startInfo = new ProcessStartInfo(sUninstPath) {
                            WindowStyle = ProcessWindowStyle.Hidden
                        };
                        // Blocks until the uninstaller exits; ?. skips the wait when Start returns
                        // null.
                        Process.Start(startInfo)?.WaitForExit();
                    }
                } catch( Exception ) { }
                // A fixed 300 ms pause separates the uninstall from the install.
                Thread.Sleep(300);

                try {
                    // Run Install next
                    string sInstPath = sStartupPath + @"\HPReadHWDataInstall.exe";
                    if (File.Exists(sInstPath)) {
                        var startInfo = new ProcessStartInfo(sInstPath) {
                            WindowStyle = ProcessWindowStyle.Hidden
                        };
                        Process.Start(startInfo)?.WaitForExit();
                    }
                } catch (Exception) { }

                // Now start the monitor
                string monitorPath = Path.Combine( Path.GetTempPath(), "IXVEVO", "OmenInstallMonitorWin32", "OmenInstallMonitor.exe");
                // The monitor is started with -init but is not awaited, so the flag is set right
                // after it launches.
                if( File.Exists(monitorPath) ) {
                    Process.Start(new ProcessStartInfo(monitorPath) {
                        Arguments = "-init",
                        WindowStyle = ProcessWindowStyle.Hidden
                    });
                }

                // Done with driver installation and the monitor is started; the window may close now
                driverInstalled = true;
            });
        }
    }
}
