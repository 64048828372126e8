// Stands in for OmenBGMonitor.exe, which the foreground app starts ("fromapp False") to bring up the
// background host; no part holds its source. It waits, starts OmenCommandCenterBackground.exe (from its
// own folder) unless that process runs, and exits: while it waits, the app counts the background as
// coming (IsBackgroundRunning) and a headless AI command answers -2. It waits EarlyBGWaitTime seconds
// unless the app started it: the value the app writes to its settings key just before starting the
// monitor (none there: no wait).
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
            Thread.Sleep(TimeSpan.FromSeconds(args.FirstOrDefault() == "fromapp" ? 0 : WaitSeconds("EarlyBGWaitTime")));
            if (Process.GetProcessesByName(BACKGROUND_APP_EXE_NAME).Length == 0)
            {
                Process.Start(Path.Combine(AppContext.BaseDirectory, BACKGROUND_APP_EXE_NAME + ".exe"))?.Dispose();
            }
        }

        private static int WaitSeconds(string name)
        {
            return OperatingSystem.IsWindows() ? Convert.ToInt32(Registry.CurrentUser.OpenSubKey(SettingsSubKey)?.GetValue(name) ?? 0) : 0;
        }
    }
}
