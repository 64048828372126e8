using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.SteamLibrary
{
    /// <summary>
    /// Indexes Steam games from the appmanifest files of every Steam library folder listed in
    /// libraryfolders.vdf; games are launched through the steam:// protocol.
    /// </summary>
    public class SteamGamesIndexer : IGamesIndexer<AppInfo>
    {
        internal const string STEAM_REGISTRY_PATH = @"Software\Valve\Steam";
        internal const string STEAM_LAUNCH_URL_FORMAT = "steam://rungameid/{0}";

        // Steamworks Common Redistributables is installed like a game but is none.
        private static readonly HashSet<string> IgnoredAppIds = new HashSet<string> { "228980" };
        private static readonly Regex VdfPairRegex = new Regex("^\\s*\"(?<key>[^\"]+)\"\\s+\"(?<value>[^\"]*)\"", RegexOptions.Multiline);

        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;
        private readonly IExecutableFinder _executableFinder;

        public SteamGamesIndexer() : this(new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {
        }

        internal SteamGamesIndexer(IFileSystem fileSystem, IRegistry registry, IExecutableFinder executableFinder)
        {
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
        }

        public string InstallPath
        {
            get
            {
                string path = _registry.GetRegistryValue(Registry.CurrentUser, STEAM_REGISTRY_PATH, "SteamPath").Replace('/', '\\');
                return path.Length > 0 && _fileSystem.Directory.Exists(path) ? path : string.Empty;
            }
        }

        public bool IsPlatformInstalled() => InstallPath.Length > 0;

        /// <summary>
        /// True while Steam marks the app as updating (downloading, queued or paused).
        /// </summary>
        public bool IsGameInstalling(string appId)
        {
            return _registry.GetRegistryValue(Registry.CurrentUser, Path.Combine(STEAM_REGISTRY_PATH, "Apps", appId), "Updating") == "1";
        }

        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();
            string steamPath = InstallPath;
            if (steamPath.Length == 0)
            {
                return games;
            }

            foreach (string steamApps in GetLibraryFolders(steamPath))
            {
                foreach (string manifest in _fileSystem.Directory.GetFiles(steamApps, "appmanifest_*.acf"))
                {
                    AppInfo game = ParseManifest(steamApps, manifest);
                    if (game != null && games.All(g => g.Id != game.Id))
                    {
                        AppsIndexer.Log_Info($"Adding Steam game: {game.FriendlyName}");
                        games.Add(game);
                    }
                }
            }

            return games;
        }

        internal IEnumerable<string> GetLibraryFolders(string steamPath)
        {
            var folders = new List<string> { Path.Combine(steamPath, "steamapps") };
            string libraryFile = Path.Combine(steamPath, "steamapps", "libraryfolders.vdf");
            if (_fileSystem.File.Exists(libraryFile))
            {
                folders.AddRange(ReadPairs(_fileSystem.File.ReadAllText(libraryFile))
                    .Where(pair => pair.Key == "path")
                    .Select(pair => Path.Combine(pair.Value.Replace("\\\\", "\\"), "steamapps")));
            }

            return folders.Distinct(StringComparer.OrdinalIgnoreCase).Where(_fileSystem.Directory.Exists).ToList();
        }

        private AppInfo ParseManifest(string steamApps, string manifest)
        {
            try
            {
                var pairs = ReadPairs(_fileSystem.File.ReadAllText(manifest)).GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value);
                if (!pairs.TryGetValue("appid", out string appId) || IgnoredAppIds.Contains(appId)
                    || !pairs.TryGetValue("name", out string name) || !pairs.TryGetValue("installdir", out string installDir))
                {
                    return null;
                }

                string installPath = Path.Combine(steamApps, "common", installDir);
                if (!_fileSystem.Directory.Exists(installPath))
                {
                    return null;
                }

                string executablePath = _executableFinder.FindTargetExecutable(_fileSystem, _registry, name, installPath);
                return new AppInfo
                {
                    Id = appId,
                    AppPlatformId = appId,
                    FriendlyName = name,
                    InstallationPath = installPath,
                    ExecutablePath = executablePath,
                    IconPath = executablePath,
                    IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, executablePath),
                    LaunchString = string.Format(STEAM_LAUNCH_URL_FORMAT, appId),
                    AppType = NodeType.win32,
                    Source = Platform.steam,
                    ProcessNames = _executableFinder.GetProcessNames(_fileSystem, name, installPath)
                };
            }
            catch (Exception ex)
            {
                AppsIndexer.Log_Error($"Error parsing Steam manifest {manifest}: {ex}.");
            }

            return null;
        }

        private static IEnumerable<KeyValuePair<string, string>> ReadPairs(string vdf)
        {
            return VdfPairRegex.Matches(vdf).Select(m => new KeyValuePair<string, string>(m.Groups["key"].Value, m.Groups["value"].Value));
        }
    }
}
