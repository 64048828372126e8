/*
 * Reads EA platform data from the 32-bit registry view under HKLM. UninstallData walks every
 * subkey of the uninstall key and turns each one into an UninstallInfo when its Publisher matches
 * PublisherRegEx and its InstallLocation is not empty. IsInstalled follows the BundleProviderKey
 * value stored under the EA Desktop key to an uninstall subkey of that name. Both properties read
 * the registry afresh on every access and dispose each key they open.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.AppIndexer.ElectronicArtsLibrary
{
    internal class ElectronicArts : IElectronicArts
    {
        internal const string WOW64_UNINSTALL_KEY = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string PUBLISHER_KEY = "Publisher";
        private const string INSTALL_LOCATION_KEY = "InstallLocation";
        private const string QUOTE_CHAR = @"""";
        private const string ICON_KEY = "DisplayIcon";
        private const string DISPLAY_NAME = "DisplayName";
        private const string EA_DESKTOP_APP_KEY = @"SOFTWARE\Electronic Arts\EA Desktop";
        private const string BUNDLE_PROVIDER_KEY = @"BundleProviderKey";

        /// <summary>
        /// Matches, ignoring case, a path ending in .exe that may be followed by one closing quote:
        /// a quoted C:\G\game.exe matches, while C:\G\game.exe,0 does not, so an icon value
        /// carrying a resource index gives no IconExe. A new Regex is built on each access.
        /// </summary>
        internal static Regex ExeEndingRegex => new Regex(@"\.exe[\""]?$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches anywhere in the text and ignores case; ea counts only with whitespace on both
        /// sides, so it must stand between other words, while electronic arts, popcap and crytek
        /// match inside any longer name such as PopCap Games.
        /// </summary>
        internal static Regex PublisherRegEx => new Regex(@"electronic\sarts|\sea\s|popcap|crytek", RegexOptions.IgnoreCase);

        public UninstallInfo[] UninstallData
        {
            get
            {
                var installInfos = new List<UninstallInfo>();
                using (var covenant = Registry.LocalMachine.OpenSubKey(WOW64_UNINSTALL_KEY, false))
                {
                    foreach (var currentRegistryKey in covenant.GetSubKeyNames())
                    {
                        using (var registryCoven = covenant.OpenSubKey(currentRegistryKey))
                        {
                            var publisherName = registryCoven.GetValue(PUBLISHER_KEY) as string;
                            if (publisherName != null && PublisherRegEx.IsMatch(publisherName))
                            {
                                var installationPath = registryCoven.GetValue(INSTALL_LOCATION_KEY) as string;
                                var iconExe = string.Empty;
                                if (!string.IsNullOrEmpty(installationPath))
                                {
                                    var iconPath = registryCoven.GetValue(ICON_KEY) as string;
                                    if (!string.IsNullOrEmpty(iconPath) && ExeEndingRegex.IsMatch(iconPath))
                                    {
                                        // Only the quote characters are removed, so a quoted
                                        // C:\G\game.exe becomes C:\G\game.exe; any other icon
                                        // value leaves IconExe empty.
                                        iconExe = iconPath.Replace(QUOTE_CHAR, string.Empty);
                                    }
                                    var actualInstallInfo = new UninstallInfo
                                    {
                                        DisplayName = registryCoven.GetValue(DISPLAY_NAME) as string,
                                        IconExe = iconExe,
                                        InstallationPath = installationPath,
                                        UninstallKey = currentRegistryKey,
                                    };
                                    installInfos.Add(actualInstallInfo);
                                }

                            }
                        }

                    }
                }

                return installInfos.ToArray();
            }
        }

        public bool IsInstalled
        {
            get
            {
                using (var installRegKey = Registry.LocalMachine.OpenSubKey(EA_DESKTOP_APP_KEY, false))
                {
                    string eaGuid = installRegKey?.GetValue(BUNDLE_PROVIDER_KEY) as string;
                    // A missing EA Desktop key or BundleProviderKey value leaves eaGuid null, and
                    // the check falls through to false.
                    if (eaGuid != null)
                    {
                        using (var eaUninstallkey = Registry.LocalMachine.OpenSubKey($@"{WOW64_UNINSTALL_KEY}\{eaGuid}", false))
                        {
                            return eaUninstallkey != null;
                        }
                    }
                }

                return false;
            }
        }
    }
}
