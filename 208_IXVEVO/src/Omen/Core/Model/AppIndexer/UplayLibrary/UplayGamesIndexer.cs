using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.UplayLibrary
{
    /// <summary>
    /// Indexes Ubisoft Connect games from the launcher's Installs key; each game's name comes from its
    /// "Uplay Install &lt;id&gt;" uninstall entry, and games start through the uplay:// protocol.
    /// </summary>
    public class UplayGamesIndexer : IGamesIndexer<AppInfo>
    {
        internal const string LAUNCHER_REGISTRY_PATH = @"SOFTWARE\WOW6432Node\Ubisoft\Launcher";
        internal const string UNINSTALL_REGISTRY_PATH = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        internal const string UPLAY_LAUNCH_URL_FORMAT = "uplay://launch/{0}/0";

        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;
        private readonly IExecutableFinder _executableFinder;

        public UplayGamesIndexer() : this(new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {
        }

        internal UplayGamesIndexer(IFileSystem fileSystem, IRegistry registry, IExecutableFinder executableFinder)
        {
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
        }

        public string InstallPath
        {
            get
            {
                string path = _registry.GetRegistryValue(Registry.LocalMachine, LAUNCHER_REGISTRY_PATH, "InstallDir");
                return path.Length > 0 && _fileSystem.Directory.Exists(path) ? path : string.Empty;
            }
        }

        public bool IsPlatformInstalled() => InstallPath.Length > 0;

        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();
            foreach (string id in _registry.GetRegistryKeys(Registry.LocalMachine, Path.Combine(LAUNCHER_REGISTRY_PATH, "Installs")))
            {
                try
                {
                    string installPath = _registry.GetRegistryValue(Registry.LocalMachine, Path.Combine(LAUNCHER_REGISTRY_PATH, "Installs", id), "InstallDir").Replace('/', '\\').TrimEnd('\\');
                    string friendlyName = _registry.GetRegistryValue(Registry.LocalMachine, Path.Combine(UNINSTALL_REGISTRY_PATH, "Uplay Install " + id), "DisplayName");
                    if (installPath.Length == 0 || friendlyName.Length == 0 || !_fileSystem.Directory.Exists(installPath))
                    {
                        continue;
                    }

                    string executablePath = _executableFinder.FindTargetExecutable(_fileSystem, _registry, friendlyName, installPath);
                    AppsIndexer.Log_Info($"Adding Uplay game: {friendlyName}");
                    games.Add(new AppInfo
                    {
                        Id = id,
                        AppPlatformId = id,
                        FriendlyName = friendlyName,
                        InstallationPath = installPath,
                        ExecutablePath = executablePath,
                        IconPath = executablePath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, executablePath),
                        LaunchString = string.Format(UPLAY_LAUNCH_URL_FORMAT, id),
                        AppType = NodeType.win32,
                        Source = Platform.uplay,
                        ProcessNames = _executableFinder.GetProcessNames(_fileSystem, friendlyName, installPath)
                    });
                }
                catch (Exception ex)
                {
                    AppsIndexer.Log_Error($"Error parsing Uplay game {id}: {ex}.");
                }
            }

            return games;
        }
    }
}
