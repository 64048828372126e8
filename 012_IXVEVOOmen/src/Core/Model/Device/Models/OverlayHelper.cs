/*
 * Works out which background features the current device has and makes sure a migration ini lists
 * the plugin DLLs those features need. GetFeatureListsByPlatform turns each background feature of
 * the detected device into a prefixed name. CreateAdditionalMigrateIni takes a list in that form
 * and matches it against FileList's plugin map, plus an optional fan-monitor plugin. It then
 * appends any missing DLL paths to AdditionalFeature.ini and rereads and returns the whole file.
 * Lines are only appended, never removed.
 */
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class OverlayHelper
    {
        public static List<string> CreateAdditionalMigrateIni(List<string> featureList)
        {
            OMENEventSource.Log.Info("CreateAdditionalMigrateIni()");
            foreach (var i in featureList)
            {
                OMENEventSource.Log.Info("CreateAdditionalMigrateIni(): featureList: " + i);
            }

            List<string> iniFileLines = new List<string>();
            List<string> addToIniFile = new List<string>();
            List<string> finalFileLines = new List<string>();
            Dictionary<string, string> pathFeatureLists = new Dictionary<string, string>();

            try
            {
                // The ini lives in a fixed publisher subfolder under the user's
                // LocalApplicationData. If the Overlay folder does not exist, writing throws and
                // the catch returns an empty list.
                string applicationStorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers", "v10z8vjag6ke6", "Overlay", "AdditionalFeature.ini");

                // load existing ini content
                if (File.Exists(applicationStorePath))
                {
                    // The existing lines are kept only for the duplicate check below. That check
                    // compares whole lines exactly and is case-sensitive, so a path with extra
                    // spaces counts as missing.
                    using (StreamReader sr = new StreamReader(applicationStorePath))
                    {
                        string line = string.Empty;
                        while ((line = sr.ReadLine()) != null)
                        {
                            iniFileLines.Add(line);
                        }
                        sr.Close();
                    }
                }

                // compare existing ini content & store data
                pathFeatureLists = new Dictionary<string, string>(FileList._additionalPlugin_Store);
                // create temp additional migrate ini for PerformanceControlPlugin on total control version64
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    // The map is a copy, so this Add does not change the shared static FileList
                    // map on later calls.
                    pathFeatureLists.Add(@".\Overlay\Plugins\FanMonitorPlugin\FanMonitorPlugin.dll", "IXVEVO.Omen.Background.PerformanceControl");
                }

                // A path is queued only when its feature name is in featureList and the path is
                // not already a line in the file. For example, with PerformanceControl in
                // featureList, fan control supported and an empty ini, both plugin paths are
                // appended.
                foreach (var path in pathFeatureLists)
                {
                    // if product have this feature but not exist in ini, add into list(to be add into ini)
                    if (featureList.Contains(path.Value))
                    {
                        if (!iniFileLines.Contains(path.Key))
                        {
                            addToIniFile.Add(path.Key);
                            OMENEventSource.Log.Info("CreateAdditionalMigrateIni(): " + path.Key + " add to addToIni");
                        }
                        else
                        {
                            OMENEventSource.Log.Info("CreateAdditionalMigrateIni(): " + path.Key + " already exist in ini");
                        }
                    }
                }
                OMENEventSource.Log.Info($"CreateAdditionalMigrateIni(): addToIni.Count: {addToIniFile.Count}");

                // write data in ini
                if (addToIniFile.Count > 0)
                {
                    // The true argument opens the file in append mode and creates it if absent, so
                    // existing lines are kept.
                    using (StreamWriter sw = new StreamWriter(applicationStorePath, true))
                    {
                        OMENEventSource.Log.Info($"CreateAdditionalMigrateIni(): start StreamWriter");
                        foreach (var add in addToIniFile)
                        {
                            sw.WriteLine(add);
                            OMENEventSource.Log.Info($"CreateAdditionalMigrateIni(): StreamWriter writeline {add}");
                        }
                        sw.Close();
                    }
                }

                // load final data
                if (File.Exists(applicationStorePath))
                {
                    // The file is read again after writing, so the result matches the file on
                    // disk, including lines that did not come from the map.
                    using (StreamReader sr = new StreamReader(applicationStorePath))
                    {
                        string line = string.Empty;
                        while ((line = sr.ReadLine()) != null)
                        {
                            finalFileLines.Add(line);
                        }
                        sr.Close();
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("CreateAdditionalMigrateIni() exception: " + e.Message + " , stack: " + e.StackTrace);
            }
            // After an exception, only the lines already gathered by the final read are returned,
            // which is empty if the failure came earlier.
            return finalFileLines;
        }

        /// <summary>
        /// Gets the feature lists by platform, example "IXVEVO.Omen.Background.PT" will return based on platform data
        /// </summary>
        /// <returns>The feature lists by platform.</returns>
        public static List<string> GetFeatureListsByPlatform()
        {
            OMENEventSource.Log.Info("GetFeatureListsByPlatform()");
            string backgroundTitle = "IXVEVO.Omen.Background.";
            List<string> featureLists = new List<string>();

            DeviceEnums.DeviceType deviceType = DeviceModel.Instance.GetDevice();
            OMENEventSource.Log.Info($"GetFeatureListsByPlatform() deviceType={deviceType}");
            // The enum's zero value ends the method with an empty list, and an empty background
            // feature set below does the same.
            if (deviceType == 0)
            {
                return featureLists;
            }

            var backgroundFeature = DeviceModel.Instance.GetDeviceBackgroundFeatures(deviceType);
            if (backgroundFeature.Count == 0)
            {
                return featureLists;
            }

            foreach (DeviceEnums.DeviceBackgroundFeature feature in backgroundFeature)
            {
                // Example: feature PerformanceControl becomes
                // "IXVEVO.Omen.Background.PerformanceControl".
                string featureString = $"{backgroundTitle}{feature}";
                featureLists.Add(featureString);
                OMENEventSource.Log.Info($"OverlayBG Add feature [{featureString}]");
            }

            return featureLists;
        }
    }
}
