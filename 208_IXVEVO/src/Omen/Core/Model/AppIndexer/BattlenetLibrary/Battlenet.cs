/*
 * Finds the Battle.net client through its uninstall entry in the 32-bit registry view under HKLM,
 * answering with empty strings rather than null when the entry, its InstallLocation value or the
 * folder is missing. Every property read queries the registry and disk again, and IsInstalled and
 * BattlenetExe both go through InstallationPath.
 */
using Microsoft.Win32;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.BattlenetLibrary
{
    internal class Battlenet : IBattlenet
    {
        public string InstallationPath
        {
            get
            {
                string regPath = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Battle.net";
                var key = Registry.LocalMachine.OpenSubKey(regPath, false);
                if (key == null) return string.Empty;

                var val = key.GetValue("InstallLocation", "");
                key.Close();
                if (val == null) return string.Empty;

                string path = val.ToString();
                if (path.Length > 0 && Directory.Exists(path))
                {
                    return path;
                }
                return string.Empty;
            }
        }

        public bool IsInstalled => InstallationPath.Length > 0;

        public string UninstallRegistryPath => @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        public string BattlenetExe
        {
            get
            {
                // Only the top folder of the install path is searched; an empty string comes back
                // unless exactly one Battle.net.exe is found.
                string[] exes = Directory.GetFiles(InstallationPath, "Battle.net.exe");
                if (exes.Length == 1)
                {
                    return exes[0];
                }
                return string.Empty;
            }
        }
    }
}
