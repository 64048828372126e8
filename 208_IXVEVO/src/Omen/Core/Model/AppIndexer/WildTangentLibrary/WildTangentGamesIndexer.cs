/*
 * Lists WildTangent games from machine-wide uninstall entries. GetWildTangentGameKeys reads the
 * subkeys of the uninstall path supplied by IWildTangent and keeps those whose names start with
 * WTA. GetInstalledGames passes each kept key to ParseGameKey, which reads DisplayName and
 * InstallLocation, resolves an executable and builds an AppInfo. Errors are logged and become an
 * empty key list or a skipped game rather than exceptions. Platform detection and the install path
 * are delegated to IWildTangent.
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.WildTangentLibrary
{
    public class WildTangentGamesIndexer : IGamesIndexer<AppInfo>
    {

        private readonly IWildTangent _wildTangent;
        private readonly IFileSystem _fileSystem;
        private readonly IRegistry _registry;
        private readonly IExecutableFinder _executableFinder;

        /// <summary>
        /// Wires the production implementations; the internal constructor lets each dependency be
        /// supplied instead.
        /// </summary>
        public WildTangentGamesIndexer() : this(new WildTangent(), new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        {

        }

        internal WildTangentGamesIndexer(IWildTangent wildTangent,
                                   IFileSystem fileSystem,
                                   IRegistry registry,
                                   IExecutableFinder executableFinder)
        {
            _wildTangent = wildTangent;
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
        }

        public string InstallPath
        {
            get => _wildTangent.InstallationPath;
        }       

        public IList<AppInfo> GetInstalledGames()
        {
            string[] keys = GetWildTangentGameKeys();
            List<AppInfo> wildTangentGames = new List<AppInfo>();

            foreach (string key in keys)
            {
                AppInfo game = ParseGameKey(key);
                if (game != null)
                {
                    AppsIndexer.Log_Info($"Adding WildTangent game: {game.FriendlyName}");
                    wildTangentGames.Add(game);
                }
            }
            return wildTangentGames;
        }

        public bool IsPlatformInstalled() => _wildTangent.IsInstalled;
        

        internal string[] GetWildTangentGameKeys()
        {
            try
            {
                // Any failure while reading the key list is logged and yields an empty array, so
                // GetInstalledGames then returns an empty list.
                string[] keys = _registry.GetRegistryKeys(Registry.LocalMachine, _wildTangent.UninstallRegistryPath);
                if (keys.Length == 0)
                {
                    return Array.Empty<string>();
                }
                // The prefix test is case-sensitive, so a subkey starting with lowercase wta is
                // left out.
                return Array.FindAll(keys, key => key.StartsWith("WTA")) ?? Array.Empty<string>();
            }
            catch (Exception ex)
            {
                AppsIndexer.Log_Error($"Error getting Wild Tangent games: {ex}.");
            }
            return Array.Empty<string>();
        }

        private AppInfo ParseGameKey(string gameKeyString)
        {
            try
            {
                // The Id stays the raw subkey name, while the values are read from the uninstall
                // path joined with it.
                string gameKey = Path.Combine(_wildTangent.UninstallRegistryPath, gameKeyString);
                string friendlyName = _registry.GetRegistryValue(Registry.LocalMachine, gameKey, "DisplayName");
                string installLocation = _registry.GetRegistryValue(Registry.LocalMachine, gameKey, "InstallLocation");
                // The executable is searched in the install location using the display name, and
                // the result serves as icon, launch string and executable path.
                string executablePath = _executableFinder.GetExecutablePath(installLocation, friendlyName, _fileSystem);

                return new AppInfo
                {
                    Id = gameKeyString,
                    IconPath = executablePath,
                    LaunchString = executablePath,
                    ExecutablePath = executablePath,
                    AppType = NodeType.win32,
                    Source = Platform.wildtangent,
                    FriendlyName = friendlyName,
                    InstallationPath = installLocation,
                    IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, executablePath),
                    ProcessNames = _executableFinder.GetProcessNames(_fileSystem, friendlyName, installLocation)
                };
            }
            catch (Exception ex)
            {
                AppsIndexer.Log_Error($"Error parsing WildTangent game: {ex}.");
            }
            // Null tells GetInstalledGames to skip this key.
            return null;
        }
    }
}
