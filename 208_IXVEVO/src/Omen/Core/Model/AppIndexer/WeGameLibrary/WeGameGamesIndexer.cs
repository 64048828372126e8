/*
 * Collects WeGame games from current-user registry entries and enriches them from machine-wide
 * uninstall entries. GetInstalledGames scans two roots through CheckRegistryGames, which builds
 * one AppInfo per game whose install folder exists, keyed by the lowercased install path.
 * SetFriendlyNames then matches uninstall entries to those keys by their InstallSource and
 * overwrites display name, icon and process names, dropping blacklisted titles. A game's launch
 * string is a WeGame deep link when GetWeGameId finds an id, otherwise the launcher executable
 * under its folder. Per-entry failures are logged and skip only that entry.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.WeGameLibrary
{
    internal class WeGameGamesIndexer : IGamesIndexer<AppInfo>
    {

        private readonly IWeGame _weGame;
        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;
        private readonly IExecutableFinder _executableFinder;
        /// <summary>
        /// Display names that are never listed; they are checked both when reading game entries and
        /// when matching uninstall entries.
        /// </summary>
        private readonly IEnumerable<string> _blacklistedApps = new List<string>
        {
            "无畏契约助手","命运方舟助手","无畏契约登录器"
        };

        /// <summary>
        /// A game with this display name and no setup value is found by searching its folder for an
        /// executable matching ENGLISH_VALORANT.
        /// </summary>
        private const string CHINESE_VALORANT = "无畏契约";
        private const string ENGLISH_VALORANT = "VALORANT";

        private const string WE_GAME_LAUNCHER_DIRECTORY = "WeGameLauncher";
        private const string WE_GAME_LAUNCHER_EXE = "launcher.exe";

        private const string WE_GAME_LAUNCHER_DEEP_LINK = "wegame://action=StartFor&game_id=";

        /// <summary>
        /// Built fresh on every read; matching process names are removed from a game's list in
        /// SetFriendlyNames.
        /// </summary>
        private IReadOnlyList<string> ExcludedProcessNames => new List<string> { "browser", "ace-helper" };

        /// <summary>
        /// Fallback ids keyed by the lowercased last folder name of an install path, used when
        /// neither an id file nor a bracketed id gives one.
        /// </summary>
        private IReadOnlyDictionary<string, string> WeGameIds => new Dictionary<string, string>
        {
            { "dnf", "1" }
        };

        public WeGameGamesIndexer() : this(new WeGame(), new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {

        }

        internal WeGameGamesIndexer(IWeGame weGame,
                                    IFileSystem fileSystem,
                                    IRegistry registry,
                                    IExecutableFinder executableFinder)
        {
            _weGame = weGame;
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
        }

        public string InstallPath
        {
            // Always null for this platform.
            get => null;
        }

        public IList<AppInfo> GetInstalledGames()
        {
            Dictionary<string, AppInfo> apps = new Dictionary<string, AppInfo>();
            

            // Order matters: when both roots list the same install path, the entry from
            // RegistryGamesRoot is kept.
            CheckRegistryGames(ref apps, _weGame.RegistryGamesRoot);
            CheckRegistryGames(ref apps, _weGame.TencentGamesRoot);

            if(apps.Count > 0)
            {
                SetFriendlyNames(ref apps);
            }

            return apps.Values.ToList();
        }

        internal void CheckRegistryGames(ref Dictionary<string, AppInfo> apps, string registryLoc)
        {

            foreach(string id in _registry.GetRegistryKeys(Registry.CurrentUser, registryLoc).ToList())
            {

                try
                {
                    string regPath = registryLoc + id;

                    string installPath = _registry.GetRegistryValue(Registry.CurrentUser, regPath, "InstallPath");

                    // InstallLocation is the fallback when InstallPath is missing or empty;
                    // entries with neither, or whose folder no longer exists, are skipped.
                    if (string.IsNullOrEmpty(installPath))
                    {
                        installPath = _registry.GetRegistryValue(Registry.CurrentUser, regPath, "InstallLocation");
                    }
                    if (string.IsNullOrEmpty(installPath))
                    {
                        continue;
                    }
                    if (!_fileSystem.Directory.Exists(installPath))
                    {
                        continue;
                    }

                    this.LogInfo(installPath + " exists...");

                    string exePath = _registry.GetRegistryValue(Registry.CurrentUser, regPath, "setup");
                    string friendlyName = _registry.GetRegistryValue(Registry.CurrentUser, regPath, "DisplayName");

                    if (_blacklistedApps.Contains(friendlyName))
                    {
                        continue;
                    }

                    string fullInstallPath = installPath;
                    // In this case the executable is searched under the registry folder, while the
                    // id and launcher are looked up one level higher, because fullInstallPath
                    // becomes the parent directory.
                    if (string.IsNullOrEmpty(exePath) && friendlyName.Equals(CHINESE_VALORANT, StringComparison.OrdinalIgnoreCase))
                    {
                        exePath = _executableFinder.FindTargetExecutable(_fileSystem, _registry, ENGLISH_VALORANT, installPath, ".exe");
                        fullInstallPath = Path.GetFullPath(Path.Combine(installPath, "..\\"));
                    }
                    string weGameId = GetWeGameId(fullInstallPath);

                    // With a WeGame id of 12 the Id is wegame12; without an id the executable path
                    // serves as Id. ProcessNames starts as the executable path and may be replaced
                    // later by SetFriendlyNames.
                    AppInfo app = new AppInfo
                    {
                        Id = string.IsNullOrEmpty(weGameId) ? exePath : "wegame" + weGameId, //WeGame launch protocol requires an id of wegame#number ie; wegame2
                        InstallationPath = installPath,
                        Source = Platform.wegame,
                        AppType = NodeType.win32,
                        ExecutablePath = exePath,
                        IconPath = exePath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, exePath),
                        LaunchString = GetLauncherString(fullInstallPath, weGameId),
                        ProcessNames = exePath,
                        FriendlyName = friendlyName
                    };

                    // The lowercased install path is the key SetFriendlyNames matches against; a
                    // second entry with the same path makes Add throw, which the catch below logs
                    // while the first entry stays.
                    apps.Add(installPath.ToLower(), app);
                }
                catch(Exception ex)
                {
                    this.LogException(ex);
                }
            }
        }

        public bool IsPlatformInstalled() => _weGame.IsInstalled;

        private void SetFriendlyNames(ref Dictionary<string, AppInfo> apps)
        {
            foreach (string installId in _registry.GetRegistryKeys(Registry.LocalMachine, _weGame.UninstallRegistryPath))
            {
                try
                {
                    string installRegPath = Path.Combine(_weGame.UninstallRegistryPath, installId);
                    string installSourcePath = _registry.GetRegistryValue(Registry.LocalMachine, installRegPath, "InstallSource");

                    // Normalized and lowercased so it can equal the keys CheckRegistryGames
                    // stored.
                    string normalizedInstallSource = FileUtils.NormalizePath(installSourcePath).ToLower();

                    if (!apps.TryGetValue(normalizedInstallSource, out var app))
                    {
                        continue;
                    }
                    this.LogInfo($"Found app matching {app.InstallationPath}: " + normalizedInstallSource);

                    string friendlyName = _registry.GetRegistryValue(Registry.LocalMachine, installRegPath, "DisplayName");

                    // A blacklisted uninstall name removes the game even though its own registry
                    // entry passed the earlier check.
                    if (_blacklistedApps.Contains(friendlyName))
                    {
                        apps.Remove(normalizedInstallSource);
                        continue;
                    }

                    AppInfo newApp = apps[normalizedInstallSource];
                    newApp.FriendlyName = friendlyName;
                    // The icon is searched under the install folder by display name, accepting
                    // .exe or .lnk files, and falls back to the executable found earlier.
                    newApp.IconPath = _executableFinder.FindTargetExecutable(_fileSystem, _registry, newApp.FriendlyName, newApp.InstallationPath, ".exe|.lnk");
                    
                    if (string.IsNullOrEmpty(newApp.IconPath))
                    {
                        newApp.IconPath = newApp.ExecutablePath;
                    }

                    string processPath = newApp.InstallationPath;
                    // Process names are recomputed from the install folder and the uninstall
                    // display name, and then ExcludedProcessNames are filtered out.
                    newApp.ProcessNames = FileUtils.FilterProcessNamesFromCSV(_executableFinder.GetProcessNames(_fileSystem, friendlyName, processPath), ExcludedProcessNames);
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            }

        }

        /// <summary>
        /// Tries three sources in turn. First it reads game_id from
        /// rail_files/rail_game_identify.json if that file exists. Otherwise it takes the text
        /// inside the first parentheses of the path, so D:\Games\Sample(12) yields 12. If both give
        /// nothing, it looks up the WeGameIds table by the last folder name, so a path ending in
        /// dnf yields 1. When the file exists but fails to parse, the parentheses step is skipped.
        /// Returns empty when nothing matches.
        /// </summary>
        internal string GetWeGameId(string installPath)
        {
            string weGameId = string.Empty;
            string idFile = Path.Combine(installPath, "rail_files", "rail_game_identify.json");
            
            
            if (_fileSystem.File.Exists(idFile))
            {
                try
                {
                    this.LogInfo("Checking file " + idFile + " for id");

                    using JsonReader reader = new JsonTextReader(_fileSystem.File.OpenText(idFile));
                    JsonSerializer serializer = new JsonSerializer();
                    Dictionary<string, string> gameIdDict = serializer.Deserialize<Dictionary<string, string>>(reader);
                    // A missing game_id key throws here; the exception is logged and the id stays
                    // empty.
                    weGameId = gameIdDict["game_id"];
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            }
            else
            {
                string pattern = @"\(([^)]*)\)";
                Match gameIdMatch = Regex.Match(installPath, pattern);
                if (gameIdMatch.Success)
                {
                    weGameId = gameIdMatch.Groups[1].Value; // Get the content within the brackets
                }
            }

            if (string.IsNullOrEmpty(weGameId))
            {
                // A path ending in a separator leaves an empty last segment, which matches no
                // table entry.
                string[] directories = installPath.Split(Path.DirectorySeparatorChar);
                if (directories.Length == 0)
                {
                    return weGameId;
                }
                string lastDirectory = directories[directories.Length - 1].ToLower();
                if (WeGameIds.TryGetValue(lastDirectory, out string id))
                {
                    weGameId = id;
                }
            }
            return weGameId;
        }

        private string GetLauncherString(string installPath, string gameId)
        {
            if (string.IsNullOrEmpty(gameId))
            {
                return GetLauncherPath(installPath); //Without an id, launch through the WeGame launcher itself
            }
            return WE_GAME_LAUNCHER_DEEP_LINK + gameId;
        }
        /// <summary>
        /// Returns empty when no launcher exists under the given folder, which leaves the game with
        /// an empty launch string.
        /// </summary>
        private string GetLauncherPath(string installPath)
        {
            string launcherPath = Path.Combine(installPath, WE_GAME_LAUNCHER_DIRECTORY, WE_GAME_LAUNCHER_EXE);
            if (!_fileSystem.File.Exists(launcherPath))
            {
                return string.Empty;
            }
            return launcherPath;
        }
    }
}
