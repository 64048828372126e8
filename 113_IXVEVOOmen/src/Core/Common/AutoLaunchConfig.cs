/*
 * Reads the auto-launch thresholds from a JSON configuration string. SaveData parses the text,
 * takes the object under the AUTO_LAUNCH key and copies its three minimums into static properties
 * that other code reads. Parse failures are only logged and leave the earlier values in place.
 * Until a call succeeds, every threshold stays at its maximum.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json.Linq;
using System;

namespace IXVEVO.Omen.Core.Common
{
    public static class AutoLaunchConfig
    {
        public static void SaveData(string config)
        {
            try
            {
                // Parse throws JsonReaderException on empty or malformed text. A missing
                // AUTO_LAUNCH key makes GetValue return null, so ToObject then raises the
                // NullReferenceException caught below. The three properties are assigned only
                // after this line succeeds, so they change all together or not at all.
                AutoLaunchData autoLaunchData = JObject.Parse(config).GetValue(_autoLaunchConfigKey).ToObject<AutoLaunchData>();

                MinimumSystemBoots = autoLaunchData.MinimumSystemBoots;
                MinimumDaysSinceFirstSystemBoot = autoLaunchData.MinimumDaysSinceFirstSystemBoot;
                MinimumTimeSpanFromFirstSystemBoot = autoLaunchData.MinimumTimeSpanFromFirstSystemBoot;
            }
            catch (Newtonsoft.Json.JsonReaderException ex)
            {
                Utilities.OMENEventSource.Log.Error("AutoLaunchConfig SaveData: Config file was empty. " + ex.Message.ToString());
            }
            catch (ArgumentNullException ex)
            {
                Utilities.OMENEventSource.Log.Error("AutoLaunchConfig SaveData: Config file was null. " + ex.Message.ToString());
            }
            catch (NullReferenceException ex)
            {
                Utilities.OMENEventSource.Log.Error("AutoLaunchConfig SaveData: Could not parse auto-launch data from config. " + ex.Message.ToString());
            }
        }
        public readonly static string _autoLaunchConfigKey = "AUTO_LAUNCH";
        public static int MinimumSystemBoots { get; private set; } = int.MaxValue;
        public static int MinimumDaysSinceFirstSystemBoot { get; private set; } = int.MaxValue;
        public static TimeSpan MinimumTimeSpanFromFirstSystemBoot { get; private set; } = TimeSpan.MaxValue;
        public static AutoLaunchEnum AutoLaunchValue { get; set; } = AutoLaunchEnum.None;
    }
}
