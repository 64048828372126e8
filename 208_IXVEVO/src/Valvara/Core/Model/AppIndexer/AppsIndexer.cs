/*
 * Builds one merged list of installed apps by running every platform indexer it is given in
 * parallel. GetAppsList starts one thread-pool task per indexer and waits for all of them, then
 * sorts the valid games. Games with a real Source go straight into the result and record their
 * normalized install folder. Source none entries are held back until every folder is known, and
 * then are added only if their working directory lies outside those folders and their name is not
 * already listed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using IXVEVO.Omen.Core.Model.AppIndexer.NeteaseLibrary;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    public class AppsIndexer : IAppIndexer
    {
        private readonly IReadOnlyCollection<IGamesIndexer<AppInfo>> _indexers;

        /// <summary>
        /// Static, so all instances share one set of handlers: the Log_* helpers do nothing until
        /// some constructor has assigned them, and each new instance replaces them.
        /// </summary>
        private static event EventHandler<string> LogError;
        private static event EventHandler<string> LogWarn;
        private static event EventHandler<string> LogInfo;

        public AppsIndexer(IReadOnlyCollection<IGamesIndexer<AppInfo>> indexers)
        {
            LogError = (sender, e) => OMENEventSource.Log.Error(e);
            LogWarn = (sender, e) => OMENEventSource.Log.Warn(e);
            LogInfo = (sender, e) => OMENEventSource.Log.Info(e);
            _indexers = indexers;
        }

        public async Task<List<AppInfo>> GetAppsList()
        {
            // The whole merge runs on the thread pool, so the blocking Task.WaitAll below does not
            // block the caller that awaits GetAppsList.
            return await Task.Run(() =>
            {
                HashSet<string> validCachedAppPaths = new HashSet<string>();
                List<Task<IList<AppInfo>>> indexerTasks = new List<Task<IList<AppInfo>>>();

                Stopwatch sw = new Stopwatch();
                sw.Start();

                foreach (IGamesIndexer<AppInfo> indexer in _indexers)
                {
                    // A throwing indexer is logged and yields an empty list instead of faulting
                    // its task, so WaitAll does not throw and the other indexers' results are
                    // kept.
                    Task<IList<AppInfo>> task = Task.Run(() =>
                    {
                        try
                        {
                            Stopwatch sw = new Stopwatch();
                            Log_Info($"Indexing {indexer.GetType().Name}...");
                            sw.Start();
                            var result = indexer.GetInstalledGames();
                            sw.Stop();
                            Log_Info($"Indexing {indexer.GetType().Name} completed in {sw.ElapsedMilliseconds}ms.");
                            return result;
                        }
                        catch (Exception ex)
                        {
                            Log_Error($"Indexing {indexer.GetType().Name}. Exception: {ex}");
                        }
                        return new List<AppInfo>();
                    });
                    indexerTasks.Add(task);
                }

                Task[] validTasks = indexerTasks.ToArray();

                Task.WaitAll(validTasks);
                sw.Stop();

                Log_Info($"Indexing took {sw.ElapsedMilliseconds}.");

                List<AppInfo> finalList = new List<AppInfo>();
                List<AppInfo> startMenuIndexerGames = new List<AppInfo>();
                // Since failures already become empty lists, this filter mostly drops tasks whose
                // indexer returned null.
                foreach (var task in indexerTasks.Where(t => t is { Status: TaskStatus.RanToCompletion, Result: not null }))
                {
                    foreach (var game in task.Result)
                    {
                        if (IsValidGame(game))
                        {
                            // Start-menu entries are deferred because they must be checked against
                            // the install folders of all platforms, which are only complete once
                            // this loop ends.
                            if (game.Source == Platform.none)
                            {
                                startMenuIndexerGames.Add(game);
                            }
                            else
                            {
                                // Stored through FixPath so later lookups ignore case, slash
                                // direction and a trailing backslash.
                                if (!string.IsNullOrEmpty(game.InstallationPath)) validCachedAppPaths.Add(FixPath(game.InstallationPath));
                                finalList.Add(game);
                            }
                        }
                        else
                        {
                            Log_Error("Error: Game does not contain friendlyName: " + game.LaunchString);
                        }
                    }
                }

                foreach (var game in startMenuIndexerGames)
                {
                    // finalList grows as entries are kept, so a later start-menu entry whose
                    // normalized name matches an earlier kept one is discarded too.
                    if (!PathExists(validCachedAppPaths, game.WorkingDir) && !IsDuplicateAppInfo(game, finalList))
                    {
                        finalList.Add(game);
                    }
                    else
                    {
                        Log_Info("Discarding " + game.FriendlyName + " from start menu");
                    }
                }

                return finalList;
            });
        }


        internal bool IsDuplicateAppInfo(AppInfo appInfo, IReadOnlyList<AppInfo> appInfoList)
        {
            // Two names count as equal when they match after RemoveSpecialCharacters and invariant
            // lower-casing.
            return appInfoList.Any(x => x.FriendlyName.RemoveSpecialCharacters().ToLowerInvariant() == appInfo.FriendlyName.RemoveSpecialCharacters().ToLowerInvariant());

        }

        /// <summary>
        /// Returns an empty list without calling GetInstalledGames when the platform is not
        /// installed; otherwise returns the indexer's result, which may be null.
        /// </summary>
        internal async Task<IList<AppInfo>?> GetIndexerGames(IGamesIndexer<AppInfo> indexer)
        {
            IList<AppInfo>? games = new List<AppInfo>();

            if (indexer.IsPlatformInstalled())
            {
                Log_Info($"Getting games from {indexer}");
                games = await Task.Run(() => indexer.GetInstalledGames());
            }

            return games;

        }

        internal bool IsValidGame(AppInfo game)
        {
            return !string.IsNullOrEmpty(game.FriendlyName) && AppIsNotBlacklisted(game);
        }

        private bool AppIsNotBlacklisted(AppInfo app)
        {
            // Rejected when the name contains any blacklisted identifier, or when both the
            // executable path and the installation path contain one; a match in only one of the
            // two paths is allowed.
            return !NeteaseGamesIndexer.BlacklistedAppIdentifiers.Any(app.FriendlyName.Contains) &&
                   (!NeteaseGamesIndexer.BlacklistedAppIdentifiers.Any(app.ExecutablePath.Contains) ||
                    !NeteaseGamesIndexer.BlacklistedAppIdentifiers.Any(app.InstallationPath.Contains));
        }


        internal bool PathExists(HashSet<string> apps, string workingDir)
        {
            // Ends the upward walk: an empty path or a drive root such as C:\ never counts as
            // inside a cached folder.
            if (string.IsNullOrEmpty(workingDir) || workingDir == System.IO.Path.GetPathRoot(workingDir))
            {
                return false;
            }

            string FixedPath = FixPath(workingDir);

            // Walks up one directory per call: for C:\Games\Foo\bin with c:\games\foo cached, the
            // first lookup misses and the parent C:\Games\Foo matches.
            return apps.Contains(FixedPath) || PathExists(apps, System.IO.Directory.GetParent(workingDir).FullName);
        }

        /// <summary>
        /// Example: C:/Games/Foo/ becomes c:\games\foo; relative input is resolved against the
        /// current directory by GetFullPath.
        /// </summary>
        internal string FixPath(string path) => System.IO.Path.GetFullPath(path).Replace('/', '\\').TrimEnd('\\').ToLower();

        internal static void Log_Info(string message)
        {
            LogInfo?.Invoke(typeof(AppsIndexer), message);
        }

        internal static void Log_Warn(string message)
        {
            LogWarn?.Invoke(typeof(AppsIndexer), message);
        }

        internal static void Log_Error(string message)
        {
            LogError?.Invoke(typeof(AppsIndexer), message);
        }
    }
}
