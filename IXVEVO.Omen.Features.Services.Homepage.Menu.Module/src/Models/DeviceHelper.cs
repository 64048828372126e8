using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using System;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models
{
    /// <summary>
    /// Identity values of this machine (SKU, BIOS serial number, Windows build) for the menu,
    /// promotions and data collection. Empty when a value cannot be read.
    /// </summary>
    public static class DeviceHelper
    {
        private const string HARDWARE_CONFIG_KEY = @"SYSTEM\HardwareConfig\Current";
        private const string SYSTEM_SKU = "SystemSKU";
        private const string WINDOWS_VERSION_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// Product SKU as the firmware reports it, e.g. "1A2B3CA".
        /// </summary>
        public static string GetSku()
        {
            try
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(HARDWARE_CONFIG_KEY, SYSTEM_SKU, out string sku) && !string.IsNullOrWhiteSpace(sku))
                {
                    return sku.Trim();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DeviceHelper.GetSku: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Serial number of the BIOS (Win32_BIOS).
        /// </summary>
        public static string QuerySerialNumberInfo()
        {
            return DeviceSerialNumber.QuerySerialNumberInfo();
        }

        /// <summary>
        /// Full Windows build, "major.minor.build.revision", e.g. "10.0.19045.3693".
        /// </summary>
        public static string GetOsBuildVersion()
        {
            try
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(WINDOWS_VERSION_KEY, "CurrentMajorVersionNumber", out int major)
                    && OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(WINDOWS_VERSION_KEY, "CurrentMinorVersionNumber", out int minor)
                    && OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(WINDOWS_VERSION_KEY, "CurrentBuild", out string build))
                {
                    OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(WINDOWS_VERSION_KEY, "UBR", out int ubr);
                    return $"{major}.{minor}.{build}.{ubr}";
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DeviceHelper.GetOsBuildVersion: " + ex.Message);
            }
            return Environment.OSVersion.Version.ToString();
        }
    }
}
