/*
 * Chooses the power-control settings for a platform and SKU from up to three sources and keeps
 * them in the static Settings. The sources are a local packed file, an external JSON file in the
 * same per-user folder, and a resource embedded in the common assembly. The highest Version wins,
 * and ties favour External. DownloadSettingsFromCloud fetches a cloud index and compares it with
 * Settings.Version, so LoadInitialConfig must run first. A newer file is downloaded to
 * ConfigFilePath plus ".temp". RenameConfigFile later moves it onto the path that
 * LoadLocalSettings reads.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Utilities;
using System.Security.Cryptography;
using System.Text;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.IO.Compression;

namespace IXVEVO.Omen.Core.Model.Device.PowerControl
{
    public class PowerConfigHelper
    {
        #region Properties
        private const string FeatureName = "PowerControl";
        private static readonly string _configFileName = "PowerControlConfig.json";
        private static readonly string _appLogFolder = "HPOMEN";
        private static string _configFilePath;
        /// <summary>
        /// Built once from LocalApplicationData, _appLogFolder and _configFileName, then cached in
        /// _configFilePath for later reads.
        /// </summary>
        public static string ConfigFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_configFilePath))
                {
                    _configFilePath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), 
                        Path.Combine(_appLogFolder, _configFileName));
                }
                return _configFilePath;
            }
        }

        /// <summary>
        /// These three keys serve both as dictionary keys in LoadInitialConfig and as return values
        /// of GetLatestConfig.
        /// </summary>
        private const string Local = "Local";
        private const string External = "External";
        private const string Resource = "Resource";

        private static readonly string _s3_Path = "https://cdn.example/OMEN_PowerCfg/";

        /// <summary>
        /// Filled by DownloadSettingsFromCloud and read by NewerOnCloud; a null value makes
        /// NewerOnCloud report no update.
        /// </summary>
        private static List<PowerConfigInfo> _allSkuTable;

        /// <summary>
        /// Cleared at the start of each DownloadSettingsFromCloud. It is set only by
        /// DownloadNewConfig, after the temp file exists.
        /// </summary>
        public static bool _downloadedFromCloud = false;

        public static PlatformSettings Settings { get; set; }
        #endregion

        #region Load Configs
        /// <summary>
        /// Each loader returns null on failure. If all three are null, GetLatestConfig returns an
        /// empty key, the error branch runs, and Settings keeps its previous value, which is null
        /// on the first call.
        /// </summary>
        public static PlatformSettings LoadInitialConfig(string platform, string sku)
        {
            Dictionary<string, PlatformSettings> platformSettings = new Dictionary<string, PlatformSettings>();
            var postfix = GetPostfix(platform, sku);
            OMENEventSource.Log.Info($"LoadInitialConfig: Postfix = {postfix}");
            
            // Load local
            platformSettings.Add(Local, LoadLocalSettings());

            // Load external
            platformSettings.Add(External, ReadExternalSettings($"{postfix}.json"));

            // Load resource
            platformSettings.Add(Resource, LoadResourceSettings(postfix));

            // Compare versions, when same version, use external
            var latestConfigName = GetLatestConfig(platformSettings);
            OMENEventSource.Log.Info($"LoadInitialConfig: latestConfigName = {latestConfigName}");
            
            // The chosen settings are passed to Utility.ReadDataFromRegistry only after selection,
            // so the version comparison never sees registry-supplied data.
            if (platformSettings.ContainsKey(latestConfigName))
            {
                Settings = platformSettings[latestConfigName];
                OMENEventSource.Log.Info($"LoadInitialConfig: Settings version = {Settings.Version}");
                Utility.ReadDataFromRegistry(Settings, FeatureName);
            }
            else
            {
                OMENEventSource.Log.Error($"LoadInitialConfig exception: {latestConfigName} not existed");
            }
                
            return Settings;
        }
        /// <summary>
        /// Removes null entries from the caller's dictionary, then decides by how many sources
        /// remain. With one, it returns that key. With two, it returns the strictly newer one, and
        /// ties break per missing source. With three, it returns External if External is at least
        /// as new as both others, else the newer of Resource and Local, with ties going to Local.
        /// With none, it returns an empty string.
        /// </summary>
        private static string GetLatestConfig(Dictionary<string, PlatformSettings> platformSettings)
        {
            List<string> missingConfigList = new List<string> { PowerConfigHelper.Local, PowerConfigHelper.External, PowerConfigHelper.Resource };

            // Keys are copied with ToList because entries are removed inside the loop. Enumerating
            // Keys directly would throw.
            foreach (var key in platformSettings.Keys.ToList())
            {
                if (platformSettings[key] == null)
                {
                    OMENEventSource.Log.Info($"GetLatestConfig: Remove {key} because null value");
                    platformSettings.Remove(key);
                }
            }

            OMENEventSource.Log.Info($"GetLatestConfig: platformSettings.Count = {platformSettings.Count}");

            if (platformSettings.Count == 1)
            {
                // Only 1 setting, no version comparison
                return platformSettings.First().Key;
            }
            else if (platformSettings.Count == 2)
            {
                // Find who is missing, then get out who written in enum
                foreach (string key in platformSettings.Keys)
                {
                    // After this loop, missingConfigList holds only the single absent key.
                    if (missingConfigList.Contains(key))
                    {
                        missingConfigList.Remove(key);
                    }
                }
                OMENEventSource.Log.Info($"GetLatestConfig: Missing config: {missingConfigList[0]}");

                // Tie-breaks by missing source: without Local, a tie picks External; without
                // External, it picks Local; without Resource, it picks External.
                switch (missingConfigList[0])
                {
                    case PowerConfigHelper.Local:
                        {
                            if (platformSettings[Resource].Version > platformSettings[External].Version)
                            {
                                return PowerConfigHelper.Resource;
                            }
                            else
                            {
                                return PowerConfigHelper.External;
                            }
                        }
                    case PowerConfigHelper.External:
                        {
                            if (platformSettings[Resource].Version > platformSettings[Local].Version)
                            {
                                return PowerConfigHelper.Resource;
                            }
                            else
                            {
                                return PowerConfigHelper.Local;
                            }
                        }
                    case PowerConfigHelper.Resource:
                        {
                            if (platformSettings[Local].Version > platformSettings[External].Version)
                            {
                                return PowerConfigHelper.Local;
                            }
                            else
                            {
                                return PowerConfigHelper.External;
                            }
                        }
                }
            }
            else if (platformSettings.Count == 3)
            {
                // All 3
                if (platformSettings[External].Version == platformSettings[Local].Version && platformSettings[Local].Version == platformSettings[Resource].Version)
                {
                    OMENEventSource.Log.Info($"GetLatestConfig: All versions are the same");
                    return PowerConfigHelper.External;
                }
                else if (platformSettings[External].Version >= platformSettings[Local].Version && platformSettings[External].Version >= platformSettings[Resource].Version)
                {
                    OMENEventSource.Log.Info($"GetLatestConfig: Not all versions are the same but external is still the latest");
                    return PowerConfigHelper.External;
                }
                else
                {
                    OMENEventSource.Log.Info($"GetLatestConfig: Not all versions are the same, external is not the latest");
                    // Example: External 3, Local 5, Resource 5. External is not the newest, and
                    // Resource is not greater than Local, so Local is returned.
                    if (platformSettings[Resource].Version > platformSettings[Local].Version)
                    {
                        return PowerConfigHelper.Resource;
                    }
                    return PowerConfigHelper.Local;
                }
            }

            // Reached only when every source was null.
            return string.Empty;
        }
        /// <summary>
        /// Deletes the old file first, because File.Move throws when the destination already
        /// exists. Any exception is logged and swallowed. If the delete succeeds but the move
        /// fails, the temp file stays and ConfigFilePath is absent until a later call.
        /// </summary>
        public static void RenameConfigFile()
        {
            try
            {
                if (File.Exists(ConfigFilePath + ".temp"))
                {
                    OMENEventSource.Log.Info($"RenameConfigFile: Temp file found");
                    if (File.Exists(ConfigFilePath))
                    {
                        File.Delete(ConfigFilePath);
                        OMENEventSource.Log.Info($"RenameConfigFile: Delete old file");
                    }
                    File.Move(ConfigFilePath + ".temp", ConfigFilePath);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"RenameConfigFile exception: {e.Message}");
            }
        }
        /// <summary>
        /// Returns null when the file is missing, or when unpacking or deserializing throws.
        /// </summary>
        private static PlatformSettings LoadLocalSettings()
        {
            try
            {
                if (File.Exists(ConfigFilePath))
                {
                    OMENEventSource.Log.Info($"LoadLocalSettings: {ConfigFilePath} found");
                    var localSettings = Decrypt<PlatformSettings>(ConfigFilePath);
                    OMENEventSource.Log.Info($"LoadLocalSettings: Local version: {localSettings?.Version}");
                    return localSettings;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"LoadLocalSettings exception: {e.Message}");
            }
            OMENEventSource.Log.Info($"LoadLocalSettings: No local file found");
            return null;
        }

        /// <summary>
        /// Reads the JSON resource whose name is built from postfix, from the loaded assembly named
        /// IXVEVO.Omen.Core.Common. A missing assembly or resource throws inside the try. With
        /// popupErrorMessage true, it retries once with a default postfix chosen by device type:
        /// "Tracer10" for desktops, "Starmade_N20E" when BIOS performance control is supported, and
        /// "Gamora11" otherwise.
        /// </summary>
        public static PlatformSettings LoadResourceSettings(string postfix, bool popupErrorMessage = true)
        {
            string fileName = $"IXVEVO.Omen.Core.Common.PowerControl.JSON.{postfix}.json";
            OMENEventSource.Log.Info("Load resource settings: " + fileName);
            try
            {
                using (var stream = AppDomain.CurrentDomain.GetAssemblies().First(x => x.GetName().Name == "IXVEVO.Omen.Core.Common").GetManifestResourceStream(fileName))
                using (var reader = new StreamReader(stream))
                {
                    var json = reader.ReadToEnd();
                    var tableSettings = JsonConvert.DeserializeObject<PlatformSettings>(json);
                    // RawJson keeps the exact text read, alongside the deserialized object.
                    tableSettings.RawJson = json;
                    OMENEventSource.Log.Info($"LoadResourceSettings: Resource version: {tableSettings?.Version}");
                    return tableSettings;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"LoadResourceSettings(): {e.Message}, load default setting");
                // The fallback call passes false, so a failing default returns null instead of
                // recursing again.
                if (!popupErrorMessage)
                {
                    return null;
                }

                // Default
                string platform = string.Empty;
                string sku = string.Empty;
                if (DeviceModel.IsDesktop)
                {
                    platform = "Tracer10";
                }
                else if (PerformanceControlHelper.IsBiosPerformanceControlSupport)
                {
                    platform = "Starmade";
                    sku = "N20E";
                }
                else
                {
                    platform = "Gamora11";
                }
                return LoadResourceSettings(GetPostfix(platform, sku), false);
            }
        }
        /// <summary>
        /// jsonFile is a file name inside the same per-user folder as the local config. It returns
        /// null when the file is absent or reading or parsing throws; the error is logged.
        /// </summary>
        public static PlatformSettings ReadExternalSettings(string jsonFile)
        {
            PlatformSettings externalPlatformSettings = null;
            try
            {
                var externalFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine(_appLogFolder, jsonFile));
                OMENEventSource.Log.Info($"ReadExternalSettings(), external file path: {externalFilePath}");
                if (File.Exists(externalFilePath))
                {
                    OMENEventSource.Log.Info("ReadExternalSettings(), Read file");
                    using (StreamReader r = new StreamReader(externalFilePath))
                    {
                        string json = r.ReadToEnd();
                        externalPlatformSettings = JsonConvert.DeserializeObject<PlatformSettings>(json);
                        externalPlatformSettings.RawJson = json;
                    }

                    OMENEventSource.Log.Info($"ReadExternalSettings(), External version: {externalPlatformSettings?.Version}");
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"ReadExternalSettings error : {e.Message}");
            }

            return externalPlatformSettings;
        }
        #endregion

        #region Get/Download/Comparison
        /// <summary>
        /// Examples: ("Starmade", "N20E") gives "Starmade_N20E", ("Tracer10", "") gives "Tracer10",
        /// and (null, null) gives "".
        /// </summary>
        public static string GetPostfix(string platform, string sku)
        {
            string postfix;
            if (!string.IsNullOrEmpty(sku))
            {
                postfix = $"{platform}_{sku}";
            }
            else
            {
                postfix = platform ?? "";
            }
            return postfix;
        }
        /// <summary>
        /// Exceptions from GetAllSkuTableFromCloud are not caught here and reach the caller. A null
        /// Settings makes NewerOnCloud return false, so nothing is downloaded. The toast appears
        /// only after a successful download.
        /// </summary>
        public static async Task DownloadSettingsFromCloud(string platform, string sku)
        {
            OMENEventSource.Log.Info("Enter DownloadSettingsFromCloud");

            _downloadedFromCloud = false;
            _allSkuTable = await GetAllSkuTableFromCloud();
            if (_allSkuTable != null)
            {
                OMENEventSource.Log.Info("DownloadSettingsFromCloud _allSkuTable downloaded");
                if (NewerOnCloud(platform, sku))
                {
                    await DownloadNewConfig(platform, sku);
                }
            }
            else
            {
                OMENEventSource.Log.Error("DownloadSettingsFromCloud _allSkuTable download failed");
            }

            if (_downloadedFromCloud)
            {
                // The logo path is relative to the folder of the executing assembly.
                string imagePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
                Utility.SendToast(Resources.Text_Performance_Control, Resources.Text_PowerControl_Settings_Downloaded, default, imagePath, ToastTag.Apps);
                OMENEventSource.Log.Info("DownloadSettingsFromCloud Config downloaded from cloud.");
            }
        }
        /// <summary>
        /// The URL file name always uses "{platform}_{sku}", the same form NewerOnCloud matches
        /// against. For example ("Starmade", "N20E") ends in prod/Starmade_N20E.json. Because
        /// _s3_Path ends in '/', Path.Combine inserts no backslash.
        /// </summary>
        private static async Task DownloadNewConfig(string platform, string sku)
        {
            OMENEventSource.Log.Info("Enter DownloadNewConfig");

            var folder = Path.Combine(_s3_Path, "prod/");
            var downloadRequestBuilder = new DownloadRequestBuilder(Path.Combine(folder, $"{platform}_{sku}.json"), ConfigFilePath + ".temp");
            try
            {
                // A stale temp file is removed first, so the existence check after the download
                // reflects only this attempt.
                if (File.Exists(downloadRequestBuilder.FilePath))
                {
                    File.Delete(downloadRequestBuilder.FilePath);
                }

                using (var client = new HttpClientHelper(downloadRequestBuilder.RequestUri, downloadRequestBuilder.FilePath, false))
                {
                    // Progress is written only to the console.
                    client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                    {
                        Console.WriteLine(string.Format("{0}% ({1}/{2})", progressPercentage, totalBytesDownloaded, totalFileSize));
                    };
                    await client.StartDownload();
                }
                if (File.Exists(downloadRequestBuilder.FilePath))
                {
                    OMENEventSource.Log.Info("DownloadNewConfig Download success");
                    _downloadedFromCloud = true;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"DownloadNewConfig error : {e.Message}");
            }
        }
        /// <summary>
        /// Returns whatever list the fixed endpoint and path yield; the caller treats null as a
        /// failed download.
        /// </summary>
        private static async Task<List<PowerConfigInfo>> GetAllSkuTableFromCloud()
        {
            string restApiUri = "https://content.example/config";
            RestAPI restAPI = new RestAPI(restApiUri);
            string path = "/omencc-powercontrol-config-1.0";
            return await restAPI.GetAsync<List<PowerConfigInfo>>(path, null);
        }
        /// <summary>
        /// Looks up the index entry named "{platform}_{sku}"; a missing entry counts as version 0.
        /// Example: cloud version 7 against Settings.Version 5 returns true. A null Settings throws
        /// inside the try and returns false.
        /// </summary>
        private static bool NewerOnCloud(string platform, string sku)
        {
            if (_allSkuTable == null)
            {
                OMENEventSource.Log.Info($"NewerOnCloud _allSkuTable is null");
                return false;
            }
            
            try
            {
                PowerConfigInfo cloudConfig = _allSkuTable.FirstOrDefault(i => i.Name == $"{platform}_{sku}");
                int cloudVersion = cloudConfig?.Version ?? 0;
                OMENEventSource.Log.Info($"NewerOnCloud cloudVersion = {cloudVersion}, Settings.Version = {Settings.Version}");
                return cloudVersion > Settings.Version;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"NewerOnCloud exception: {e.Message}");
                return false;
            }
        }
        #endregion

        /// <summary>
        /// The file layout is a header, then gzip data holding UTF-16 JSON. The header's length
        /// equals the UTF-16 byte count of secretKey; its bytes are skipped, not compared. A file
        /// shorter than the header makes RemoveRange throw, which LoadLocalSettings catches.
        /// </summary>
        private static T Decrypt<T>(string filePath) 
        {
            if (File.Exists(filePath))
            {
                var secretKey = "OMEN Command Center";
                var prefix = Encoding.Unicode.GetBytes(secretKey);
                var inputBytes = new List<byte>(File.ReadAllBytes(filePath));
                inputBytes.RemoveRange(0, prefix.Length);
                byte[] decompressedInputBytes = DecompressGzipBytes(inputBytes.ToArray());
                var decryptedString = Encoding.Unicode.GetString(decompressedInputBytes);
                T result = JsonConvert.DeserializeObject<T>(decryptedString);
                // For PlatformSettings, RawJson is set to the decoded text, as the other two
                // loaders do.
                if (typeof(T) == typeof(PlatformSettings))
                {
                    PlatformSettings platformSettings = result as PlatformSettings;
                    platformSettings.RawJson = decryptedString;
                    return (T)(object)platformSettings;
                }
                
                return result;
            }
            else
            {
                return default;
            }
        }

        /// <summary>
        /// Decompresses the whole input in memory. The gzip stream is disposed before ToArray, so
        /// the output is complete when copied out.
        /// </summary>
        private static byte[] DecompressGzipBytes(byte[] input)
        {
            using (var inputStream = new MemoryStream(input))
            using (var outputStream = new MemoryStream())
            {
                using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                {
                    gZipStream.CopyTo(outputStream);
                }
                return outputStream.ToArray();
            }
        }
    }
}
