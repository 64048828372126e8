// Stands in for OmenBGMonitor.exe, which the foreground app starts ("fromapp False") to bring up the
// background host; no part holds its source. It keeps OmenCommandCenterBackground.exe (from its own
// folder) running: it starts the host, or watches the one already running, and starts it again each
// time it exits. Before the first start it waits EarlyBGWaitTime seconds unless the app started it,
// before each restart DefaultBGWaitTime seconds: the values the app writes to its settings key just
// before starting the monitor (none there: no wait).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace OmenBGMonitor
{
    internal static class Program
    {
        private const string BACKGROUND_APP_EXE_NAME = "OmenCommandCenterBackground";

        // OmenRegistryPaths.SettingsSubKey (127), where OmenCommandCenterSettingsProvider.TrySetValueToSettings writes.
        private const string SettingsSubKey = "SOFTWARE\\IXVEVO\\OMEN Ally\\Settings";

        private static void Main(string[] args)
        {
            int wait = args.FirstOrDefault() == "fromapp" ? 0 : WaitSeconds("EarlyBGWaitTime");
            while (true)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
                using (Process host = Process.GetProcessesByName(BACKGROUND_APP_EXE_NAME).FirstOrDefault()
                    ?? Process.Start(Path.Combine(AppContext.BaseDirectory, BACKGROUND_APP_EXE_NAME + ".exe")))
                {
                    host.WaitForExit();
                }
                wait = WaitSeconds("DefaultBGWaitTime");
            }
        }

        private static int WaitSeconds(string name)
        {
            return OperatingSystem.IsWindows() ? Convert.ToInt32(Registry.CurrentUser.OpenSubKey(SettingsSubKey)?.GetValue(name) ?? 0) : 0;
        }
    }
}
