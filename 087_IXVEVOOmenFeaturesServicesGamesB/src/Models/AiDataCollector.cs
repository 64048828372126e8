/*
 * Records one game session's performance data and ships it as a zip archive. The constructor
 * snapshots CPU, GPU, RAM and display lists. StartAsync begins a config-file read, waits the given
 * delay, and captures the process list, attached devices and country code. It then starts a timer
 * whose callback samples values that other code pushes in through the static Update methods.
 * StopAsync stops the timer and reads configs and processes again. It writes a JSON report and the
 * config files to a timestamped folder, zips it, deletes the folder and uploads the zip. The
 * sampled values are static, so every instance reads the same latest figures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using ITimer = IXVEVO.Omen.Features.Services.Games.Background.Utils.ITimer;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using Newtonsoft.Json;
using OmenEventSource = IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;
using IFileSystem = System.IO.Abstractions.IFileSystem;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    /// <summary>
    /// One instance follows one App between a StartAsync and a StopAsync call; the instance fields
    /// hold that session's snapshots and samples.
    /// </summary>
    public class AiDataCollector
    {
        /// <summary>
        /// Appended to the session folder path, so the archive is written as a sibling file of that
        /// folder rather than inside it.
        /// </summary>
        public static readonly string ArchiveExt = ".zip";
        public static readonly string PerformanceFileName = "perf-info.json";
        /// <summary>
        /// Fourteen digits from year to second; used as the folder-name prefix and to prefix saved
        /// config file names so start and stop copies stay apart.
        /// </summary>
        public static readonly string FileTimeFormatString = "yyyyMMddHHmmss";

        /// <summary>
        /// Static sample state written by the Update methods and read by each timer tick; each
        /// value stays null until its first update and is then recorded as -1 in a sample.
        /// </summary>
        private static int Pid { get; set; }
        private static string ProcessName { get; set; } = string.Empty;
        private static int? Fps { get; set; }
        private static int? CpuUsage { get; set; }
        private static int? CpuTemperature { get; set; }
        private static int? GpuUsage { get; set; }
        private static int? GpuTemperature { get; set; }
        private static double? NetworkUploadSpeed { get; set; }
        private static double? NetworkDownloadSpeed { get; set; }
        /// <summary>
        /// Set in StartAsync; if that fetch throws, the value left by any earlier session, or null,
        /// goes into the report.
        /// </summary>
        private static PerformanceControlData GamePerformanceControlData { get; set; }
        /// <summary>
        /// Exposes the live sample list itself; it is cleared by StartAsync and grows on every
        /// accepted timer tick.
        /// </summary>
        public IReadOnlyList<RealtimePerfInfo> RealtimePerfInfo => _realtimePerfInfo;

        private const string DEFAULT_APP_VERSION = "1.0.0.0";
        /// <summary>
        /// Processes whose name starts with this prefix are never sampled.
        /// </summary>
        private const string OMEN_PROCESS_PREFIX = "IXVEVO.Omen";

        /// <summary>
        /// Lower-cased executable names, built in the constructor from the comma-separated
        /// App.Executable; a sample is kept only when the current ProcessName is in this set.
        /// </summary>
        private readonly HashSet<string> _allowedProcesses;
        /// <summary>
        /// The hardware lists are read once at construction and reused unchanged in the full
        /// report.
        /// </summary>
        private readonly List<GpuInfo> _gpuInfoAtStart;
        private readonly List<CpuInfo> _cpuInfoAtStart;
        private readonly List<RamModule> _ramInfoAtStart;
        private readonly List<DisplayInfo> _displayInfoAtStart;
        private List<ProcessInfo> _processInfoAtStart;
        private List<ProcessInfo> _processInfoAtEnd;
        private CancellationTokenSource _appConfigsCts;
        /// <summary>
        /// Null until StartAsync runs; holds the start timestamp and the still-running config read.
        /// The timestamp becomes the report's launch time and the prefix for start-time config
        /// files.
        /// </summary>
        private (DateTime Timestamp, Task<IReadOnlyList<AppConfigFileReadResult>> Task)? _appConfigsAtStart;
        private readonly List<RealtimePerfInfo> _realtimePerfInfo = new List<RealtimePerfInfo>();
        private readonly IGamesRepository _gamesLiteRepository;
        private readonly string _appVersion;
        private readonly App _app;
        private readonly string _launchEventId;
        private readonly ITimer _realtimeDataTimer;
        private readonly IAnalyticsService _analyticsService;
        private readonly IFileService _fileService;
        private readonly IFileSystem _fileSystem;
        private readonly IArchiveService _archiveService;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IFileUploader _fileUploader;
        private readonly ISystemInfoProvider _systemInfoProvider;
        private readonly IFeatureToggle _featureToggle;
        private readonly IAppConfigsProvider _appConfigsProvider;
        private readonly BoostHelper _boostHelper;
        private readonly Status _ramStatus;
        /// <summary>
        /// Sessions at least this long get the full report; shorter ones get only the minimal
        /// NotEnoughDuration report.
        /// </summary>
        private readonly TimeSpan _minAppSessionDuration;
        /// <summary>
        /// Controls whether StopAsync sends an analytics exception on failure; it is also passed
        /// through to the uploader.
        /// </summary>
        private readonly bool _canReportDataCollectionError;
        private string _devices = string.Empty;
        private string _thirdPartyDevices = string.Empty;
        private string _bluetoothDevices = string.Empty;
        private string _countryCode = string.Empty;
        /// <summary>
        /// Runs from StartAsync to StopAsync, so the measured session includes the collection
        /// delay.
        /// </summary>
        private readonly Stopwatch _stopWatch = new Stopwatch();

        public AiDataCollector(App app, string launchEventId, IFeatureToggle featureToggle,
            ITimer realtimeDataTimer, IAnalyticsService analyticsService,
            IFileService fileService, IFileSystem fileSystem, IArchiveService archiveService,
            IJsonSerializer jsonSerializer, IFileUploader fileUploader,
            ISystemInfoProvider systemInfoProvider, IAppConfigsProvider appConfigsProvider,
            BoostHelper boostHelper, Status ramStatus, TimeSpan minAppSessionDuration,
            IGamesRepository gamesLiteRepository, bool canReportDataCollectionError)
        {
            _app = app;
            _launchEventId = launchEventId;
            _featureToggle = featureToggle;
            _realtimeDataTimer = realtimeDataTimer;
            _analyticsService = analyticsService;
            _fileService = fileService;
            _fileSystem = fileSystem;
            _archiveService = archiveService;
            _jsonSerializer = jsonSerializer;
            _fileUploader = fileUploader;
            _systemInfoProvider = systemInfoProvider;
            _appConfigsProvider = appConfigsProvider;
            _boostHelper = boostHelper;
            _ramStatus = ramStatus;
            _gamesLiteRepository = gamesLiteRepository;
            // An empty or whitespace version from the provider is replaced by DEFAULT_APP_VERSION.
            _appVersion = _systemInfoProvider.GetCurrentVersion();
            if (string.IsNullOrWhiteSpace(_appVersion))
            {
                _appVersion = DEFAULT_APP_VERSION;
            }
            _cpuInfoAtStart = _systemInfoProvider.GetCpuList();
            _gpuInfoAtStart = _systemInfoProvider.GetGpuList();
            _ramInfoAtStart = _systemInfoProvider.GetRamList();
            _displayInfoAtStart = _systemInfoProvider.GetDisplayList();
            _minAppSessionDuration = minAppSessionDuration;
            _canReportDataCollectionError = canReportDataCollectionError;
            // A null Executable gives an empty set, so CapturePerformanceData then keeps no
            // samples. For example, "Game.exe,Launcher.exe" becomes {"game.exe", "launcher.exe"}.
            _allowedProcesses = new HashSet<string>(_app.Executable?.ToLower().Split(',') ?? Array.Empty<string>());
        }

        /// <summary>
        /// The last caller wins. A zero pid or an empty name makes every following tick skip its
        /// sample.
        /// </summary>
        public static void UpdateFps(int pid, string processName, int fps)
        {
            Pid = pid;
            ProcessName = processName;
            Fps = fps;
        }

        public static void UpdateCpuInfo(int cpuUsage, int cpuTemperature)
        {
            CpuUsage = cpuUsage;
            CpuTemperature = cpuTemperature;
        }

        public static void UpdateGpuInfo(int gpuUsage, int gpuTemperature)
        {
            GpuUsage = gpuUsage;
            GpuTemperature = gpuTemperature;
        }

        public static void UpdateNetworkInfo(double uploadSpeed, double downloadSpeed)
        {
            NetworkUploadSpeed = uploadSpeed;
            NetworkDownloadSpeed = downloadSpeed;
        }

        /// <summary>
        /// Must run before StopAsync; it arms the stopwatch, the start-time config read and the
        /// sampling timer.
        /// </summary>
        public async Task StartAsync(DateTime utcNow, TimeSpan performanceDataCollectionDelay)
        {
            OmenEventSource.Log.Info($"Reading configuration files at session start for app {_app.ID} ('{_app.FriendlyName}')...");
            _stopWatch.Restart();
            // Cancels and replaces any config read left over from an earlier start, so a single
            // token belongs to the current session.
            _appConfigsCts?.Cancel();
            _appConfigsCts?.Dispose();
            _appConfigsCts = new CancellationTokenSource();

            // Not awaited here; StopAsync reads the task's Result later, and only on the
            // full-report path.
            _appConfigsAtStart = (utcNow, _appConfigsProvider.GetAppConfigsAsync(_app, _appConfigsCts.Token));


            OmenEventSource.Log.Info($"Starting performance data collection for app {_app.ID} ('{_app.FriendlyName}'), process name to track: {_app.ProcessNameToTrack}...");

            // Stop timer in the event it did not get stopped.
            _realtimeDataTimer.Stop();
            // Drops samples from an earlier session before the new timer starts adding.
            _realtimePerfInfo.Clear();

            // The process and device snapshots below are taken only after this delay, while the
            // stopwatch is already running.
            await Task.Delay(performanceDataCollectionDelay).ConfigureAwait(false);

            var processInfoAtStartTask = _systemInfoProvider.GetCurrentProcesses();
            var bluetoothDevicesTask = _systemInfoProvider.GetBtAttachedDevices();
            // GetAttachedDevices is wrapped in Task.Run so it runs on the thread pool alongside
            // the other reads.
            var devicesTask = Task.Run(_systemInfoProvider.GetAttachedDevices);
            var thirdPartyDevicesTask = _systemInfoProvider.GetAttached3rdPartyDevices();
            var countryCodeTask = _featureToggle.GetCountryCodeAsync();

            // If any of these tasks faults, WhenAll rethrows here, none of the fields below are
            // assigned, and the timer is never started.
            await Task.WhenAll(processInfoAtStartTask, bluetoothDevicesTask, devicesTask, thirdPartyDevicesTask, countryCodeTask).ConfigureAwait(false);
            _processInfoAtStart = processInfoAtStartTask.Result;
            _bluetoothDevices = bluetoothDevicesTask.Result;
            _devices = devicesTask.Result;
            _thirdPartyDevices = thirdPartyDevicesTask.Result;
            _countryCode = countryCodeTask.Result;

            // A failure here is only logged; collection still goes on and the timer still starts.
            try
            {
                GamePerformanceControlData = await _systemInfoProvider.GetPerformanceControlDataAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                OmenEventSource.Log.Error("StartAsync: Error during SetPerformanceControlSettings: " + ex.ToString());
            }

            OmenEventSource.Log.Info($"StartAsync: country: {_countryCode}, BT devices: {_bluetoothDevices}, attached devices: {_devices}, 3rd party devices: {_thirdPartyDevices}");
            // Each tick with an interval of 1000 passes the current UTC time to
            // CapturePerformanceData.
            _realtimeDataTimer.Start(1000, () => CapturePerformanceData(DateTime.UtcNow));
        }

        /// <summary>
        /// Builds the minimal report: only version, user, timestamp, game info and launch and exit
        /// times are filled in, with every hardware, process and sample field left null.
        /// </summary>
        private GamePerformanceData GetNotEnoughDurationGPData(DateTime utcNow, TimeSpan sessionDuration,
            DateTime? launchTimeUtc, DateTime? exitTimeUtc)
        {
            OmenEventSource.Log.Info($"Getting (not enough duration) performance data for app ID {_app.ID} ('{_app.FriendlyName}') …");

            return new GamePerformanceData(
                _appVersion,
                new UserInfo(_analyticsService.GetAgentClientID(), _countryCode),
                utcNow,
                new GameInfo(_app, _launchEventId, sessionDuration),
                null, // ComputerInfo
                null, // PowerInfo
                null, // RamInfo
                null, // CpuList
                null, // GpuList
                null, // DisplayList
                null, // StorageList
                launchTimeUtc,
                null, // ProcessesAtStart
                exitTimeUtc,
                null, // ProcessesAtEnd
                null, // RealtimePerfInfo
                null, // BoosterSettings
                null,  // PerformanceControlData
                null,  // Configuration files data
                AiCollectionStatus.NotEnoughDuration
                );
        }

        /// <summary>
        /// Builds the full report. The storage list and booster settings are read at stop time,
        /// while the other lists come from construction or StartAsync. The status is Success only
        /// when the overlay helper is running.
        /// </summary>
        private GamePerformanceData GetGamePerformanceData(DateTime utcNow, TimeSpan sessionDuration,
            DateTime? launchTimeUtc, DateTime? exitTimeUtc, GamePerformanceDataConfigFileResults configFileResults, bool isOverlayHelperRunning)
        {
            OmenEventSource.Log.Info($"Getting performance data for app ID {_app.ID} ('{_app.FriendlyName}') …");

            return new GamePerformanceData(
                _appVersion,
                new UserInfo(_analyticsService.GetAgentClientID(), _countryCode),
                utcNow,
                new GameInfo(_app, _launchEventId, sessionDuration),
                new ComputerInfo(_systemInfoProvider, _devices, _thirdPartyDevices, _bluetoothDevices),
                new PowerInfo(),
                new RamInfo(_ramInfoAtStart, _systemInfoProvider),
                _cpuInfoAtStart,
                _gpuInfoAtStart,
                _displayInfoAtStart,
                _systemInfoProvider.GetStorageList(),
                launchTimeUtc,
                _processInfoAtStart,
                exitTimeUtc,
                _processInfoAtEnd,
                _realtimePerfInfo,
                _boostHelper.GetBoosterSettingsData(),
                GamePerformanceControlData,
                configFileResults,
                isOverlayHelperRunning ? AiCollectionStatus.Success : AiCollectionStatus.OverlayHelperNotRunning
                );
        }

        /// <summary>
        /// Any exception inside the main block is caught below, logged, and optionally reported, so
        /// callers never see it.
        /// </summary>
        public async Task StopAsync(DateTime utcNow, bool isOverlayHelperRunning)
        {
            string appLogName = $"app {_app.ID} ('{_app.FriendlyName}')";
            OmenEventSource.Log.Info($"Stopping performance data collection for {appLogName}...");

            // Elapsed time since StartAsync's Restart decides between the full and the minimal
            // report.
            _stopWatch.Stop();
            var appSessionDuration = _stopWatch.Elapsed;

            try
            {
                // Stopped first so the sample list no longer grows while it is summarised and
                // written.
                _realtimeDataTimer.Stop();

                OmenEventSource.Log.Info($"Reading configuration files at session stop for {appLogName}...");
                try
                {
                    // Passes every sample's Fps, including -1 entries recorded before any FPS
                    // update; a repository failure is logged and does not stop the save.
                    _gamesLiteRepository.UpdateOrAddAverageFPSData(_app.ID, _realtimePerfInfo.Select(data => data.Fps).ToList());
                }
                catch (Exception ex)
                {
                    OmenEventSource.Log.Error(ex, $"Failed saving FPS data to LiteDB UpdateOrAddAverageFPSData");
                }

                string stopUtcTimeStr = utcNow.ToString(FileTimeFormatString);
                // This stop-time read gets no token, so nothing can cancel it.
                var stopConfigsTask = _appConfigsProvider.GetAppConfigsAsync(_app, CancellationToken.None);

                OmenEventSource.Log.Info($"Getting current processes at session stop for {appLogName}...");
                var processInfoAtEndTask = _systemInfoProvider.GetCurrentProcesses();

                await Task.WhenAll(stopConfigsTask, processInfoAtEndTask).ConfigureAwait(false);
                var stopConfigs = stopConfigsTask.Result;
                _processInfoAtEnd = processInfoAtEndTask.Result;

                // When there is no launch event id, a fresh GUID keeps the folder name unique.
                string launchId = string.IsNullOrEmpty(_launchEventId) ? Guid.NewGuid().ToString() : _launchEventId;
                // The folder is named "<stop stamp>-<launchId>" under the local application data
                // directory and the AI data subdirectory.
                var timeDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    GamesBgConstants.AI_DATA_DIRECTORY, $"{stopUtcTimeStr}-{launchId}");

                Directory.CreateDirectory(timeDirPath);

                var savedFilePaths = new List<string>();
                
                // For example, with a five-minute minimum a three-minute session takes the else
                // branch, and no config files are written.
                if (appSessionDuration >= _minAppSessionDuration)
                {
                    var startSaveConfigTasks = Array.Empty<Task<(string FilePath, AppConfigFileResultDto Result)>>();
                    // Null when StartAsync never ran, so only stop-time configs are saved.
                    if (_appConfigsAtStart != null)
                    {
                        // Result waits synchronously for the start-time read; if that read failed
                        // or was cancelled, the exception goes to the outer catch.
                        var startConfigs = _appConfigsAtStart.Value.Task.Result;
                        var startConfigsTimestamp = _appConfigsAtStart.Value.Timestamp;
                        var startConfigsPrefix = startConfigsTimestamp.ToString(FileTimeFormatString);
                        OmenEventSource.Log.Info($"Saving {startConfigs.Count} configuration files from app start for {appLogName} under '{startConfigsPrefix}'...");
                        // The two reads use different prefixes, so a file found at both start and
                        // stop is written twice under distinct names.
                        startSaveConfigTasks = startConfigs.Select(x => GetSaveConfigTask(timeDirPath, startConfigsPrefix, x)).ToArray();
                    }

                    OmenEventSource.Log.Info($"Saving {stopConfigs.Count} configuration files from app stop for {appLogName} under '{stopUtcTimeStr}'...");
                    var stopSaveConfigTasks = stopConfigs.Select(x => GetSaveConfigTask(timeDirPath, stopUtcTimeStr, x)).ToArray();

                    // Each save turns a write failure into an error result rather than throwing,
                    // so a bad config file does not abort the report.
                    await Task.WhenAll(startSaveConfigTasks.Concat(stopSaveConfigTasks)).ConfigureAwait(false);

                    // The report embeds the result DTO of every config read, including failed
                    // ones, while only written files are archived.
                    var dataPath = await SaveJsonDataAsync(Path.Combine(timeDirPath, PerformanceFileName),
                        GetGamePerformanceData(utcNow, appSessionDuration, _appConfigsAtStart?.Timestamp, utcNow,
                            new GamePerformanceDataConfigFileResults(
                                startSaveConfigTasks.Select(x => x.Result.Result).ToArray(),
                                stopSaveConfigTasks.Select(x => x.Result.Result).ToArray()
                                ), isOverlayHelperRunning)
                        ).ConfigureAwait(false);

                    OmenEventSource.Log.Info($"Finished saving all data for {appLogName}");

                    savedFilePaths.Add(dataPath);
                    // Entries with a null FilePath were skipped or failed to write, so they are
                    // left out of the archive.
                    savedFilePaths.AddRange(startSaveConfigTasks.Where(x => x.Result.FilePath != null).Select(x => x.Result.FilePath));
                    savedFilePaths.AddRange(stopSaveConfigTasks.Where(x => x.Result.FilePath != null).Select(x => x.Result.FilePath));
                }
                else
                {
                    var perfDpPath = await SaveJsonDataAsync(Path.Combine(timeDirPath, PerformanceFileName),
                        GetNotEnoughDurationGPData(utcNow, appSessionDuration, _appConfigsAtStart?.Timestamp, utcNow)).ConfigureAwait(false);
                    savedFilePaths.Add(perfDpPath);
                }

                // Zips, deletes the folder and uploads; a failure anywhere in this block ends in
                // the catch below.
                await UploadZipAsync(timeDirPath, savedFilePaths.ToArray()).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The analytics event is optional, while the error log below is always written.
                if (_canReportDataCollectionError)
                {
                    // Send out debug event
                    _analyticsService.TrackException($"{GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG}: Failure when processing Game stop event", false);
                }
                OmenEventSource.Log.Error(e, "Stopping failed");
            }
        }

        /// <summary>
        /// Returns the written path with its result DTO. When the read has no Success, no file is
        /// written and the DTO wraps the read result with no save name.
        /// </summary>
        private async Task<(string FilePath, AppConfigFileResultDto Result)> GetSaveConfigTask(string dirPath, string prefix, AppConfigFileReadResult appConfigFileReadResult)
        {
            if (appConfigFileReadResult.Success == null)
            {
                var errorDto = new AppConfigFileResultDto(appConfigFileReadResult, null);
                return (null, errorDto);
            }

            try
            {
                // The saved name is the prefix, a dash, and the template's file name; directories
                // are dropped.
                var saveFileName = GetConfigFileSaveName(prefix, appConfigFileReadResult.Success.PathTemplate);
                var filePath = Path.Combine(dirPath, saveFileName);

                await Task.Run(() => _fileSystem.File.WriteAllText(filePath, appConfigFileReadResult.Success.Contents)).ConfigureAwait(false);

                return (FilePath: filePath, Result: new AppConfigFileResultDto(appConfigFileReadResult, saveFileName));
            }
            catch (Exception e)
            {
                // On a write failure the DTO carries a FileSaveError naming the template and
                // matched path, and the path returned is null.
                OmenEventSource.Log.LogWarn($"Saving config file with path template '{appConfigFileReadResult.Success.PathTemplate}' failed. Skipping... {e}");
                var errorDto = new AppConfigFileResultDto(
                    new[]
                    {
                        new AppConfigFileErrorDto(
                            appConfigFileReadResult.Success.PathTemplate,
                            new[] { appConfigFileReadResult.Success.MatchedPath },
                            AppConfigFileError.FileSaveError,
                            e)
                    });
                return (null, errorDto);
            }
        }

        /// <summary>
        /// For example, prefix "P" and template "C:\Games\cfg\settings.ini" give "P-settings.ini".
        /// </summary>
        internal static string GetConfigFileSaveName(string prefix, string pathTemplate) => $"{prefix}-{Path.GetFileName(pathTemplate)}";

        /// <summary>
        /// Each file that cannot be added is logged and skipped. The archive is disposed before the
        /// folder is deleted, so after deletion the zip is the only local copy when the upload
        /// starts.
        /// </summary>
        private async Task UploadZipAsync(string archiveDirPath, string[] savedFilePaths)
        {
            string archivePath = archiveDirPath + ArchiveExt;
            OmenEventSource.Log.Info($"Adding app data files to archive '{archivePath}'...");
            using (var archive = _archiveService.CreateArchive(_fileService, archivePath))
            {
                foreach (var filePath in savedFilePaths)
                {
                    try
                    {
                        _archiveService.AddNewEntry(archive, filePath, Path.GetFileName(filePath));
                    }
                    catch (Exception e)
                    {
                        OmenEventSource.Log.LogException(e, $"Adding file '{filePath}' to archive '{archivePath}' failed", "UploadZipAsync");
                    }
                }
            }

            OmenEventSource.Log.Info("Deleting the unzipped app data folder...");
            _fileService.DeleteDirectory(archiveDirPath);

            OmenEventSource.Log.Info("Uploading zipped app data...");
            await _fileUploader.UploadFileAsync(archivePath, _canReportDataCollectionError, _launchEventId).ConfigureAwait(false);
        }

        /// <summary>
        /// Called on each timer tick; it adds a sample only when the static process is known, is
        /// not an Omen process, and is in the allowed set.
        /// </summary>
        internal void CapturePerformanceData(DateTime utcNow)
        {
            if (string.IsNullOrEmpty(ProcessName) ||
                ProcessName.StartsWith(OMEN_PROCESS_PREFIX) ||
                Pid == 0)
            {
                return;
            }

            // Compared in lower case, matching how _allowedProcesses was built.
            if (!_allowedProcesses.Contains(ProcessName.ToLower()))
            {
                return;
            }

            // The timestamp uses the round-trip "o" format; any metric not yet reported is stored
            // as -1.
            _realtimePerfInfo.Add(new RealtimePerfInfo(
                utcNow.ToString("o"),
                ProcessName,
                Fps ?? -1,
                CpuUsage ?? -1,
                CpuTemperature ?? -1,
                GpuUsage ?? -1,
                GpuTemperature ?? -1,
                GetRamUsage(),
                NetworkUploadSpeed ?? -1,
                NetworkDownloadSpeed ?? -1));
        }

        /// <summary>
        /// Serializes on the thread pool and returns the path so it can join the archive list;
        /// disposing the writers flushes the file before the path is used.
        /// </summary>
        private Task<string> SaveJsonDataAsync(string filePath, object data)
        {
            return Task.Run(() =>
            {
                using (var fileStream = _fileService.CreateFile(filePath))
                using (var writer = new StreamWriter(fileStream))
                using (var jsonTextWriter = new JsonTextWriter(writer))
                {
                    _jsonSerializer.Serialize(jsonTextWriter, data);
                    return filePath;
                }
            });
        }

        /// <summary>
        /// Returns 0 when the status update yields no rows or the first row lacks RAM_USAGE;
        /// otherwise the value is truncated, so 63.8 becomes 63.
        /// </summary>
        private int GetRamUsage()
        {
            var updatedValues = _ramStatus.Update();
            if (!(updatedValues.Count > 0 && updatedValues[0].TryGetValue("RAM_USAGE", out double usgValue)))
            {
                return 0;
            }

            return (int)usgValue;
        }
    }
}
