using System.Diagnostics;

namespace IXVEVO.Omen.Core.Common.PowerShellWrapper
{
    /// <summary>
    /// IPowerShellWrapper that hands the command to a hidden powershell.exe and does not wait for it.
    /// </summary>
    public class PowerShellWrapper : IPowerShellWrapper
    {
        public void Invoke(string command)
        {
            var startInfo = new ProcessStartInfo("powershell.exe")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
            startInfo.ArgumentList.Add("-NoProfile");
            startInfo.ArgumentList.Add("-NonInteractive");
            startInfo.ArgumentList.Add("-Command");
            startInfo.ArgumentList.Add(command);
            using (Process.Start(startInfo))
            {
            }
        }
    }
}
