/*
 * Assembles the full game performance report that is written to JSON. It holds a data version,
 * user, timestamp, hardware sections, launch and exit snapshots, realtime samples, settings and
 * the collection status. The constructor first reloads the do-not-collect list and then nulls each
 * top-level section that the list names. Null sections marked Ignore are left out of the JSON.
 * Nested objects passed in, such as GpuInfo or DisplayInfo, applied their own filters when they
 * were built, which may have been against the list from before this reload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    class GamePerformanceData
    {
        /// <summary>
        /// Every report carries this value in "version", no matter what data it contains.
        /// </summary>
        private const string DATA_VERSION = "1.0.6";
        /// <summary>
        /// Gives millisecond precision and appends a literal "Z" without converting the time, so
        /// callers must pass UTC values.
        /// </summary>
        private const string DATE_FORMAT_STR = "yyyy-MM-ddTHH:mm:ss.fffZ";

        [JsonProperty("appVersion", NullValueHandling = NullValueHandling.Ignore)]
        public string AppVersion { get; private set; }

        /// <summary>
        /// These properties have no Ignore setting, so a null value is written as null instead of
        /// being left out.
        /// </summary>
        [JsonProperty("version")]
        public string DataVersion { get; private set; }

        [JsonProperty("user")]
        public UserInfo User { get; private set; }

        [JsonProperty("date")]
        public string Date { get; private set; } // ISO-8601

        [JsonProperty("game", NullValueHandling = NullValueHandling.Ignore)]
        public GameInfo Game { get; private set; }

        [JsonProperty("computer", NullValueHandling = NullValueHandling.Ignore)]
        public ComputerInfo Computer { get; private set; }

        [JsonProperty("power", NullValueHandling = NullValueHandling.Ignore)]
        public PowerInfo Power { get; private set; }

        [JsonProperty("cpu", NullValueHandling = NullValueHandling.Ignore)]
        public List<CpuInfo> Cpu { get; private set; }

        [JsonProperty("gpu", NullValueHandling = NullValueHandling.Ignore)]
        public List<GpuInfo> Gpu { get; private set; }

        [JsonProperty("ram", NullValueHandling = NullValueHandling.Ignore)]
        public RamInfo Ram { get; private set; }

        [JsonProperty("display", NullValueHandling = NullValueHandling.Ignore)]
        public List<DisplayInfo> DisplayInfo { get; private set; }

        [JsonProperty("storage", NullValueHandling = NullValueHandling.Ignore)]
        public List<StorageInfo> Storage { get; private set; }

        [JsonProperty("launchTimeUtc", NullValueHandling = NullValueHandling.Ignore)]
        public string LaunchTimeIso8601 { get; private set; } // ISO-8601

        [JsonProperty("launchProcs", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProcessInfo> LaunchProcs { get; private set; }

        [JsonProperty("exitTimeUtc", NullValueHandling = NullValueHandling.Ignore)]
        public string ExitTimeIso8601 { get; private set; } // ISO-8601

        [JsonProperty("exitProcs", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProcessInfo> ExitProcs { get; private set; }

        [JsonProperty("gameData", NullValueHandling = NullValueHandling.Ignore)]
        public List<RealtimePerfInfo> GameData { get; private set; }

        [JsonProperty("boosterSettingsData", NullValueHandling = NullValueHandling.Ignore)]
        public BoosterSettingsData BoosterSettingsData { get; private set; }

        [JsonProperty("performanceControlData", NullValueHandling = NullValueHandling.Ignore)]
        public PerformanceControlData PerformanceControlData { get; private set; }

        [JsonProperty("configFileResults", NullValueHandling = NullValueHandling.Ignore)]
        public GamePerformanceDataConfigFileResults ConfigFileResults { get; private set; }

        /// <summary>
        /// StringEnumConverter writes the enum member's name instead of its number.
        /// </summary>
        [JsonProperty("collectionStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AiCollectionStatus CollectionStatus { get; private set; }

        /// <summary>
        /// Newtonsoft also uses this constructor when reading JSON, so deserializing reloads the
        /// config and applies the filters again.
        /// </summary>
        [JsonConstructor]
        public GamePerformanceData(string appVersion, UserInfo userInfo, DateTime utcNow, GameInfo gameInfo,
            ComputerInfo computerInfo, PowerInfo powerInfo, RamInfo ramInfo, List<CpuInfo> cpuInfo, List<GpuInfo> gpuInfo, List<DisplayInfo> displayInfo,
            List<StorageInfo> storageInfo, DateTime? launchTimeUtc, List<ProcessInfo> launchProcs, DateTime? exitTimeUtc, List<ProcessInfo> exitProcs,
            List<RealtimePerfInfo> realtimePerfInfo, BoosterSettingsData boosterSettingsData, PerformanceControlData performanceControlData, GamePerformanceDataConfigFileResults configFileResults, AiCollectionStatus collectionStatus)
        {
            // The reload runs before any CanCollect check below, so one report uses one consistent
            // list for its top-level fields.
            GamePerfDataHelper.RefreshAiConfigDoNotCollectList();

            this.DataVersion = DATA_VERSION;
            this.AppVersion = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.APP_VERSION) ? appVersion : null;
            this.User = userInfo;
            // The "o" round-trip format writes seven fractional digits and a zone suffix from the
            // DateTime kind, so its shape differs from the launch and exit times.
            this.Date = utcNow.ToString("o");
            this.Game = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAME) ? gameInfo : null;
            this.Computer = computerInfo;
            this.Power = powerInfo;
            this.Ram = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.RAM) ? ramInfo : null;
            this.Cpu = cpuInfo;
            this.Gpu = gpuInfo;
            this.DisplayInfo = displayInfo;
            this.Storage = storageInfo;
            // A missing launch time stays null, so "launchTimeUtc" is left out of the JSON.
            this.LaunchTimeIso8601 = launchTimeUtc?.ToString(DATE_FORMAT_STR, CultureInfo.InvariantCulture);
            this.LaunchProcs = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.LAUNCHPROCS) ? launchProcs : null;
            this.ExitTimeIso8601 = exitTimeUtc?.ToString(DATE_FORMAT_STR, CultureInfo.InvariantCulture);
            this.ExitProcs = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.EXITPROCS) ? exitProcs : null;
            // Realtime samples, CPU, GPU, display, storage, power and computer sections have no
            // top-level check here.
            this.GameData = realtimePerfInfo;
            this.BoosterSettingsData = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.BOOSTERSETTINGS_DATA) ? boosterSettingsData : null;
            this.PerformanceControlData = performanceControlData;
            this.ConfigFileResults = configFileResults;
            this.CollectionStatus = collectionStatus;
        }
    }
}
