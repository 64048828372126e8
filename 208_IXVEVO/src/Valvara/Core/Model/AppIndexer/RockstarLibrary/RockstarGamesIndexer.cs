using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.RockstarLibrary
{
    /// <summary>
    /// Provides discovery for Rockstar games installed on the system.
    /// </summary>
    public class RockstarGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IRockstar _rockstar;
        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;
        private readonly IExecutableFinder _executableFinder;

        /// <summary>
        /// Initializes a new instance of the <see cref="RockstarGamesIndexer"/> class.
        /// </summary>
        public RockstarGamesIndexer() : this(new Rockstar(), new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RockstarGamesIndexer"/> class.
        /// </summary>
        /// <param name="rockstar">An object that provides an abstraction of Rockstar</param>
        /// <param name="fileSystem">An object that provides an abstraction of file system operations</param>
        /// <param name="registry">An object that provides an abstraction of registry operations</param>
        /// <param name="executableFinder">An object that provides an abstraction of executable file discovery</param>
        internal RockstarGamesIndexer(IRockstar rockstar, IFileSystem fileSystem, IRegistry registry, IExecutableFinder executableFinder)
        {
            _rockstar = rockstar;
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
        }

        /// <summary>
        /// Gets a string representing the path of the Rockstar platform installation on the system.
        /// </summary>
        public string InstallPath => _rockstar.InstallationPath;

        /// <summary>
        /// Checks for the presence of a Rockstar installation on the system and returns true if it exists, otherwise false.
        /// </summary>
        /// <returns>True if a Rockstar installation is detected, otherwise false.</returns>
        public bool IsPlatformInstalled()
        {
            return _rockstar.IsInstalled;
        }

        /// <summary>
        /// Gets a list of games installed on the system through the Rockstar.
        /// </summary>
        /// <returns>A list of AppInfo objects representing the installed games.</returns>
        public IList<AppInfo> GetInstalledGames()
        {
            AppsIndexer.Log_Info("Getting installed games for Rockstar");
            var games = new List<AppInfo>();

            var registryKeys = _registry.GetRegistryKeys(Registry.LocalMachine, _rockstar.UninstallRegistryPath);
            foreach (var key in registryKeys)
            {
                string regPath = Path.Combine(_rockstar.UninstallRegistryPath, key);
                // Entries under the uninstall key from any publisher are skipped; the comparison
                // ignores case, so "ROCKSTAR GAMES" also matches.
                if (!_registry.GetRegistryValue(Registry.LocalMachine, regPath, "Publisher").Equals("Rockstar Games", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var game = ParseRockstarGame(regPath);
                if (game != null)
                {
                    AppsIndexer.Log_Info("Found Rockstar game " + game.FriendlyName);
                    games.Add(game);
                }
            }

            return games;
        }

        private AppInfo ParseRockstarGame(string regPath)
        {
            AppInfo appInfo = null;
            var rootFolder = _registry.GetRegistryValue(Registry.LocalMachine, regPath, "DisplayName");
            // The launcher itself carries the Rockstar publisher value, so it is dropped by its
            // exact display name before any game fields are read.
            if (string.Equals(rootFolder, "Rockstar Games Launcher"))
            {
                return null; //It's the launcher, ignore
            }

            var uninstallString = _registry.GetRegistryValue(Registry.LocalMachine, regPath, "UninstallString");
            // filter out dirs that don't have a path corresponding to the games
            if (!string.IsNullOrEmpty(rootFolder) && !string.Equals(rootFolder, "Rockstar Games", StringComparison.InvariantCultureIgnoreCase))
            {
                var regInstallPath = _registry.GetRegistryValue(Registry.LocalMachine, regPath, "InstallLocation");
                // Entries whose install folder is missing on disk yield null, so uninstalled
                // leftovers are not listed.
                if (_fileSystem.Directory.Exists(regInstallPath))
                {
                    // DisplayIcon is often stored quoted; the surrounding quotes are trimmed so
                    // the value can serve as a file path for the icon and for finding the launcher
                    // folder.
                    var regIconPath = _registry.GetRegistryValue(Registry.LocalMachine, regPath, "DisplayIcon").Trim('\"');
                    var defaultAppId = regIconPath;
                    appInfo = new AppInfo
                    {
                        Id = ExtractUid(uninstallString),
                        ExecutablePath = regInstallPath,
                        FriendlyName = rootFolder,
                        InstallationPath = regInstallPath,
                        Source = Platform.rockstar,
                        AppType = NodeType.win32,
                        IconPath = regIconPath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, regIconPath),
                        ProcessNames = _executableFinder.GetProcessNames(_fileSystem, rootFolder, regInstallPath),
                        LaunchString = FindLauncherExecutable(defaultAppId),
                    };
                }
            }

            return appInfo;
        }

        /// <summary>
        /// Returns a sibling executable ending in "launcher.exe" from the folder of the given game
        /// executable, or the game path itself when there is no folder or no such file.
        /// </summary>
        private string FindLauncherExecutable(string gameExePath)
        {
            string installDir = _fileSystem.Path.GetDirectoryName(gameExePath);
            if (string.IsNullOrEmpty(installDir))
            {
                return gameExePath;
            }

            // The pattern also admits names like "launcher.exe1" on some file systems, so the
            // EndsWith check keeps only true "launcher.exe" matches.
            var launcherPath = _fileSystem.Directory
                .GetFiles(installDir, "*launcher.exe", SearchOption.TopDirectoryOnly)
                .FirstOrDefault(file => file.EndsWith("launcher.exe", StringComparison.OrdinalIgnoreCase));
            return launcherPath ?? gameExePath;
        }

        /// <summary>
        /// Takes the text following "-uninstall=" up to the end of the following word characters;
        /// for "Uninstall.exe -uninstall=gta5 x" the result is "gta5". Returns an empty string when
        /// the marker is absent.
        /// </summary>
        private string ExtractUid(string uninstallString)
        {
            var idRegEx = new Regex("-uninstall=(.*?)\\w+");
            var nameMatch = idRegEx.Match(uninstallString);
            var id = string.Empty;
            if (nameMatch.Success)
            {
                // Group 0 holds the whole match including the marker, so the marker is stripped
                // here to leave just the id.
                id = nameMatch.Groups[0].Value.Replace("-uninstall=", "");
            }
            return id;
        }
    }
}
