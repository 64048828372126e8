/*
 * Runs a bundled GPU stress benchmark as a child process, blocks until it exits and returns its
 * exit code.
 */
namespace IXVEVO.Omen.CommonData
{
    using IXVEVO.Omen.Core.Common.Utilities;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;

    public class GPUStress
    {
        public static int LaunchGPUBenchmarking()
        {
            OMENEventSource.Log.Info("enter LaunchGPUBenchmarking()");

            Process theProc = new Process();
            // Changes the process-wide current directory to the tool's folder next to this
            // assembly, so the relative executable name below is found there. The change stays in
            // effect for the rest of the process.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\GpuTest_Windows_x64_0.7.0\");
            theProc.StartInfo.FileName = "GpuTest.exe";
            // The benchmark is set to run for 120000 ms, which is two minutes, so WaitForExit
            // blocks for at least that long.
            theProc.StartInfo.Arguments = "/test=fur /width=1920 /height=1080 /msaa=512 /benchmark /benchmark_duration_ms=120000 /no_scorebox /fullscreen";

            theProc.Start();
            theProc.WaitForExit();
            OMENEventSource.Log.Info(string.Format("leave LaunchGPUBenchmarking(), ExitCode = {0}", theProc.ExitCode));

            return theProc.ExitCode;
        }
    }
}
