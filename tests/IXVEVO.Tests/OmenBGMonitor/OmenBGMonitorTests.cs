using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace IXVEVO.Tests.OmenBGMonitor
{
    // OmenBGMonitor.exe as the foreground app starts it ("fromapp False"): it keeps the background host
    // beside it running. A fake host (a shell script under the host's exe name) logs each start and exits.
    public class OmenBGMonitorTests
    {
        [Fact]
        public void StartsTheHostBesideItAndStartsItAgainAfterItExits()
        {
            if (OperatingSystem.IsWindows())
            {
                return; // the fake host is a shell script
            }
            string dir = Directory.CreateTempSubdirectory("bgmonitor").FullName;
            foreach (string file in new[] { "OmenBGMonitor.dll", "OmenBGMonitor.runtimeconfig.json" })
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(dir, file));
            }
            string host = Path.Combine(dir, "OmenCommandCenterBackground.exe");
            string starts = Path.Combine(dir, "starts.txt");
            File.WriteAllText(host, "#!/bin/sh\necho started >> \"" + starts + "\"\n");
            File.SetUnixFileMode(host, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

            var monitor = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "OmenBGMonitor.dll fromapp False") { WorkingDirectory = dir });
            try
            {
                for (int i = 0; i < 200 && (!File.Exists(starts) || File.ReadAllLines(starts).Length < 2); i++)
                {
                    Thread.Sleep(50);
                }
                Assert.False(monitor.HasExited);
                Assert.True(File.ReadAllLines(starts).Length >= 2);
            }
            finally
            {
                monitor.Kill(true);
                monitor.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
