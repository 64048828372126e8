// Stands in for OmenBGMonitor.exe, which the foreground app starts ("fromapp False") to bring up the
// background host; no part holds its source. It starts OmenCommandCenterBackground.exe from its own
// folder when that process is not running, then exits.
using System;
using System.Diagnostics;
using System.IO;

namespace OmenBGMonitor
{
    internal static class Program
    {
        private const string BACKGROUND_APP_EXE_NAME = "OmenCommandCenterBackground";

        private static void Main(string[] args)
        {
            if (Process.GetProcessesByName(BACKGROUND_APP_EXE_NAME).Length > 0)
            {
                return;
            }

            Process.Start(Path.Combine(AppContext.BaseDirectory, BACKGROUND_APP_EXE_NAME + ".exe"));
        }
    }
}
