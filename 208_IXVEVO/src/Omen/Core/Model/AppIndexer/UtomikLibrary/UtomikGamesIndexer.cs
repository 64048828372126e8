/*
 * Builds the list of Utomik games from the current user's registry, turning each subkey under the
 * client's applications key into an AppInfo. GetInstalledGames enumerates those subkeys and hands
 * each name to GetAppInfo. GetAppInfo reads DisplayName, InstallPath and Path, resolves an
 * executable and fills the record. Failures are logged rather than thrown: a bad game yields null
 * and is skipped, and a failure while listing keys returns whatever was collected so far. Platform
 * detection and the install path come straight from the injected IUtomik.
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.UtomikLibrary
{
    public class UtomikGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IUtomik _utomik;
        private readonly IRegistry _utomikRegistry;
        private readonly IFileSystem _fileSystem;
        private readonly IExecutableFinder _appUtils;

        /// <summary>
        /// Wires the production implementations; the internal constructor lets each dependency be
        /// supplied instead.
        /// </summary>
        public UtomikGamesIndexer() : this(new Utomik(), new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {

        }

        internal UtomikGamesIndexer(IUtomik utomik,
                                    IFileSystem fileSystem,
                                    IRegistry utomikRegistry,
                                    IExecutableFinder appUtils)
        {
            _utomik = utomik;
            _fileSystem = fileSystem;
            _utomikRegistry = utomikRegistry;
            _appUtils = appUtils;
        }

        public string InstallPath
        {
            get => _utomik.InstallationPath;
        }

        public IList<AppInfo> GetInstalledGames()
        {
            List<AppInfo> utomikGames = new List<AppInfo>();
            try
            {
                // Each subkey name is one installed game and later becomes that game's Id.
                string[] installedGames = _utomikRegistry.GetRegistryKeys(Registry.CurrentUser, _utomik.ApplicationsPath);

                foreach (string installedGame in installedGames)
                {
                    AppInfo app = GetAppInfo(installedGame);
                    if (app != null)
                    {
                        AppsIndexer.Log_Info($"Adding Utomik game: {app.FriendlyName}");
                        utomikGames.Add(app);
                    }
                }
            }
            catch (Exception ex)
            {
                // Games added before the failure stay in the returned list.
                AppsIndexer.Log_Error($"{nameof(UtomikGamesIndexer)}: Error getting installed Utomik games: {ex}.");
            }

            return utomikGames;
        }

        private AppInfo GetAppInfo(string key)
        {
            try
            {
                string keyPath = Path.Combine(_utomik.ApplicationsPath, key);
                string displayName = _utomikRegistry.GetRegistryValue(Registry.CurrentUser, keyPath, "DisplayName");
                string installPath = _utomikRegistry.GetRegistryValue(Registry.CurrentUser, keyPath, "InstallPath");
                string path = _utomikRegistry.GetRegistryValue(Registry.CurrentUser, keyPath, "Path");

                // The executable is searched from the registry Path value, with the display name
                // as a hint, and the same result serves as icon, launch string and executable
                // path.
                string executablePath = _appUtils.GetExecutablePath(path, displayName, _fileSystem);

                AppInfo info = new AppInfo
                {
                    Id = key,
                    IconPath = executablePath,
                    LaunchString = executablePath,
                    ExecutablePath = executablePath,
                    AppType = NodeType.win32,
                    Source = Platform.utomik,
                    FriendlyName = displayName,
                    InstallationPath = installPath,
                    IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, executablePath),
                    ProcessNames = _appUtils.GetProcessNames(_fileSystem, displayName, installPath)
                };
                return info;
            }
            catch (Exception ex)
            {
                AppsIndexer.Log_Error($"{nameof(UtomikGamesIndexer)}: Error getting Utomik app info: {ex}.");
            }
            // Reached only when reading the values or building the record threw.
            return null;
        }


        public bool IsPlatformInstalled() => _utomik.IsInstalled;
    }
}
