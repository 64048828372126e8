/*
 * Lists installed Epic games by reading every file in the Epic manifest folder as JSON into an
 * EpicGame. Only base games in the games category whose launch executable exists are kept. Each
 * becomes an AppInfo that launches through a com.epicgames.launcher URL and lists the exe names
 * found under its folder as process names. A manifest that fails to parse or throws while being
 * handled is logged and skipped, so one bad file does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Model.AppIndexer.EpicLibrary
{
    public class EpicGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IFileSystem _fileSystem;
        private readonly IEpic _epic;
        internal const string EPIC_GAMES_URL_FORMAT = @"com.epicgames.launcher://apps/{0}?action=launch&silent=true";

        public EpicGamesIndexer()
            : this(new FileSystem(), new Epic())
        { }

        /// <summary>
        /// Keys are exact, case-sensitive display names; a match points ExecutablePath and IconPath
        /// at the listed file in the install folder without checking that it exists, while
        /// IconLastModified keeps the date of the executable chosen before.
        /// </summary>
        private readonly Dictionary<string, string> _gameToProcessName = new Dictionary<string, string>
        {
            ["Karos Classic"] = "AMo.exe",
            ["Panic Room 2: Hide and Seek"] = "Freedom.exe",
        };

        internal EpicGamesIndexer(IFileSystem fileSystem, IEpic epic)
        {
            _fileSystem = fileSystem;
            _epic = epic;
        }

        public string InstallPath => _epic.InstallationPath;

        public bool IsPlatformInstalled()
        {
            return _epic.IsInstalled;
        }


        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();

            // A missing manifest folder yields an empty list rather than an error.
            if (!_fileSystem.Directory.Exists(_epic.ManifestPath))
            {
                return games;
            }

            // Only the top level of the folder is read, and every file there is tried whatever its
            // extension.
            foreach (var file in _fileSystem.Directory.GetFiles(_epic.ManifestPath))
            {
                // GetEpicGame catches its own errors and returns null, so this call can sit
                // outside the try.
                EpicGame epicGame = GetEpicGame(file);
                // A manifest whose MainGameAppName is null throws on the check below and is logged
                // by the catch, like any other failure in this block.
                try
                {
                    // Games can contain multiple items, including things like DLC. We only care
                    // about games, and only the base game.
                    if (epicGame is null || !epicGame.MainGameAppName.Equals(epicGame.AppName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    if (epicGame != null && epicGame.AppCategories.Contains(@"games") )
                    {
                        string executable = Path.Combine(epicGame.InstallLocation, epicGame.LaunchExecutable);
                        if (!_fileSystem.File.Exists(executable))
                        {
                            continue;
                        }

                        // MainWindowProcessName is a path relative to InstallLocation; when that
                        // file exists it replaces the launch executable as ExecutablePath and
                        // IconPath.
                        if (!string.IsNullOrEmpty(epicGame.MainWindowProcessName) &&
                            _fileSystem.File.Exists(Path.Combine(epicGame.InstallLocation, epicGame.MainWindowProcessName)))
                        {
                            executable = Path.Combine(epicGame.InstallLocation, epicGame.MainWindowProcessName);
                        }

                        AppInfo appInfo = new AppInfo
                        {
                            Id = epicGame.CatalogItemId,
                            FriendlyName = epicGame.DisplayName,
                            InstallationPath = epicGame.InstallLocation,
                            ExecutablePath = executable,
                            IconPath = executable,
                            IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, executable),
                            AppType = NodeType.win32,
                            Source = Platform.epic,
                            LaunchString = string.Format(EPIC_GAMES_URL_FORMAT, epicGame.AppName),
                            ProcessNames = GetProcessNames(epicGame.InstallLocation),
                        };
                        if (_gameToProcessName.ContainsKey(appInfo.FriendlyName))
                        {
                            appInfo.IconPath = appInfo.ExecutablePath = Path.Combine(appInfo.InstallationPath, _gameToProcessName[appInfo.FriendlyName]);
                        }
                        games.Add(appInfo);
                    }
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            }

            return games;
        }

        // Internal for unit tests
        internal virtual EpicGame GetEpicGame(string file)
        {
            EpicGame epicGame = null;

            try
            {
                using JsonReader reader = new JsonTextReader(_fileSystem.File.OpenText(file));
                // The using declaration disposes the reader when the try block ends, on success or
                // failure.
                epicGame = new JsonSerializer().Deserialize<EpicGame>(reader);
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Failed to get EpicGame from file: " + file);
            }

            return epicGame;
        }

        // Internal for unit tests
        internal virtual string GetProcessNames(string installationPath)
        {
            // Base names are lowercased before Distinct, so Game.exe and bin\GAME.exe give one
            // entry, game.
            IEnumerable<string> allFiles = _fileSystem
                .Directory
                .GetFiles(installationPath, "*.exe", SearchOption.AllDirectories)
                .Select(filename => Path.GetFileNameWithoutExtension(filename).ToLower()).Distinct();

            var ignoredFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
                "tracetcp", "remotecrashsender", "captiveappentry", "dxwebsetup", "crashsender", "loader", "launchpoint", "epicwebhelper" };
            // Matching is by substring, so gameloader and crashsender64 are dropped along with
            // loader and crashsender.
            IEnumerable<string> selectedFileNames = allFiles.Where(name => !ignoredFileNames.Any(item => name.Contains(item)));
            // The names are joined by commas without spaces, as in game,editor; when no exe
            // remains the result is an empty string.
            return string.Join(",", selectedFileNames);
        }
    }
}
