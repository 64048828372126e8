using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    /// <summary>
    /// Names the process that owns the foreground window, in the "name.exe" form the booster
    /// rules are matched against. An empty string means no foreground process could be read.
    /// </summary>
    public class NetworkBoosterForegroundAppDetect
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        public string GetActiveWindowName()
        {
            try
            {
                IntPtr hWnd = GetForegroundWindow();
                if (hWnd == IntPtr.Zero)
                {
                    return string.Empty;
                }

                GetWindowThreadProcessId(hWnd, out uint processId);
                using (Process process = Process.GetProcessById((int)processId))
                {
                    return process.ProcessName + ".exe";
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
