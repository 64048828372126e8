using Microsoft.Win32;
using System;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.EpicLibrary
{
    /// <summary>
    /// Locates the Epic Games Launcher through its uninstall entry; installed games are described by
    /// the launcher's manifest files under ProgramData.
    /// </summary>
    internal class Epic : IEpic
    {
        private const string UNINSTALL_REGISTRY_PATH = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        public string InstallationPath
        {
            get
            {
                using (RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(UNINSTALL_REGISTRY_PATH, false))
                {
                    if (uninstallKey == null)
                    {
                        return string.Empty;
                    }

                    foreach (string subKeyName in uninstallKey.GetSubKeyNames())
                    {
                        using (RegistryKey subKey = uninstallKey.OpenSubKey(subKeyName, false))
                        {
                            if (!string.Equals(subKey?.GetValue("DisplayName") as string, "Epic Games Launcher", StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }

                            string installLocation = subKey.GetValue("InstallLocation", string.Empty) as string ?? string.Empty;
                            return installLocation.Length > 0 && Directory.Exists(installLocation) ? installLocation : string.Empty;
                        }
                    }
                }

                return string.Empty;
            }
        }

        public bool IsInstalled => InstallationPath.Length > 0;

        public string ManifestPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Epic\EpicGamesLauncher\Data\Manifests");
    }
}
