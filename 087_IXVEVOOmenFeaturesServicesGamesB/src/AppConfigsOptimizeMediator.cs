/*
 * Runs app config optimization in a background loop: each round makes attempts with retries, then
 * waits the configured update interval. An attempt takes repository apps that are not folders and
 * have a non-empty OmenAIIteration. It reads their config files while system and device
 * information is gathered in parallel, then sends both to the analytics web service for
 * recommendations. It applies each recommendation and stores positive target FPS values.
 * AppConfigOptimizationsCompleted reports every attempt, true on success and false on each
 * failure, retried or not.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public sealed class AppConfigsOptimizeMediator : IAppConfigsOptimizeMediator
    {
        /// <summary>
        /// Delays after failed attempts 1 to 5; a sixth failure ends the round, so by default a
        /// round makes at most six attempts.
        /// </summary>
        private static readonly TimeSpan[] DEFAULT_OPTIMIZE_CONFIGS_RETRY_INTERVALS =
        {
            TimeSpan.FromSeconds(1),
            TimeSpan.FromSeconds(1),
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(5)
        };

        private readonly BoostHelper _boostHelper;
        private readonly IGamesRepository _gamesRepository;
        private readonly ISystemInfoProvider _systemInfoProvider;
        private readonly IAppConfigsProvider _appConfigsProvider;
        private readonly IOmenAnalyticsWebService _omenAnalyticsWebService;
        private readonly IAppConfigsOptimizer _appConfigsOptimizer;
        private readonly IOmenAIToggleHelper _omenAIToggleHelper;
        /// <summary>
        /// Indexed by attempt number; an empty list gives one attempt per round and no retry.
        /// </summary>
        private readonly IReadOnlyList<TimeSpan> _optimizeConfigsRetryIntervals;

        public AppConfigsOptimizeMediator(
            BoostHelper boostHelper,
            IGamesRepository gamesRepository,
            ISystemInfoProvider systemInfoProvider,
            Func<AiConfig> aiConfigFactory,
            IAppConfigsProvider appConfigsProvider,
            IOmenAnalyticsWebService omenAnalyticsWebService,
            IAppConfigsOptimizer appConfigsOptimizer,
            IRegistryService registryService,
            Status ramStatus,
            IOmenAIToggleHelper omenAIToggleHelper,
            IReadOnlyList<TimeSpan> optimizeConfigsRetryIntervals = null)
        {
            _boostHelper = boostHelper;
            _gamesRepository = gamesRepository;
            _systemInfoProvider = systemInfoProvider;
            _appConfigsProvider = appConfigsProvider;
            _omenAnalyticsWebService = omenAnalyticsWebService;
            _appConfigsOptimizer = appConfigsOptimizer;
            _omenAIToggleHelper = omenAIToggleHelper;
            _optimizeConfigsRetryIntervals = optimizeConfigsRetryIntervals ?? DEFAULT_OPTIMIZE_CONFIGS_RETRY_INTERVALS;
        }

        /// <summary>
        /// Raised once per attempt, before any retry delay: true after a full pass, false after
        /// each failure.
        /// </summary>
        public event EventHandler<bool> AppConfigOptimizationsCompleted;

        /// <summary>
        /// Each round optimizes, then sleeps for the configured interval. When cancellation is
        /// requested it ends with OperationCanceledException, from the delay or the final check.
        /// </summary>
        public async Task StartOptimizingAppConfigsInBackgroundAsync(CancellationToken cancellationToken)
        {
            this.LogInfo($"Starting optimization of app configuration files on a background timer...");
            while (!cancellationToken.IsCancellationRequested)
            {
                await OptimizeAppConfigsWithRetryAsync(cancellationToken).ConfigureAwait(false);
                TimeSpan optimizationInterval;
                try
                {
                    // Read on every round rather than once. Any failure falls back to the 12-hour
                    // default instead of stopping the loop.
                    optimizationInterval = Entry.GetAiConfig().MinConfigUpdateInterval;
                }
                catch (Exception e)
                {
                    this.LogWarn($"Error getting {nameof(AiConfig.MinConfigUpdateInterval)}. Using {nameof(AiConfig.DefaultMinConfigUpdateInterval)} ({AiConfig.DefaultMinConfigUpdateInterval}) instead... {e}");
                    optimizationInterval = AiConfig.DefaultMinConfigUpdateInterval;
                }
                // Wait for delay, throwing if cancellation is requested
                await Task.Delay(optimizationInterval, cancellationToken).ConfigureAwait(false);
            }
            // Reached when the loop condition sees cancellation, so this exit also ends by
            // throwing.
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Returns normally after a success or after retries run out, so failures never end the
        /// outer loop; only cancellation of this token escapes.
        /// </summary>
        private async Task OptimizeAppConfigsWithRetryAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Runs Count + 1 times; r indexes the delay after a failed attempt, and the last
                // attempt has none left.
                for (var r = 0; r <= _optimizeConfigsRetryIntervals.Count; ++r)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    try
                    {
                        this.LogInfo($"Optimizing all supported app configuration files (attempt {r+1}/{_optimizeConfigsRetryIntervals.Count + 1})...");
                        await OptimizeAppConfigsAsync(cancellationToken).ConfigureAwait(false);
                        AppConfigOptimizationsCompleted?.Invoke(this, true);
                        return; // Success, stop retrying
                    }
                    catch (OperationCanceledException e) when (e.CancellationToken == cancellationToken)
                    {
                        throw; // Propagate cancellation to higher level, so it can be handled as desired
                    }
                    catch (Exception e)
                    {
                        // With the default list: attempt 1 (r = 0) fails and waits 1s; attempt 6
                        // (r = 5) fails, retrying is false, and the loop ends after a zero delay.
                        bool retrying = r < _optimizeConfigsRetryIntervals.Count;
                        TimeSpan retryDelay = retrying ? _optimizeConfigsRetryIntervals[r] : TimeSpan.Zero;
                        string retryMessage = retrying ? $"Retrying in {retryDelay}..." : "Retry attempts exhausted. Will try again at next optimize interval.";
                        this.LogWarn($"Error while optimizing all supported app configuration files. {retryMessage}... {e}");
                        AppConfigOptimizationsCompleted?.Invoke(this, false); // Failure, will retry or try again later
                        
                        await Task.Delay(retryDelay, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException e) when (e.CancellationToken == cancellationToken)
            {
                this.LogInfo($"Optimizing all supported app configuration files canceled");
                throw;
            }
            catch (Exception e)
            {
                this.LogException(e, $"Unexpected failure while optimizing all supported app configuration files. Will try again at next optimize interval.");
            }
        }

        /// <summary>
        /// Single pass without retries; exceptions reach the caller.
        /// </summary>
        public async Task OptimizeAppConfigsAsync(CancellationToken cancellationToken = default)
        {
            this.LogInfo($"Getting apps to optimize...");
            List<App> apps = _gamesRepository.GetAllApps();
            this.LogInfo($"Found {apps.Count} apps to potentially optimize");
            await OptimizeAppConfigsAsync(apps, cancellationToken).ConfigureAwait(false);
        }

        private async Task OptimizeAppConfigsAsync(IReadOnlyList<App> apps, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Started before filtering so system information is gathered while config files are
            // read.
            Task<OmenAnalyticsRecommendInput> getOmenAnalyticsRecommendInputTask = GetOmenAnalyticsRecommendInputAsync();
            App[] appsToOptimize = apps
                .Where(x => x.NodeType != NodeType.Folder && !String.IsNullOrEmpty(x.OmenAIIteration))
                .ToArray();
            this.LogInfo($"Optimizing {appsToOptimize.Length} apps (installed, with AI supported/enabled):\n{string.Join("\n\t", apps.Select(x => $"'{x.MetadataId}' ('{x.FriendlyName}')"))}");
            
            // Config reads for all apps run concurrently, and WhenAll keeps the results in the
            // order of appsToOptimize.
            Task<IReadOnlyList<AppConfigFileReadResult>[]> updateAppConfigFilePathsTask = Task
                .WhenAll(appsToOptimize.Select(x => UpdateAppConfigFilePathsAsync(x, cancellationToken)));
            // .Result is read only after both tasks finish, so it does not block; a fault in
            // either rethrows here and fails the attempt.
            await Task.WhenAll(new Task[] { updateAppConfigFilePathsTask, getOmenAnalyticsRecommendInputTask }).ConfigureAwait(false);

            OmenAnalyticsRecommendInput omenAnalyticsRecommendInput = getOmenAnalyticsRecommendInputTask.Result;
            omenAnalyticsRecommendInput.Apps = appsToOptimize;
            omenAnalyticsRecommendInput.AppConfigFileReadResults = updateAppConfigFilePathsTask.Result;

            // True when no read succeeded for any app, including when there are no apps, since All
            // on an empty sequence is true; the web service is then not called.
            if (omenAnalyticsRecommendInput.AppConfigFileReadResults.All(app => app.All(cfg => cfg.Success == null)))
            {
                this.LogInfo($"No app configs to optimize (or none succssfully read). Early exiting...\n\t{JsonConvert.SerializeObject(omenAnalyticsRecommendInput.AppConfigFileReadResults)}");
                return;
            }

            cancellationToken.ThrowIfCancellationRequested();
            this.LogInfo($"Getting optimal app config file contents for optimizable apps...");
            IReadOnlyList<OptimizeAppInfo> optimizeAppInfos = await _omenAnalyticsWebService.RecommendAsync(omenAnalyticsRecommendInput, cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();
            // Recommendations are applied concurrently. An exception from any one fails the
            // attempt before any target FPS is stored, while a false optimizer result is only
            // logged.
            await Task.WhenAll(optimizeAppInfos.Select(OptimizeAppConfigsAsync)).ConfigureAwait(false);
            foreach (OptimizeAppInfo optimizeAppInfo in optimizeAppInfos)
            {
                if (optimizeAppInfo.TargetFps > 0)
                {
                    _gamesRepository.UpdateOrAddTargetFPSData(optimizeAppInfo.App.MetadataId, optimizeAppInfo.TargetFps);
                }
            }

            // GetAttachedDevices is synchronous, so Task.Run lets it overlap the three async
            // queries; the remaining lists are fetched synchronously afterwards.
            async Task<OmenAnalyticsRecommendInput> GetOmenAnalyticsRecommendInputAsync()
            {
                Task<PerformanceControlData> performanceControlDataTask = _systemInfoProvider.GetPerformanceControlDataAsync();
                Task<string> devicesTask = Task.Run(_systemInfoProvider.GetAttachedDevices);
                Task<string> thirdPartyDevicesTask = _systemInfoProvider.GetAttached3rdPartyDevices();
                Task<string> bluetoothDevicesTask = _systemInfoProvider.GetBtAttachedDevices();
                await Task.WhenAll(new Task[] { performanceControlDataTask, devicesTask, thirdPartyDevicesTask, bluetoothDevicesTask }).ConfigureAwait(false);
                return new OmenAnalyticsRecommendInput
                {
                    BoosterSettingsData = _boostHelper.GetBoosterSettingsData(),
                    PerformanceControlData = performanceControlDataTask.Result,
                    ComputerInfo = new ComputerInfo(_systemInfoProvider, devicesTask.Result, thirdPartyDevicesTask.Result, bluetoothDevicesTask.Result),
                    PowerInfo = new PowerInfo(),
                    RamInfo = new RamInfo(_systemInfoProvider.GetRamList(), _systemInfoProvider),
                    CpuInfos = _systemInfoProvider.GetCpuList(),
                    GpuInfos = _systemInfoProvider.GetGpuList(),
                    DisplayInfos = _systemInfoProvider.GetDisplayList(),
                    StorageInfos = _systemInfoProvider.GetStorageList()
                };
            }

            // Returns every read result, failures included, so the request carries errors too.
            // ConfigFilePaths is overwritten and the app saved through AddApp only when at least
            // one read matched a path.
            async Task<IReadOnlyList<AppConfigFileReadResult>> UpdateAppConfigFilePathsAsync(App app, CancellationToken cancellationToken)
            {
                this.LogInfo($"Updating config file paths for app '{app.MetadataId}' ('{app.FriendlyName}')...");
                IReadOnlyList<AppConfigFileReadResult> appConfigReadResults = await _appConfigsProvider.GetAppConfigsAsync(app, cancellationToken).ConfigureAwait(false);
                string[] configFilePaths = appConfigReadResults.Where(x => x.Success != null).Select(x => x.Success.MatchedPath).ToArray();
                if (configFilePaths.Length == 0)
                {
                    return appConfigReadResults;
                }

                app.ConfigFilePaths = configFilePaths;
                _gamesRepository.AddApp(app);
                return appConfigReadResults;
            }

            // Skips an app when its own AI flag and the global toggle are both off;
            // short-circuiting means the global toggle is read only for apps whose flag is off.
            async Task OptimizeAppConfigsAsync(OptimizeAppInfo optimizeAppInfo)
            {
                var appName = $"app '{optimizeAppInfo.App.MetadataId}' ('{optimizeAppInfo.App.FriendlyName}')";
                if (!optimizeAppInfo.App.IsOmenAIActive && !_omenAIToggleHelper.GetOrCreateOmenAIGlobalToggleRegistryKeyValue())
                {
                    this.LogInfo($"Optimization is disabled for {appName} (and not enabled globally) so skipping it...");
                    return;
                }

                this.LogInfo($"Attempting config file optimization for {appName}");
                // A false result is logged as a warning without throwing, so it does not trigger a
                // retry.
                if (await _appConfigsOptimizer.OptimizeAppConfigsAsync(optimizeAppInfo).ConfigureAwait(false))
                {
                    this.LogInfo($"Successfully optimized config files for {appName}");
                }
                else
                {
                    this.LogWarn($"Failed to optimize config files for {appName}");
                }
            }
        }
    }
}
