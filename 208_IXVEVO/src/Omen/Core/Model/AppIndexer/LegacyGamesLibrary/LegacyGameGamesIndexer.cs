using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.LegacyGamesLibrary
{
    /// <summary>
    /// Indexes games installed by the Legacy Games launcher: uninstall entries published by
    /// "Legacy Games", other than the launcher itself.
    /// </summary>
    public class LegacyGameGamesIndexer : IGamesIndexer<AppInfo>
    {
        internal const string PUBLISHER = "Legacy Games";
        internal const string LAUNCHER_NAME = "Legacy Games Launcher";
        internal const string UNINSTALL_REGISTRY_PATH = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;
        private readonly IExecutableFinder _executableFinder;

        public LegacyGameGamesIndexer() : this(new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {
        }

        internal LegacyGameGamesIndexer(IFileSystem fileSystem, IRegistry registry, IExecutableFinder executableFinder)
        {
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
        }

        public string InstallPath
        {
            get
            {
                foreach (string key in _registry.GetRegistryKeys(Registry.LocalMachine, UNINSTALL_REGISTRY_PATH))
                {
                    string keyPath = Path.Combine(UNINSTALL_REGISTRY_PATH, key);
                    if (_registry.GetRegistryValue(Registry.LocalMachine, keyPath, "DisplayName").StartsWith(LAUNCHER_NAME, StringComparison.OrdinalIgnoreCase))
                    {
                        string path = _registry.GetRegistryValue(Registry.LocalMachine, keyPath, "InstallLocation");
                        return path.Length > 0 && _fileSystem.Directory.Exists(path) ? path : string.Empty;
                    }
                }

                return string.Empty;
            }
        }

        public bool IsPlatformInstalled() => InstallPath.Length > 0;

        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();
            foreach (string key in _registry.GetRegistryKeys(Registry.LocalMachine, UNINSTALL_REGISTRY_PATH))
            {
                try
                {
                    string keyPath = Path.Combine(UNINSTALL_REGISTRY_PATH, key);
                    string friendlyName = _registry.GetRegistryValue(Registry.LocalMachine, keyPath, "DisplayName");
                    if (!_registry.GetRegistryValue(Registry.LocalMachine, keyPath, "Publisher").Equals(PUBLISHER, StringComparison.OrdinalIgnoreCase)
                        || friendlyName.Length == 0 || friendlyName.StartsWith(LAUNCHER_NAME, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string installPath = _registry.GetRegistryValue(Registry.LocalMachine, keyPath, "InstallLocation").Trim('"');
                    if (installPath.Length == 0 || !_fileSystem.Directory.Exists(installPath))
                    {
                        continue;
                    }

                    string executablePath = _executableFinder.FindTargetExecutable(_fileSystem, _registry, friendlyName, installPath);
                    AppsIndexer.Log_Info($"Adding Legacy Games game: {friendlyName}");
                    games.Add(new AppInfo
                    {
                        Id = key,
                        FriendlyName = friendlyName,
                        InstallationPath = installPath,
                        ExecutablePath = executablePath,
                        IconPath = executablePath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, executablePath),
                        LaunchString = executablePath,
                        AppType = NodeType.win32,
                        Source = Platform.legacygames,
                        ProcessNames = _executableFinder.GetProcessNames(_fileSystem, friendlyName, installPath)
                    });
                }
                catch (Exception ex)
                {
                    AppsIndexer.Log_Error($"Error parsing Legacy Games game {key}: {ex}.");
                }
            }

            return games;
        }
    }
}
