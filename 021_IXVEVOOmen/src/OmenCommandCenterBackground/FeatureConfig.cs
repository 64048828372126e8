/*
 * Builds a map from feature name to DLL file path for the background host. GetDllPath first adds
 * two DLLs under fixed keys without checking that the files exist. It then gathers wanted feature
 * names from the device's platform features, its accessory features, a fixed list and optional
 * features. Next it scans the executable's folder for DLLs with three name prefixes.
 * ConfigFeatureList keeps only those DLLs whose file name without extension is in the wanted list.
 * Feature lists come from DeviceModel, and each added name is logged through OMENEventSource.
 */
#pragma warning disable CA

namespace IXVEVO.Omen.OmenCommandCenterBackground
{
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Used to configure <see cref="IOmenFeature"/>'s to be loaded and run.
    /// </summary>
    public static class FeatureConfig
    {
        /// <summary>
        /// Keys for the two DLLs registered directly in GetDllPath; each file name is the same
        /// string plus ".dll".
        /// </summary>
        private const string HidMailroomBgNamespace = "IXVEVO.Omen.Background.HidMailroomBg";
        private const string DnAPluginToastNamespace = "IXVEVO.Omen.Background.DnAPluginToast";
        public static Dictionary<string, string> GetDllPath()
        {
            var result = new Dictionary<string, string>();

            // Location is the path of the executing assembly, so every path in the result points
            // into the folder holding it.
            var executablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Paths are joined by plain concatenation with a backslash, so the folder string must
            // not already end in one.
            result.Add(HidMailroomBgNamespace, executablePath + @"\IXVEVO.Omen.Background.HidMailroomBg.dll");
            result.Add(DnAPluginToastNamespace, executablePath + @"\IXVEVO.Omen.Background.DnAPluginToast.dll");
            // Names are the prefix plus a feature, e.g. "IXVEVO.Omen.Background." + "RewardsBg";
            // repeats across lists are harmless because matching only checks membership.
            List<string> featureList = GetFeatureListsByPlatform("IXVEVO.Omen.Background.");
            List<string> accFeatureList = GetAccessoryList("IXVEVO.Omen.Background.");
            featureList.AddRange(accFeatureList);
            // These ten names are added for every device, so their DLLs load whenever they are
            // present in the folder.
            featureList.Add("IXVEVO.Omen.Core.Mqtt.Background");
            featureList.Add("IXVEVO.Omen.Features.Services.Profiles.Background");
            featureList.Add("IXVEVO.Omen.Background.GameAwarenessBg");
            featureList.Add("IXVEVO.Omen.Background.RewardsBg");
            featureList.Add("IXVEVO.Omen.Background.FirmwareUpdateBg");
            featureList.Add(IXVEVO.Omen.Core.Common.PipeUtility.CommonStr.ImageGalleryBgStr);
            featureList.Add("IXVEVO.Omen.Background.NotificationBg");
            featureList.Add("IXVEVO.Omen.Background.SystemOptimizerBg");
            featureList.Add("IXVEVO.Omen.Background.VirtualCamera");
            featureList.Add("IXVEVO.Omen.Background.VirtualAudioBg");
            var OmenOptionalList = GetOmenOptionalList("IXVEVO.Omen.Background.");

            featureList.AddRange(OmenOptionalList);

            // The three scans do not overlap, since the last two prefixes do not start with
            // "IXVEVO.Omen.Background.", so no file is listed twice.
            List<FileInfo> fileInfos = new DirectoryInfo(executablePath).GetFiles("*.dll").Where(item => item.Name.StartsWith("IXVEVO.Omen.Background.")).ToList();
            // Each scan calls GetFiles again on the same folder and filters by prefix; only files
            // passing one of the three filters can reach ConfigFeatureList.
            fileInfos.AddRange(new DirectoryInfo(executablePath).GetFiles("*.dll").Where(item => item.Name.StartsWith("IXVEVO.Omen.Features.Services.Profiles.Background")).ToList());
            fileInfos.AddRange(new DirectoryInfo(executablePath).GetFiles("*.dll").Where(item => item.Name.StartsWith("IXVEVO.Omen.Core.Mqtt.Background")).ToList());
            // Passed by ref, so matches go into the same dictionary that already holds the two
            // fixed entries; Dictionary.Add throws if a key is already present.
            ConfigFeatureList(ref result, fileInfos, featureList);

            return result;
        }

