/*
 * Locates the Origin client through its HKLM registry entry. It also supplies the fixed uninstall
 * registry path and the manifest folder that OriginGamesIndexer reads.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.OriginLibrary
{
    class Origin: IOrigin
    {
        public string InstallationPath
        {
            get
            {
                const string localMachineRegistryKey = @"SOFTWARE\WOW6432Node\Origin";
                var key = Registry.LocalMachine.OpenSubKey(localMachineRegistryKey, false);
                var val = key?.GetValue("ClientPath");
                if (val == null)
                {
                    return String.Empty;
                }

                var originPath = val.ToString();
                // ClientPath names the client executable. Its folder is returned only when that
                // file exists; otherwise the client counts as not installed.
                if (originPath.Length > 0 && File.Exists(originPath))
                {
                    return Path.GetDirectoryName(originPath);
                }

                return string.Empty;
            }
        }

        public string UninstallRegistryPath => @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        public string DataPath => @"C:\ProgramData\Origin\LocalContent";

        /// <summary>
        /// Reads the registry again on every access.
        /// </summary>
        public bool IsInstalled => InstallationPath.Length > 0;
    }
}
