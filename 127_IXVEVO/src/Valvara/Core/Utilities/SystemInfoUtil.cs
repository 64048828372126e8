/*
 * Answers questions about the host machine. It reports region and language from the current
 * culture and the release number from the registry. It finds graphics adapter names and the
 * processor maker, and reports network state, file existence and versions, and the install folder.
 * Registry entries tell whether the app counts as preinstalled and whether the WebView2 runtime is
 * present. Apart from the settable properties, the methods keep no state of their own.
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using static IXVEVO.Omen.Core.Utilities.Constants;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security.Principal;
using System.Text;

namespace IXVEVO.Omen.Core.Utilities
{
    public sealed class SystemInfoUtil : ISystemInfoUtil
    {
        #region properties

        /// <inheritdoc />
        public bool IsHp { get; set; }

        /// <inheritdoc />
        public bool IsOmen { get; set; }

        /// <inheritdoc />
        public bool IsPavilion { get; set; }

        #endregion
        #region ISystemInfoUtil Implementations

        /// <inheritdoc />
        public string ThisSystemId { get; set; }

        /// <inheritdoc />
        public string DeviceType { get; set; }

        /// <inheritdoc />
        public string GetCurrentCountryFromOS()
        {
            // Returns the two-letter code of the current region, such as "US".
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        /// <inheritdoc />
        public string GetCurrentLanguageFromOS()
        {
            // Upper-cased, so a culture whose language is "en" yields "EN".
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpperInvariant();
        }

        /// <inheritdoc />
        public int GetCurrentWindowsVersion()
        {
            // Get the value of ReleaseID from the Windows Registry
            var releaseIdStr = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseID", null) as string;

            // Parse the release ID into an integer or return 0 for non-standard keys
            int.TryParse(releaseIdStr, out var releaseId);

            // A missing registry value arrives as null and fails to parse like a non-numeric one;
            // either way releaseId stays 0, so callers get 0 rather than an exception.
            return releaseId;
        }

        /// <inheritdoc />
        public ICollection<string> GetGraphicsCardDetails()
        {
            // Captions are upper-cased before going into a set, so two identical adapters, or
            // names that differ only in case, give one entry.
            var graphicsCards = new HashSet<string>(CommonSystemInfoHelper.VideoControllers.Select(videoController => videoController.Caption.ToUpper()));
            return graphicsCards;
        }

        /// <inheritdoc />
        public bool IsNetworkAvailable()
        {
            return Networking.IsInternetAvailable;
        }

        /// <inheritdoc />
        public bool DoesFileExits(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <inheritdoc />
        public string GetExecutableVersion(string pathToExe)
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(pathToExe);
            // The product version string is returned, not the file version.
            return versionInfo.ProductVersion;
        }

        #endregion ISystemInfoUtil Implementations

        /// <summary>
        /// Get Package/Offline Valvara Command Center installation location
        /// </summary>
        /// <returns></returns>
        public static string GetInstallLocation()
        {
            // Returns the package's subfolder when running from a package, otherwise the folder of
            // the executing assembly. Any exception while reading the package, such as running
            // without package identity, also falls back to the assembly folder.
            string basePath;
            try
            {
                var location = Windows.ApplicationModel.Package.Current.InstalledLocation.Path;
                if (string.IsNullOrEmpty(location))
                {
                    // no package location
                    basePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
                else
                {
                    // running off package
                    basePath =  System.IO.Path.Combine(location, "OmenCommandCenterApp");
                }
            }
            catch (Exception)
            {
                basePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            return basePath;
        }

        /// <inheritdoc />
        public bool IsAppPreinstalled()
        {            
            // Only the first subkey whose name starts with the app's name decides the result: true
            // when it holds a non-empty region value, false otherwise, even if a later matching
            // subkey has one.
            foreach (var keyApp in Settings.OmenCommandCenterSettingsProvider.TryGetSubKeysFromHKLM(Constants.ALL_APPX_APPLICATIONS_KEY))
            {
                if (keyApp.StartsWith(Constants.APPLICATION_APPX_NAME))
                {
                    string region;
                    Settings.OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(Constants.ALL_APPX_APPLICATIONS_KEY + "\\" + keyApp,Constants.APPX_REGION_KEY, out region);
                    return !string.IsNullOrEmpty(region);
                }
            }
            return false;
        }

        /// <inheritdoc />
        public bool IsWebView2ControlSupported()
        {
            bool IsValidKey(string key)
            {
                return !string.IsNullOrWhiteSpace(key) && key != "1.0.0.0";
            }

            string valueName = "pv";
            string PRODUCT_RULE_SET_MACHINE_LOCATION = "Software\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
            StringBuilder sb = new StringBuilder();
            sb.Append(@"SOFTWARE\");
            // on 64-bit systems the machine key lives under "Wow6432Node"
            if (Environment.Is64BitOperatingSystem)
                sb.Append(@"WOW6432Node\");
            sb.Append(@"Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
            // Machine based check
            Settings.OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(sb.ToString(), valueName, out string version);
            if (IsValidKey(version))
                return true;
            // user based check
            try
            {
                // The per-user check reads the path without the Wow6432Node part. A missing key
                // makes the ?. chain yield null and the result false; a key lacking the value
                // throws on ToString, which the catch logs before returning false.
                using (RegistryKey prodKey = Registry.CurrentUser.OpenSubKey(PRODUCT_RULE_SET_MACHINE_LOCATION))
                {
                    return IsValidKey(prodKey?.GetValue(valueName).ToString());
                }
            }
            catch(Exception e)
            {
                CoreUtilitiesLogger.LogError("IsWebView2ControlSupported: " + e.ToString());
            }

            return false;
        }

        /// <inheritdoc />
        public bool IsDeviceCpuIntel()
        {
            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * From Win32_processor");
            foreach (ManagementObject mo in mos.Get().Cast<ManagementObject>())
            {
                // Returns true as soon as any processor's Manufacturer contains "Intel"
                // (case-sensitive), e.g. "GenuineIntel"; no processors, or only other makers, give
                // false.
                if (mo["Manufacturer"].ToString().Contains("Intel")) return true;
            }
            return false;
        }
    }
}