        /// <summary>
        /// featureNameList defaults to null and Contains is called on it, so callers must pass a
        /// list, as GetDllPath does.
        /// </summary>
        private static void ConfigFeatureList(ref Dictionary<string, string> result, List<FileInfo> fileInfos, List<string> featureNameList = null)
        {
            // dlls and feature list that need to be loaded.
            foreach (FileInfo fileInfo in fileInfos)
            {
                // The DLL file name without its extension must equal the feature name exactly,
                // e.g. "IXVEVO.Omen.Background.RewardsBg.dll" matches
                // "IXVEVO.Omen.Background.RewardsBg".
                var featureName = Path.GetFileNameWithoutExtension(fileInfo.Name);
                // List.Contains compares strings exactly, so a file name that differs only in
                // letter case is skipped.
                if (featureNameList.Contains(featureName) == false)
                {
                    continue;
                }

                result.Add(featureName, fileInfo.FullName);
                OMENEventSource.Log.Info("HPOMENBG Add feature instance [" + featureName + "]");
            }
        }

        /// <summary>
        /// Returns an empty list when the device type is None or has no background features, so no
        /// platform-specific DLLs match.
        /// </summary>
        private static List<string> GetFeatureListsByPlatform(string dllNamespaceHeader)
        {
            List<string> featureList = new List<string>();

            DeviceType deviceType = DeviceModel.Instance.GetDevice();
            if (deviceType == DeviceType.None)
            {
                return featureList;
            }
            Collection<DeviceBackgroundFeature> backgroundFeatures = DeviceModel.Instance.GetDeviceBackgroundFeatures(deviceType);
            if (backgroundFeatures.Count == 0)
            {
                return featureList;
            }

            foreach (DeviceBackgroundFeature backgroundFeature in backgroundFeatures)
            {
                // The enum value prints as its name, e.g. ChassisLighting becomes
                // "IXVEVO.Omen.Background.ChassisLighting".
                var featureNameSpaceString = $"{dllNamespaceHeader}{backgroundFeature}";
                featureList.Add(featureNameSpaceString);
                OMENEventSource.Log.Info("HPOMENBG Add feature [" + featureNameSpaceString + "]");
            }

            return featureList;
        }

        /// <summary>
        /// Each accessory feature gets the prefix; ChassisLighting is added only when
        /// DeviceModel.IsArticunoChassisLighting is true, and duplicates are removed.
        /// </summary>
        private static List<string> GetAccessoryList(string dllNamespaceHeader)
        {
            List<string> accFeatureList = new List<string>();

            string tmp = string.Empty;
            foreach (var accBgFeature in DeviceModel.Instance.GetAccessoryBackgroundFeatures())
            {
                tmp = dllNamespaceHeader + accBgFeature;
                // Compares the accessory string to the enum member's name "ChassisLighting" by
                // exact string equality.
                if (Enum.GetName(typeof(DeviceBackgroundFeature), DeviceBackgroundFeature.ChassisLighting) == accBgFeature)
                {
                    if (DeviceModel.IsArticunoChassisLighting)
                    {
                        accFeatureList.Add(tmp);
                        OMENEventSource.Log.Info("HPOMENBG Add accessory feature [" + tmp + "]");
                    }
                    continue;
                }
                accFeatureList.Add(tmp);
                OMENEventSource.Log.Info("HPOMENBG Add accessory feature [" + tmp + "]");
            }

            return accFeatureList.Distinct().ToList();
        }

        /// <summary>
        /// Same pattern as GetAccessoryList but without the ChassisLighting condition; duplicates
        /// are removed before returning.
        /// </summary>
        private static List<string> GetOmenOptionalList(string dllNamespaceHeader)
        {
            List<string> omenOptionalList = new List<string>();

            string tmp = string.Empty;
            foreach (var omenOptional in DeviceModel.Instance.GetOmenOptionalBackgroundFeatures())
            {
                tmp = $"{dllNamespaceHeader}{omenOptional}";
                omenOptionalList.Add(tmp);
                OMENEventSource.Log.Info("HPOMENBG Add optional feature [" + tmp + "]");
            }

            return omenOptionalList.Distinct().ToList();
        }
    }
}
