using System.Diagnostics;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
public static class ProcessHelper
{
    /// <summary>
    /// True while at least one process of that name (without ".exe") is running.
    /// </summary>
    public static bool IsProcessRunning(string processName)
    {
        return Process.GetProcessesByName(processName).Length > 0;
    }

    /// <summary>
    /// Kills every process of that name, including the calling one when the name is its own.
    /// </summary>
    public static void TerminateProcess(string processName)
    {
        foreach (var process in Process.GetProcessesByName(processName))
        {
            process.Kill();
        }
    }
}
