using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace IXVEVO.Tests.OmenBGMonitor
{
    /// <summary>
    /// A fact whose fake host is a shell script; it is reported as skipped on Windows.
    /// </summary>
    public sealed class NotOnWindowsFactAttribute : FactAttribute
    {
        public NotOnWindowsFactAttribute()
        {
            if (OperatingSystem.IsWindows())
                Skip = "The fake background host is a shell script.";
        }
    }

    // OmenBGMonitor.exe as the foreground app starts it ("fromapp False"): it starts the background host
    // beside it unless one runs, and exits. The fake host (a shell script under the host's exe name) logs
    // its start and goes on as a process named OmenCommandCenterBackground.
    public class OmenBGMonitorTests
    {
        [NotOnWindowsFact]
        public void StartsTheHostOnceAndExitsAndStartsNoneWhileItRuns()
        {
            string dir = Directory.CreateTempSubdirectory("bgmonitor").FullName;
            foreach (string file in new[] { "OmenBGMonitor.dll", "OmenBGMonitor.runtimeconfig.json" })
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(dir, file));
            }
            File.Copy("/bin/sleep", Path.Combine(dir, "OmenCommandCenterBackground"));
            string host = Path.Combine(dir, "OmenCommandCenterBackground.exe");
            string starts = Path.Combine(dir, "starts.txt");
            File.WriteAllText(host, "#!/bin/sh\necho $$ >> \"" + starts + "\"\nexec \"" + dir + "/OmenCommandCenterBackground\" 60\n");
            File.SetUnixFileMode(host, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            try
            {
                RunMonitor(dir);
                for (int i = 0; i < 100 && Process.GetProcessesByName("OmenCommandCenterBackground").Length == 0; i++)
                {
                    Thread.Sleep(50);
                }
                Assert.Single(File.ReadAllLines(starts));

                RunMonitor(dir);
                Thread.Sleep(500);
                Assert.Single(File.ReadAllLines(starts));
            }
            finally
            {
                foreach (string pid in File.Exists(starts) ? File.ReadAllLines(starts) : new string[0])
                {
                    try { Process.GetProcessById(int.Parse(pid)).Kill(); } catch (ArgumentException) { }
                }
                Directory.Delete(dir, true);
            }
        }

        private static void RunMonitor(string dir)
        {
            using var monitor = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "OmenBGMonitor.dll fromapp False") { WorkingDirectory = dir });
            bool exited = monitor.WaitForExit(10000);
            if (!exited)
            {
                monitor.Kill();
            }
            Assert.True(exited);
        }
    }
}
