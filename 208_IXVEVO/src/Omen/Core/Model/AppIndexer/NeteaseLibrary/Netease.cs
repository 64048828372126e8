/*
 * Checks whether the Netease client is present and supplies the registry and Start Menu locations
 * that NeteaseGamesIndexer scans. InstallationPath tries three probes in order: a real folder from
 * the uninstall registry, then a Netease folder in roaming application data, then subkeys under
 * the user's Software\Netease key. The last two probes return only the marker "\\" rather than a
 * path. Nothing is cached, so every property read queries the registry or disk again.
 */
using System;
using System.IO;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

namespace IXVEVO.Omen.Core.Model.AppIndexer.NeteaseLibrary
{
    public sealed class Netease : INetease
    {
        public string InstallationPath
        {
            get
            {
                // A real install folder from the uninstall key takes priority over the two
                // marker-only probes below.
                var rootPath = CheckUninstallRegistry;
                if (!string.IsNullOrEmpty(rootPath))
                {
                    return rootPath;
                }

                if (!string.IsNullOrEmpty(CheckApplicationDataPath))
                {
                    return "\\";
                }

                if (!string.IsNullOrEmpty(CheckUserSoftwareRegistry))
                {
                    return "\\";
                }

                return string.Empty;
            }
        }

        public string CheckUninstallRegistry
        {
            get
            {
                using (var neteaseUninstallSubkey = Registry.LocalMachine.OpenSubKey(UninstallRegistryPath, false))
                {
                    if (neteaseUninstallSubkey == null)
                    {
                        return string.Empty;
                    }

                    var subKeyNames = neteaseUninstallSubkey.GetSubKeyNames();
                    // Array.Find takes only the first subkey name ending in _is1, in
                    // GetSubKeyNames order. If that entry has no usable InstallLocation, the other
                    // _is1 keys are not tried and the getter returns empty.
                    var installSubKeyName = Array.Find(subKeyNames, key => key.EndsWith("_is1"));
                    if (!string.IsNullOrEmpty(installSubKeyName))
                    {
                        using (var netEaseSubKey = neteaseUninstallSubkey.OpenSubKey(installSubKeyName, false))
                        {
                            var installLocation =
                                (string)netEaseSubKey?.GetValue("InstallLocation", defaultValue: string.Empty);

                            // The location is returned only if the folder still exists on disk, so
                            // a stale entry counts as not found.
                            if (!string.IsNullOrEmpty(installLocation) && Directory.Exists(installLocation))
                            {
                                return installLocation;
                            }
                        }
                    }
                }

                return string.Empty;
            }
        }

        public string CheckApplicationDataPath
        {
            get
            {
                var applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (!string.IsNullOrEmpty(applicationDataPath))
                {
                    var neteasePath = Path.Combine(applicationDataPath, "Netease");
                    if (Directory.Exists(neteasePath))
                    {
                        return "\\";
                    }
                }

                return string.Empty;
            }
        }

        public string CheckUserSoftwareRegistry
        {
            get
            {
                using (var neteaseUserSoftwareKey = Registry.CurrentUser.OpenSubKey(@"Software\Netease", false))
                {
                    // A missing key yields null and so a count of 0, and an existing key with no
                    // subkeys also counts as absent.
                    if ((neteaseUserSoftwareKey?.GetSubKeyNames().Length ?? 0) != 0)
                    {
                        return "\\";
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// True for a real path and also for the "\\" marker, since both have non-zero length.
        /// </summary>
        public bool IsInstalled => InstallationPath.Length > 0;

        public string UninstallRegistryPath => @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        public string StartMenuFilePath => @"Microsoft\Windows\Start Menu\Programs";

        // Various types of install can leave the start menu shortcuts
        // either in user program data or app data - check both
        public string ProgramDataStartMenu => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StartMenuFilePath);

        /// <summary>
        /// This resolves under CommonApplicationData, while ProgramDataStartMenu above resolves
        /// under roaming ApplicationData. The indexer searches this one for uninstall-entry games
        /// and the other for shortcut-only games.
        /// </summary>
        public string AppDataStartMenu => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StartMenuFilePath);
    }
}
