/*
 * Builds the table of background feature libraries to load, mapping each library name to a full
 * .dll path in the folder that holds this assembly. Seven entries are fixed and are added whether
 * or not their files exist. The rest come from a list of wanted names, gathered from the detected
 * device's features, attached accessories, a fixed set of services and optional features. That
 * list is matched against .dll files found by prefix scans of the same folder. Only files whose
 * name without extension equals a wanted name are added, and a name already in the table keeps its
 * first path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXVEVO.Omen.Application.Background.App
{
    public static class FeatureConfig
    {
        private const string HidMailroomBgNamespace = "IXVEVO.Omen.Features.Hardware.HidMailroom.Background";

        private const string DnAPluginToastNamespace = "IXVEVO.Omen.Features.Hardware.DnAPluginToast.Background";

        private const string GAMES_BACKGROUND_ASSEMBLY_NAME = "IXVEVO.Omen.Features.Services.Games.Background";

        public const string OC_AMD_ASSEMBLY_NAME = "IXVEVO.Omen.Background.OverclockingAMDBg";

        public const string OMEN_OC_ASSEMBLY_NAME = "IXVEVO.Omen.Background.CalvaVel";

        /// <summary>
        /// Returns the table keyed by library name. The device model singleton is queried and the
        /// folder is listed again on every call, so the result follows the hardware and files
        /// present at call time.
        /// </summary>
        public static Dictionary<string, string> GetDllPath()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // All paths are built relative to the folder that holds this assembly, not the
            // process's working directory.
            string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // These seven paths are joined with a backslash and are not checked on disk, so a key
            // here may point at a missing file. A matching file of the same name found later is
            // ignored because the key already exists.
            dictionary.Add("IXVEVO.Omen.Features.Hardware.HidMailroom.Background", directoryName + "\\IXVEVO.Omen.Features.Hardware.HidMailroom.Background.dll");
            dictionary.Add("IXVEVO.Omen.Features.Hardware.DnAPluginToast.Background", directoryName + "\\IXVEVO.Omen.Features.Hardware.DnAPluginToast.Background.dll");
            dictionary.Add("IXVEVO.Omen.Features.Services.Profiles.Background", directoryName + "\\IXVEVO.Omen.Features.Services.Profiles.Background.dll");
            dictionary.Add("IXVEVO.Omen.Background.SystemOptimizerBg", directoryName + "\\IXVEVO.Omen.Background.SystemOptimizerBg.dll");
            dictionary.Add("IXVEVO.Omen.Features.Services.Games.Background", directoryName + "\\IXVEVO.Omen.Features.Services.Games.Background.dll");
            dictionary.Add("IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg", directoryName + "\\IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.dll");
            dictionary.Add("IXVEVO.Omen.Background.Supports.Background", directoryName + "\\IXVEVO.Omen.Background.Supports.Background.dll");
            // Device, accessory and optional names are all built as prefix plus enum or feature
            // name, e.g. "IXVEVO.Omen.Background." + "ChassisLighting". Each one must equal a
            // library file name exactly to be loaded.
            List<string> featureListsByPlatform = GetFeatureListsByPlatform("IXVEVO.Omen.Background.");
            List<string> accessoryList = GetAccessoryList("IXVEVO.Omen.Background.");
            featureListsByPlatform.AddRange(accessoryList);
            featureListsByPlatform.Add("IXVEVO.Omen.Core.Mqtt.Background");
            featureListsByPlatform.Add("IXVEVO.Omen.Background.FirmwareUpdateBg");
            // These two shared names serve both as wanted names here and as scan prefixes below,
            // so a file is added only if its name without extension equals the string exactly.
            featureListsByPlatform.Add(Core.Common.PipeUtility.CommonStr.ImageGalleryBgStr);
            featureListsByPlatform.Add(Core.Common.PipeUtility.CommonStr.GameStoreBgStr);
            featureListsByPlatform.Add("IXVEVO.Omen.Features.Services.Notifications.Background");
            featureListsByPlatform.Add("IXVEVO.Omen.Background.VirtualCamera");
            featureListsByPlatform.Add("IXVEVO.Omen.Background.VirtualAudioBg");
            featureListsByPlatform.Add("IXVEVO.Omen.Background.OverlayBg");
            List<string> omenOptionalList = GetOmenOptionalList("IXVEVO.Omen.Background.");
            featureListsByPlatform.AddRange(omenOptionalList);
            // Each scan lists the folder afresh and matches by prefix only, so it can also pick up
            // files whose names merely start with a wanted name. Those extra files are dropped
            // later by the exact match in ConfigFeatureList.
            List<FileInfo> list = new DirectoryInfo(directoryName).GetFiles("*.dll").Where((FileInfo item) => item.Name.StartsWith("IXVEVO.Omen.Features.Services.Profiles.Background")).ToList();
            list.AddRange(from item in new DirectoryInfo(directoryName).GetFiles("*.dll")
                where item.Name.StartsWith(Core.Common.PipeUtility.CommonStr.ImageGalleryBgStr)
                select item);
            list.AddRange(new DirectoryInfo(directoryName).GetFiles("*.dll").Where((FileInfo item) => item.Name.StartsWith(Core.Common.PipeUtility.CommonStr.GameStoreBgStr)).ToList());
            list.AddRange(from item in new DirectoryInfo(directoryName).GetFiles("*.dll")
                where item.Name.StartsWith("IXVEVO.Omen.Core.Mqtt.Background")
                select item);
            list.AddRange(from item in new DirectoryInfo(directoryName).GetFiles("*.dll")
                where item.Name.StartsWith("IXVEVO.Omen.Features.Services.Notifications.Background")
                select item);
            list.AddRange(from item in new DirectoryInfo(directoryName).GetFiles("*.dll")
                where item.Name.StartsWith("IXVEVO.Omen.Background.SnowballLightingBg")
                select item);
            // This broadest scan covers every device, accessory and optional name, since all of
            // them are built with this same prefix.
            list.AddRange(from item in new DirectoryInfo(directoryName).GetFiles("*.dll")
                where item.Name.StartsWith("IXVEVO.Omen.Background.")
                select item);
            // This call must come after every name source and scan above, because only names
            // already in the list are kept.
            ConfigFeatureList(ref dictionary, list, featureListsByPlatform);
            return dictionary;
        }

        private static void ConfigFeatureList(ref Dictionary<string, string> result, List<FileInfo> fileInfos, List<string> featureNameList = null)
        {
            foreach (FileInfo fileInfo in fileInfos)
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileInfo.Name);
                // The comparison is exact and case-sensitive, as List.Contains uses default string
                // equality, so a file whose name differs only in letter case is skipped.
                if (featureNameList.Contains(fileNameWithoutExtension))
                {
                    // The same file can arrive more than once, because the broad
                    // "IXVEVO.Omen.Background." scan overlaps the narrower ones. The first path
                    // kept for a name wins and later duplicates are ignored, so Add never throws.
                    // The log line still runs for every duplicate.
                    if (!result.ContainsKey(fileNameWithoutExtension))
                    {
                        result.Add(fileNameWithoutExtension, fileInfo.FullName);
                    }

                    Core.Common.Utilities.OMENEventSource.Log.Info("HPOMENBG Add feature instance [" + fileNameWithoutExtension + "]");
                }
            }
        }

        private static List<string> GetFeatureListsByPlatform(string dllNamespaceHeader)
        {
            List<string> list = new List<string>();
            // DeviceType.None yields an empty list, so no platform feature names are wanted. Only
            // accessory, fixed and optional names can then match.
            Core.Model.Device.Models.DeviceEnums.DeviceType device = Core.Model.Device.Models.DeviceModel.Instance.GetDevice();
            if (device == Core.Model.Device.Models.DeviceEnums.DeviceType.None)
            {
                return list;
            }

            global::System.Collections.ObjectModel.Collection<Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature> deviceBackgroundFeatures = Core.Model.Device.Models.DeviceModel.Instance.GetDeviceBackgroundFeatures(device);
            if (deviceBackgroundFeatures.Count == 0)
            {
                return list;
            }

            foreach (Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature item in deviceBackgroundFeatures)
            {
                // Interpolating the enum value writes its member name, e.g. the prefix plus
                // ChassisLighting gives a name ending in ".ChassisLighting". A value with no named
                // member is written as its number instead.
                string item2 = $"{dllNamespaceHeader}{item}";
                list.Add(item2);
                Core.Common.Utilities.OMENEventSource.Log.Info("HPOMENBG Add feature [" + item2 + "]");
            }

            return list;
        }

        private static List<string> GetAccessoryList(string dllNamespaceHeader)
        {
            List<string> list = new List<string>();
            string value = string.Empty;
            // Accessory features arrive as strings and are compared to enum member names taken
            // with Enum.GetName, so only exact spellings take the gated branches. Any other string
            // falls to the last branch and is always added.
            foreach (string accessoryBackgroundFeature in Core.Model.Device.Models.DeviceModel.Instance.GetAccessoryBackgroundFeatures())
            {
                value = dllNamespaceHeader + accessoryBackgroundFeature;
                if (Enum.GetName(typeof(Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature), Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature.ChassisLighting) == accessoryBackgroundFeature)
                {
                    // ChassisLighting is added only when this static flag on the device model is
                    // set; otherwise it is left out with no log line.
                    if (Core.Model.Device.Models.DeviceModel.IsArticunoChassisLighting)
                    {
                        list.Add(value);
                        Core.Common.Utilities.OMENEventSource.Log.Info("HPOMENBG Add accessory feature [" + value + "]");
                    }
                }
                else if (Enum.GetName(typeof(Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature), Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature.ChargingStation) == accessoryBackgroundFeature || Enum.GetName(typeof(Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature), Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature.ChargingStationLighting) == accessoryBackgroundFeature)
                {
                    // Both charging station features depend on one check: they are added only
                    // while that accessory type is reported as attached.
                    if (Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.OmenChargingStation))
                    {
                        list.Add(value);
                        Core.Common.Utilities.OMENEventSource.Log.Info("HPOMENBG Add accessory feature [" + value + "]");
                    }
                }
                else
                {
                    list.Add(value);
                    Core.Common.Utilities.OMENEventSource.Log.Info("HPOMENBG Add accessory feature [" + value + "]");
                }
            }

            // Distinct removes repeated names while keeping first-seen order, e.g. two
            // ChargingStation entries become one.
            return list.Distinct().ToList();
        }

        private static List<string> GetOmenOptionalList(string dllNamespaceHeader)
        {
            List<string> list = new List<string>();
            string value = string.Empty;
            foreach (Core.Model.Device.Models.DeviceEnums.DeviceBackgroundFeature omenOptionalBackgroundFeature in Core.Model.Device.Models.DeviceModel.Instance.GetOmenOptionalBackgroundFeatures())
            {
                // As in GetFeatureListsByPlatform, the enum value is written by member name after
                // the prefix. These names pass no device or accessory check before being added.
                value = $"{dllNamespaceHeader}{omenOptionalBackgroundFeature}";
                list.Add(value);
                Core.Common.Utilities.OMENEventSource.Log.Info("HPOMENBG Add optional feature [" + value + "]");
            }

            return list.Distinct().ToList();
        }
    }
}
