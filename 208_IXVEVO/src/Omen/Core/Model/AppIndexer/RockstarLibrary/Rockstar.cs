using Microsoft.Win32;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.RockstarLibrary
{
    /// <summary>
    /// Locates the Rockstar Games Launcher through its own registry key.
    /// </summary>
    internal class Rockstar : IRockstar
    {
        public string InstallationPath
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Rockstar Games\Launcher", false))
                {
                    string path = key?.GetValue("InstallFolder", string.Empty)?.ToString() ?? string.Empty;
                    return path.Length > 0 && Directory.Exists(path) ? path : string.Empty;
                }
            }
        }

        public bool IsInstalled => InstallationPath.Length > 0;

        public string UninstallRegistryPath => @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
    }
}
