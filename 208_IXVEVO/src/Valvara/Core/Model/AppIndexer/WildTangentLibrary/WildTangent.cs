using Microsoft.Win32;
using System;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.WildTangentLibrary
{
    /// <summary>
    /// Finds the WildTangent install by looking for an uninstall entry whose key name ends with
    /// "WildTangent Games App".
    /// </summary>
    public class WildTangent : IWildTangent
    {
        /// <summary>
        /// Returns the path of the Wild Tangent install or an empty string if Wild Tangent is not installed.
        /// </summary>
        public string InstallationPath
        {
            // The registry is read again on every access, so IsInstalled always reflects the
            // current state.
            get
            {
                using (RegistryKey wildTangentRegistryKey = Registry.LocalMachine.OpenSubKey(UninstallRegistryPath, false))
                {
                    if (wildTangentRegistryKey == null)
                    {
                        return string.Empty;
                    }

                    string subKeyNameMatch = Array.Find(wildTangentRegistryKey.GetSubKeyNames(), key => key.EndsWith("WildTangent Games App"));

                    if (subKeyNameMatch == null)
                    {
                        return string.Empty;
                    }

                    using (RegistryKey subKey = wildTangentRegistryKey.OpenSubKey(subKeyNameMatch, false))
                    {
                        // A missing subkey or value and a folder that no longer exists all give an
                        // empty string.
                        string wildTangentInstallLocation = (string)subKey?.GetValue("InstallLocation", string.Empty) ?? string.Empty;

                        return wildTangentInstallLocation.Length > 0 && Directory.Exists(wildTangentInstallLocation) ? wildTangentInstallLocation : string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Wild Tangent install status
        /// </summary>
        public bool IsInstalled => InstallationPath.Length > 0;

        /// <summary>
        /// Returns the registry path containing the Wild Tangent install location.
        /// </summary>
        public string UninstallRegistryPath => @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
    }
}
