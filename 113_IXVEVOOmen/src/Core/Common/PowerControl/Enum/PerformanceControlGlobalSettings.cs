using System;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Performance-control settings shared by the performance pages, the background service and
    /// the games service, kept in the current user's PowerControl registry key (the one the power
    /// control classes use) so every process sees the same values.
    /// </summary>
    public static class PerformanceControlGlobalSettings
    {
        private const string RegRootPath = @"Software\IXVEVO\OMEN Ally\PowerControl";

        /// <summary>
        /// Switch to Eco mode on battery or a low-wattage adapter.
        /// </summary>
        public static bool AutoSwitchToEcoMode
        {
            get => GetBool(nameof(AutoSwitchToEcoMode));
            set => SetValue(nameof(AutoSwitchToEcoMode), value ? 1 : 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Set when the user picks a mode while auto-switching is active, so the automatic switch
        /// does not undo the choice; cleared when auto-switching is turned on again.
        /// </summary>
        public static bool IsAutoSwitchingToEcoModeOverridden
        {
            get => GetBool(nameof(IsAutoSwitchingToEcoModeOverridden));
            set => SetValue(nameof(IsAutoSwitchingToEcoModeOverridden), value ? 1 : 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// When the fans were last cleaned (auto or manual); DateTime.MinValue if never.
        /// </summary>
        public static DateTime LastCleanCreekTime
        {
            get
            {
                var value = GetValue(nameof(LastCleanCreekTime));
                return value != null && long.TryParse(value.ToString(), out long ticks) ? new DateTime(ticks) : DateTime.MinValue;
            }
            set => SetValue(nameof(LastCleanCreekTime), value.Ticks, RegistryValueKind.QWord);
        }

        /// <summary>
        /// Set by hand for the tuning tool: the foreground then writes the platform settings JSON
        /// to a file.
        /// </summary>
        public static bool ExportJsonForTuningTool => GetBool(nameof(ExportJsonForTuningTool));

        private static bool GetBool(string key)
        {
            var value = GetValue(key);
            return value != null && Convert.ToInt32(value) != 0;
        }

        private static object GetValue(string key)
        {
            try
            {
                using (var registryKey = Registry.CurrentUser.OpenSubKey(RegRootPath))
                {
                    return registryKey?.GetValue(key);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"PerformanceControlGlobalSettings read {key}: {ex.Message}");
                return null;
            }
        }

        private static void SetValue(string key, object value, RegistryValueKind kind)
        {
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey(RegRootPath))
                {
                    registryKey?.SetValue(key, value, kind);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"PerformanceControlGlobalSettings write {key}: {ex.Message}");
            }
        }
    }
}
