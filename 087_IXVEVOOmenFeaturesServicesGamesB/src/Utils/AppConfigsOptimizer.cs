/*
 * Writes optimized contents into a game's config files and can later restore them. Before writing,
 * it backs up each original into a folder named after the app's current iteration, next to the
 * config. If the game is running, or a write fails, the request is held in memory and retried when
 * the game-closed event arrives. Revert requests are also stored as a JSON set of metadata ids in
 * the current user's settings registry key, and they are replayed when the object is built. A
 * successful optimize raises the app's iteration and saves it through the repository, a successful
 * revert lowers it, and each outcome is published through the event aggregator.
 */
using Castle.Core.Internal;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Background.Events;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public class AppConfigsOptimizer : IAppConfigsOptimizer
    {
        private IGamesRepository GamesRepository { get; }

        private IRegistryService RegistryService { get; }

        private IEventAggregator EventAggregator { get; }

        /// <summary>
        /// Holds ids added by the launch event and by process lookups, and removed by the close
        /// event. A match here skips the process lookup.
        /// </summary>
        private List<string> RunningAppMetadataIds { get; } = new List<string>();

        /// <summary>
        /// Pending optimize requests, kept in memory only and keyed by metadata id. IncrementApp
        /// removes an entry once its optimization succeeds.
        /// </summary>
        private ConcurrentDictionary<string, OptimizeAppInfo> AppsToOptimize { get; } = new ConcurrentDictionary<string, OptimizeAppInfo>();

        /// <summary>
        /// In-memory copy of pending reverts. The registry holds the same ids so they survive a
        /// restart.
        /// </summary>
        private ConcurrentDictionary<string, App> AppsToRevert { get; } = new ConcurrentDictionary<string, App>();

        public AppConfigsOptimizer(IRegistryService registryService, IGamesRepository gamesRepository, IEventAggregator eventAggregator)
        {
            RegistryService = registryService;
            GamesRepository = gamesRepository;
            EventAggregator = eventAggregator;

            // The close event is where saved optimize and revert requests get retried.
            GameLaunchedEvent.Instance.Subscribe(OnAppLaunched);
            GameClosedEvent.Instance.Subscribe(OnAppClosed);

            // The returned task is discarded. Saved reverts start as soon as the dependencies
            // above are assigned.
            _ = DoSavedRevertsAsync();
        }

        public async Task<bool> OptimizeAppConfigsAsync(OptimizeAppInfo optimizeAppInfo)
        {
            // The caller gets a pending task back before any process lookup or file work runs.
            await Task.Yield();

            var app = optimizeAppInfo.App;
            var logAppName = GetLogAppName(app);

            // An empty iteration means OMEN AI is off for this app, and nothing is saved for
            // later.
            if (string.IsNullOrEmpty(app.OmenAIIteration))
            {
                this.LogInfo($"OMEN AI not supported/enabled for {logAppName}");
                return false;
            }

            if (IsAppRunning(app))
            {
                this.LogInfo($"Target app is currently running, saving optimization request for {logAppName}...");
                SaveOptimizationRequest(optimizeAppInfo);
                return false;
            }

            this.LogInfo($"Optimizing config files for supported {logAppName}...");
            // A failed attempt is saved too, so the next close of the game retries it.
            if (!ApplyOptimizations(optimizeAppInfo, logAppName))
            {
                this.LogInfo($"Failed attempting to optimize configs for {logAppName}");
                SaveOptimizationRequest(optimizeAppInfo);
                return false;
            }

            // This is published only after the files are written, the iteration is incremented and
            // the recommended settings are recorded.
            EventAggregator.GetEvent<OmenAIConfigOptimizationApplied>().Publish(app.MetadataId);

            return true;
        }

        public async Task<bool> RevertAppConfigsAsync(App app)
        {
            await Task.Yield();

            var logAppName = GetLogAppName(app);

            if (string.IsNullOrEmpty(app.MetadataId))
            {
                this.LogWarn($"Unable to revert config files for {logAppName}");
                return false;
            }

            // Drops any pending optimization, so a later close cannot re-apply configs that are
            // being reverted.
            _ = AppsToOptimize.TryRemove(app.MetadataId, out _);

            // If currently running, clean up later
            if (IsAppRunning(app))
            {
                SaveRevertRequest(app);
                this.LogInfo($"Saving revert request for running {logAppName}, OmenAIIteration: {app.OmenAIIteration}");
                return false;
            }
            else if (RevertOmenAI(app))
            {
                RemoveRevertRequest(app);
                EventAggregator.GetEvent<OmenAIConfigRevertSuccessful>().Publish(app.MetadataId);
                return true;
            }

            // Otherwise, check again during GameClosedEvent / AppClosed 
            SaveRevertRequest(app);
            this.LogError($"Error while reverting config files for {logAppName} (saving for retry), OmenAIIteration: {app.OmenAIIteration}");
            return false;
        }

        #region Private Methods - Optimize
        /// <summary>
        /// Only apps with both a metadata id and an iteration are tracked. Other apps rely on the
        /// process lookup in IsAppRunning.
        /// </summary>
        private void OnAppLaunched(GameLaunchedEventParameters eventParameters)
        {

            if (eventParameters.App == null)
            {
                return;
            }

            var app = eventParameters.App;

            if (string.IsNullOrEmpty(app.MetadataId)
                || string.IsNullOrEmpty(app.OmenAIIteration))
            {
                return;
            }

            RunningAppMetadataIds.Add(app.MetadataId);

            this.LogInfo($"Omen AI App Launched {GetLogAppName(app)}");
        }

        /// <summary>
        /// A saved revert takes precedence over a saved optimization for the same id. A failed
        /// retry of either leaves its request in place for the next close.
        /// </summary>
        private void OnAppClosed(App app)
        {
            if (app == null)
            {
                return;
            }

            string logAppName = GetLogAppName(app);

            if (RunningAppMetadataIds.Contains(app.MetadataId))
            {
                this.LogInfo($"Omen AI App Closed {logAppName}");
                _ = RunningAppMetadataIds.Remove(app.MetadataId);
            }

            if (AppsToRevert.ContainsKey(app.MetadataId))
            {
                this.LogInfo($"Reverting config files (per saved request) for {logAppName}");
                if (RevertOmenAI(app))
                {
                    RemoveRevertRequest(app);
                    EventAggregator.GetEvent<OmenAIConfigRevertSuccessful>().Publish(app.MetadataId);
                }
            }
            else if (AppsToOptimize.ContainsKey(app.MetadataId))
            {
                this.LogInfo($"Optimizing config files (per saved request) for {logAppName}");
                // ContainsKey was just checked, so the lookup result is not tested.
                _ = AppsToOptimize.TryGetValue(app.MetadataId, out OptimizeAppInfo optimizeAppInfo);
                if (ApplyOptimizations(optimizeAppInfo, logAppName))
                {
                    EventAggregator.GetEvent<OmenAIConfigOptimizationApplied>().Publish(app.MetadataId);
                }
            }
        }

        /// <summary>
        /// The process name is the icon path's file name without its extension, so "C:\G\game.exe"
        /// looks for "game". The process objects are disposed at once because only the count is
        /// used. A hit is cached in the running list until the close event.
        /// </summary>
        private bool IsAppRunning(App app)
        {
            if (RunningAppMetadataIds.Contains(app.MetadataId))
            {
                return true;
            }

            Process[] runningApp = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(app.FullIconPath));
            Array.ForEach(runningApp, x => x.Dispose());

            var isRunning = runningApp.Length > 0;

            if (isRunning)
            {
                RunningAppMetadataIds.Add(app.MetadataId);
            }

            return isRunning;
        }

        /// <summary>
        /// If the backup fails, nothing is written. If a write throws partway, earlier files stay
        /// changed, the backups remain, and the method returns false.
        /// </summary>
        private bool ApplyOptimizations(OptimizeAppInfo optimizeAppInfo, string appName)
        {
            if (!SaveAppConfigs(optimizeAppInfo.App))
            {
                return false;
            }

            try
            {
                foreach (var optimizeFileInfo in optimizeAppInfo.OptimizeConfigFileInfos)
                {
                    // Only files whose read succeeded have a matched path to write to.
                    if (optimizeFileInfo.AppConfigFileReadResult.Success != null)
                    {
                        File.WriteAllText(optimizeFileInfo.AppConfigFileReadResult.Success.MatchedPath, optimizeFileInfo.NewContents);
                    }
                }

                // The increment happens after the writes, so backups sit under the old iteration
                // number. RevertToSavedConfigs looks there by subtracting one.
                IncrementApp(optimizeAppInfo.App);
                RecordRecommendedSettings(optimizeAppInfo);

                this.LogInfo($"Optimizations applied successfully for {appName}");

                return true;
            }
            catch (Exception ex)
            {
                this.LogException(ex, $"Error when optimizing config files for {appName}");
            }

            return false;
        }

        /// <summary>
        /// A non-numeric iteration parses as 0 and becomes "1", and "2" becomes "3". The new value
        /// is then saved to the repository.
        /// </summary>
        private void IncrementApp(App app)
        {
            _ = AppsToOptimize.TryRemove(app.MetadataId, out _);
            _ = int.TryParse(app.OmenAIIteration, out int iteration);
            app.OmenAIIteration = $"{iteration + 1}";
            app.OmenIterationTimes?.Add(app.OmenAIIteration, DateTime.Now);
            _ = GamesRepository.AddApp(app);
        }
        #endregion

        #region Private Methods - Revert
        /// <summary>
        /// Restoring the files decides the result. Recommended settings are tried at most 3 times,
        /// and their outcome does not change the return value.
        /// </summary>
        private bool RevertOmenAI(App app)
        {
            if (RevertToSavedConfigs(app))
            {
                for (int i = 0, maxTries = 3; i < maxTries && !RevertRecommendedSettings(app); i++)
                {
                    // attempt again
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Every config path is processed in turn. Missing backups
        /// count as success, so a revert is not retried forever. The backup folder is iteration
        /// minus 1, and int.Parse throws on a non-numeric iteration.
        /// </summary>
        private bool RevertToSavedConfigs(App app)
        {
            var logAppName = GetLogAppName(app);

            if (!app.ConfigFilePaths.IsNullOrEmpty())
            {
                foreach (var configPath in app.ConfigFilePaths)
                {
                    // For iteration "3" this reads folder "2", where SaveAppConfigs put the backup
                    // before IncrementApp moved the app to 3. The parse sits outside the try, so
                    // its exception escapes to the caller.
                    var backupDir = GetConfigsDirectoryPath(configPath, $"{int.Parse(app.OmenAIIteration) - 1}");
                    var backupPath = Path.Combine(backupDir, Path.GetFileName(configPath));

                    try
                    {
                        // In case file was overwritten
                        File.Copy(backupPath, configPath, true);
                        // The backup is removed once restored, so a later optimization at
                        // the same iteration creates a fresh backup.
                        File.Delete(backupPath);
                        // Configs in the same directory share one backup folder, so the folder is
                        // deleted only after its last file is restored.
                        if (!Directory.EnumerateFileSystemEntries(backupDir).Any())
                        {
                            Directory.Delete(backupDir, true);
                        }

                        this.LogInfo($"Reverted config for {logAppName}");
                    }
                    catch (FileNotFoundException ex)
                    {
                        this.LogException(ex, $"File not found for {logAppName}, '{app.ConfigFilePaths}', '{app.OmenAIIteration}'");
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        this.LogException(ex, $"Directory not found for {logAppName}, '{app.ConfigFilePaths}', '{app.OmenAIIteration}'");
                    }
                    catch (Exception ex)
                    {
                        this.LogException(ex, $"Exception for {logAppName}");
                        return false;
                    }
                }
            }

            return true;
        }

        private bool RevertRecommendedSettings(App app)
        {
            var logAppName = GetLogAppName(app);
            // A non-numeric iteration is passed to the repository as 0.
            _ = int.TryParse(app.OmenAIIteration, out int iteration);
            var success = GamesRepository.RevertRecommendedGameSettings(app.MetadataId, iteration);
            this.LogInfo($"Reverted recommended settings for {logAppName}: {success}");
            return success;
        }
        #endregion

        #region Private Methods - Optimization/Revert Requests
        /// <summary>
        /// The first request for an id is kept, and later ones are ignored until it is removed.
        /// </summary>
        private void SaveOptimizationRequest(OptimizeAppInfo optimizeAppInfo)
        {
            if (!AppsToOptimize.ContainsKey(optimizeAppInfo.App.MetadataId))
            {
                _ = AppsToOptimize.TryAdd(optimizeAppInfo.App.MetadataId, optimizeAppInfo);
            }
        }

        /// <summary>
        /// The registry copy is written before the in-memory add. The saved event fires only the
        /// first time an id enters AppsToRevert.
        /// </summary>
        private void SaveRevertRequest(App app)
        {
            if (!AppsToRevert.ContainsKey(app.MetadataId))
            {
                var metaDataIds = GetSavedMetadataIdsToRevert();

                if (metaDataIds.Add(app.MetadataId))
                {
                    SaveMetadataIdsToRevert(metaDataIds);
                }

                _ = AppsToRevert.TryAdd(app.MetadataId, app);

                EventAggregator.GetEvent<OmenAIConfigRevertSaved>().Publish(app.MetadataId);
            }
        }

        /// <summary>
        /// Besides dropping the request, this lowers the iteration by one, so "3" becomes "2" and
        /// "1" becomes the enabled constant. The timestamp entry for the dropped iteration is
        /// removed and the app is saved.
        /// </summary>
        private void RemoveRevertRequest(App app)
        {
            var metaDataIds = GetSavedMetadataIdsToRevert();

            if (metaDataIds.Remove(app.MetadataId))
            {
                SaveMetadataIdsToRevert(metaDataIds);
            }

            if (!string.IsNullOrEmpty(app.OmenAIIteration))
            {
                _ = int.TryParse(app.OmenAIIteration, out int iteration);
                _ = app.OmenIterationTimes.Remove(app.OmenAIIteration);
                app.OmenAIIteration = iteration - 1 > 0 ? $"{iteration - 1}" : OmenAIConstants.ENABLED_ITERATION;
                _ = GamesRepository.AddApp(app);
            }

            _ = AppsToRevert.TryRemove(app.MetadataId, out _);
        }

        private void SaveMetadataIdsToRevert(IReadOnlyCollection<string> metadataIds)
        {
            // The ids are stored as one JSON array string under the settings subkey in
            // HKEY_CURRENT_USER.
            using (var keys = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
            {
                keys.SetValue(OmenAIConstants.REGISTRY_REVERT_REQUESTS, JsonConvert.SerializeObject(metadataIds));
            }
        }

        /// <summary>
        /// Uninstalled apps just have their request dropped, while the rest go through
        /// RevertAppConfigsAsync at the same time. Saved ids the repository returns no game for
        /// stay in the registry.
        /// </summary>
        private async Task DoSavedRevertsAsync()
        {
            var savedMetadataIdsToRevert = GetSavedMetadataIdsToRevert();

            await Task.WhenAll(GamesRepository.GetGamesByMetadataID(savedMetadataIdsToRevert).Select(app =>
            {
                if (app.IsUninstalled)
                {
                    RemoveRevertRequest(app);
                    return Task.CompletedTask;
                }

                return RevertAppConfigsAsync(app);

            })).ConfigureAwait(false);
        }

        /// <summary>
        /// A new set is returned on each call, and callers change it and write it back. A missing
        /// value, an empty value or JSON "null" all yield an empty set.
        /// </summary>
        private HashSet<string> GetSavedMetadataIdsToRevert()
        {
            using (var keys = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
            {
                _ = keys.TryGetValue(OmenAIConstants.REGISTRY_REVERT_REQUESTS, out string savedRevertRequests, RegistryValueOptions.None);

                if (!string.IsNullOrEmpty(savedRevertRequests))
                {
                    return JsonConvert.DeserializeObject<HashSet<string>>(savedRevertRequests) ?? new HashSet<string>();
                }
                else
                {
                    return new HashSet<string>();
                }
            }
        }
        #endregion

        #region Private Methods - Utils
        /// <summary>
        /// Backups are keyed by the current iteration, and the source is never overwritten, so the
        /// first backup of an iteration is kept. A path that is already backed up is skipped.
        /// </summary>
        private bool SaveAppConfigs(App app)
        {
            var logAppName = GetLogAppName(app);

            // Returning false here makes ApplyOptimizations fail, and the request is saved for
            // retry.
            if (app.ConfigFilePaths.Count == 0)
            {
                this.LogError($"No config file paths available for {logAppName}");
                return false;
            }

            try
            {
                foreach (var configPath in app.ConfigFilePaths)
                {
                    // The iteration is never empty here, because OptimizeAppConfigsAsync rejects
                    // apps without one before any request reaches this point.
                    var backupDir = GetConfigsDirectoryPath(configPath, app.OmenAIIteration);
                    var backupPath = Path.Combine(backupDir, Path.GetFileName(configPath));

                    if (File.Exists(backupPath))
                    {
                        this.LogInfo($"Config file '{backupPath}' already saved for {logAppName}");
                        continue;
                    }

                    _ = Directory.CreateDirectory(backupDir);
                    // If the loop fails midway, earlier backups stay in place and are skipped on
                    // the next attempt.
                    File.Copy(configPath, backupPath, false);

                    this.LogInfo($"Saved config file '{backupPath}' for {logAppName}");
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex, $"Error when attempting to archive {logAppName}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// For "C:\G\cfg\a.ini" and iteration "2", this gives "C:\G\cfg\", then the saved-configs
        /// folder, then "2". An empty iteration returns an empty string.
        /// </summary>
        private static string GetConfigsDirectoryPath(string configPath, string omenAIIteration)
        {
            return string.IsNullOrEmpty(omenAIIteration) ? string.Empty
                : Path.Combine(Path.GetDirectoryName(configPath), GamesBgConstants.SAVED_CONFIGS_DIRECTORY, omenAIIteration);
        }

        private static string GetLogAppName(App app)
        {
            return $"app '{app.MetadataId}' ('{app.FriendlyName}')";
        }

        private void RecordRecommendedSettings(OptimizeAppInfo optimizeAppInfo)
        {
            // Nothing is recorded unless the iteration is numeric, as it is after IncrementApp.
            if (!int.TryParse(optimizeAppInfo.App.OmenAIIteration, out int iteration))
            {
                return;
            }

            // A non-numeric average FPS is recorded as 0.
            _ = int.TryParse(optimizeAppInfo.App.AverageFPS, out int currentFps);

            // This is true if at least one config file was read successfully.
            var foundConfigFile = optimizeAppInfo.OptimizeConfigFileInfos.Any(x => x.AppConfigFileReadResult.Success != null);

            var isRecorded = GamesRepository.AddRecommendedGameSettings(
                optimizeAppInfo.App.MetadataId,
                optimizeAppInfo.BoostConfig,
                optimizeAppInfo.PerformanceConfig,
                foundConfigFile,
                currentFps,
                optimizeAppInfo.TargetFps,
                iteration);

            this.LogInfo($"Recommended settings for {optimizeAppInfo.App.MetadataId} added: {isRecorded}");
        }
        #endregion
    }
}
