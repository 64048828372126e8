/*
 * Installs a driver package by running pnputil through a hidden cmd.exe; Main calls the installer
 * and discards its result.
 */
using System.Diagnostics;
namespace InstallOMENLighting
{
    public class InstallOMENLighting
    {
        public static void Main(string[] args)
        {            
            InstallOMENLightingDriver();
        }
        public static bool InstallOMENLightingDriver()
        {            
            try
            {
                // The .inf name is relative, so pnputil looks for it in the process's working
                // directory.
                string strCmdText = "pnputil /add-driver OMENLighting.inf /install";
                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c " + strCmdText) { CreateNoWindow = true, UseShellExecute = false, RedirectStandardOutput = true });
                // Only the first output line is read before waiting; true means the process ran
                // and exited, since its exit code is never read.
                proc.StandardOutput.ReadLine();
                proc.WaitForExit();
                proc.Close();
                return true;
            }
            catch
            {
                // Any exception, such as cmd.exe failing to start, gives false.
                return false;
            }
        }
    }
}
