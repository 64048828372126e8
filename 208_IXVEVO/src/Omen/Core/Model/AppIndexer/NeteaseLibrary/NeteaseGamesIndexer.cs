/*
 * Finds installed Netease games by two routes and returns them as AppInfo records. One route walks
 * the uninstall registry subkeys ending in _is1, takes each DisplayName and resolves an executable
 * from a matching Start Menu shortcut. The other route parses every shortcut under the roaming
 * Start Menu folder directly. Both routes keep only targets whose signing certificate subject
 * contains NetEase and whose name and folder pass the blacklist. All file, registry, shortcut and
 * signature access goes through injected interfaces: the parameterless constructor wires real
 * implementations, and the internal one accepts substitutes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities.SignatureHelperEx;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Model.AppIndexer.NeteaseLibrary
{
    /// <summary>
    /// Provides the installed Netease Games PC Games in <see cref="AppInfo" />
    /// format
    /// </summary>
    public sealed class NeteaseGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IExecutableFinder _executableFinder;

        private readonly IFileSystem _fileSystem;

        private readonly IWin32LnkParser _lnkParser;

        /// <summary>
        /// Supplies the Start Menu folders, the uninstall registry path and the platform-installed
        /// check.
        /// </summary>
        private readonly INetease _netease;

        private readonly IRegistry _registry;

        private readonly ISignatureHelperImplementation _signatureHelperImplementation;

        /// <summary>
        /// Constructor for NeteaseGamesIndexer <see cref="NeteaseGamesIndexer"/> class." />
        /// </summary>
        public NeteaseGamesIndexer() : this(new Netease(),
            new FileSystem(),
            new RegistryAccess(),
            new ExecutableFinder(),
            new Win32LnkParser(),
            new SignatureHelperImplementation())
        {
        }

        /// <summary>
        /// Constructor for NeteaseGamesIndexer <see cref="NeteaseGamesIndexer"/> class." />
        /// </summary>
        /// <param name="netease"></param>
        /// <param name="fileSystem"><see cref="IFileSystem"/> implementation</param>
        /// <param name="registry"><see cref="IRegistry"/> implementation</param>
        /// <param name="executableFinder"><see cref="IExecutableFinder"/> implementation</param>
        /// <param name="lnkParser"><see cref="IWin32LnkParser"/> implementation</param>
        /// <param name="signatureHelperImplementation"><see cref="ISignatureHelperImplementation"/> implementation</param>
        internal NeteaseGamesIndexer(
            INetease netease,
            IFileSystem fileSystem,
            IRegistry registry,
            IExecutableFinder executableFinder,
            IWin32LnkParser lnkParser,
            ISignatureHelperImplementation signatureHelperImplementation)
        {
            _netease = netease;
            _fileSystem = fileSystem;
            _registry = registry;
            _executableFinder = executableFinder;
            _lnkParser = lnkParser;
            _signatureHelperImplementation = signatureHelperImplementation;
        }


        /// <summary>
        /// AppIsNotBlacklisted matches these entries as case-sensitive substrings against both the
        /// display name and the executable folder or path. A short entry such as "uninst" or "ncg"
        /// therefore excludes any name or path that contains it.
        /// </summary>
        public static readonly IEnumerable<string> BlacklistedAppIdentifiers = new List<string>
        {
            "NeteaseCloudGame",
            "ncg",
            "网易云游戏",
            "inins000",
            "卸载网易有道词典",
            "Uninstall YoudaoDict",
            "YoudaoDict",
            "uninst",
            "网易有道词典",
            "Administrative Tools",
            "网易有道翻译",
            "卸载网易有道翻译",
            "MuMu模拟器12",
            "MuMu多开器12",
            "卸载",
        };

        /// <summary>
        /// Gets the applications found through start menu shortcuts
        /// </summary>
        /// <returns>
        ///     A list of applications found in the start menu
        /// </returns>
        public IList<AppInfo> GetGamesWithoutUninstallEntries()
        {
            var games = new List<AppInfo>();
            // The roaming Start Menu folder comes from INetease. If it is absent, the empty list
            // is returned without scanning.
            if (!_fileSystem.Directory.Exists(_netease.ProgramDataStartMenu))
            {
                return games;
            }

            var filesInFolder = _fileSystem.Directory.GetFiles(_netease.ProgramDataStartMenu, "*.*",
                SearchOption.AllDirectories);

            foreach (var file in filesInFolder)
            {
                // The check runs on the whole lowercased path, so it skips desktop.ini entries and
                // also any file inside a folder whose name contains "uninstall".
                if (file.ToLower().Contains("uninstall") || file.ToLower().Contains("desktop.ini"))
                {
                    continue;
                }

                string launchFile;
                try
                {
                    // Only ArgumentException is caught here, so any other exception from the
                    // parser leaves this method.
                    launchFile = _lnkParser.GetTargetPath(file, true);
                }
                catch (ArgumentException e)
                {
                    AppsIndexer.Log_Error($"Netease Indexer - Attempted to parse start menu file: {file}, Err: {e.Message} - Skipping");
                    continue;
                }

                if (string.IsNullOrEmpty(launchFile))
                {
                    continue;
                }

                // The subject test is case-sensitive. A target with no signature (null subject) or
                // with a different signer is skipped.
                var signerSubject = _signatureHelperImplementation.GetSignerCertificateSubject(launchFile, null);
                if (signerSubject == null || !signerSubject.Contains(@"NetEase"))
                {
                    continue;
                }

                // The display name is the shortcut's file name without its extension, while the
                // blacklist also checks the folder of the shortcut's target.
                var friendlyName = _fileSystem.Path.GetFileNameWithoutExtension(file);
                var workingFolderPath = _fileSystem.Path.GetDirectoryName(launchFile);
                if (!AppIsNotBlacklisted(friendlyName, workingFolderPath))
                {
                    continue; // When an app is blacklisted, skip processing that game
                }

                var game = new AppInfo
                {
                    Id = friendlyName,
                    IconPath = launchFile,
                    LaunchString = launchFile,
                    WorkingDir = workingFolderPath,
                    ExecutablePath = launchFile,
                    AppType = NodeType.win32,
                    Source = Platform.netease,
                    FriendlyName = friendlyName,
                    InstallationPath = workingFolderPath,
                    IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, launchFile),
                    ProcessNames = _executableFinder.GetProcessNames(_fileSystem, friendlyName, workingFolderPath)
                };
                AppsIndexer.Log_Info($"Adding Netease game: {game.FriendlyName}");

                // List.Contains uses AppInfo.Equals. For these win32 records, two games match when
                // FriendlyName is equal ignoring case and Source agrees. A second shortcut with
                // the same name is therefore dropped, even though it was already logged above.
                if (!games.Contains(game))
                {
                    games.Add(game);
                }
            }

            return games;
        }

        /// <summary>
        /// Gets the uninstallable applications
        /// </summary>
        /// <returns>
        ///     A list of applications that have an uninstall entry
        /// </returns>
        public IList<AppInfo> GetGamesWithUninstallEntries()
        {
            var games = new List<AppInfo>();

            // Only HKLM subkeys of the uninstall path are read. An empty result means there is
            // nothing to scan.
            var uninstallSubkeys = _registry.GetRegistryKeys(Registry.LocalMachine, _netease.UninstallRegistryPath);
            if (uninstallSubkeys.Length == 0)
            {
                return games;
            }

            // Keys ending in _is1 are treated as installer entries, and all other uninstall keys
            // are ignored.
            foreach (var installSubKeyName in Array.FindAll(uninstallSubkeys, key => key.EndsWith("_is1")))
            {
                try
                {
                    var keyPath = Path.Combine(_netease.UninstallRegistryPath, installSubKeyName);
                    var friendlyName = _registry.GetRegistryValue(Registry.LocalMachine, keyPath, "DisplayName");

                    // Some install keys include the app version in their name (ex "Survival Heroes version 1.4.15"),
                    // which the start menu does not, so strip it from the name in this case.
                    if (friendlyName.Contains(@"version"))
                    {
                        // Traced on the sample name: IndexOf("version") is 16, Substring(0, 16)
                        // keeps "Survival Heroes " and Trim removes the trailing space. The match
                        // is case-sensitive, so "Version" is left in place.
                        friendlyName = friendlyName.Substring(0, friendlyName.IndexOf(@"version")).Trim();
                    }

                    var installationPath =
                        _registry.GetRegistryValue(Registry.LocalMachine, keyPath, "InstallLocation");
                    // The executable comes from the first shortcut in the CommonApplicationData
                    // Start Menu whose path contains the trimmed name. The version stripping above
                    // therefore decides whether any shortcut matches.
                    var launchFile = GetLaunchStringFromShortcut(_netease.AppDataStartMenu, friendlyName);

                    // Executable's not located, so no need to proceed
                    if (string.IsNullOrEmpty(launchFile) || !AppIsNotBlacklisted(friendlyName, launchFile))
                    {
                        continue;
                    }

                    var signerSubject = _signatureHelperImplementation.GetSignerCertificateSubject(launchFile, null);
                    if (signerSubject == null || !signerSubject.Contains(@"NetEase"))
                    {
                        continue;
                    }

                    // InstallationPath and WorkingDir take the folder of the shortcut target
                    // rather than the registry InstallLocation. The registry value is used only
                    // for the process-name lookup below.
                    var workingFolderPath = _fileSystem.Path.GetDirectoryName(launchFile);
                    var game = new AppInfo
                    {
                        Id = friendlyName,
                        IconPath = launchFile,
                        LaunchString = launchFile,
                        WorkingDir = workingFolderPath,
                        ExecutablePath = launchFile,
                        AppType = NodeType.win32,
                        Source = Platform.netease,
                        FriendlyName = friendlyName,
                        InstallationPath = workingFolderPath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, launchFile),
                        ProcessNames = _executableFinder.GetProcessNames(_fileSystem, friendlyName, installationPath)
                    };
                    AppsIndexer.Log_Info($"Adding Netease game: {game.FriendlyName}");

                    if (!games.Contains(game))
                    {
                        games.Add(game);
                    }
                }
                catch (Exception e)
                {
                    // Any failure for one key is logged and that key is skipped, and the loop
                    // continues with the next key. This includes file-listing or shortcut-parsing
                    // errors raised inside GetLaunchStringFromShortcut.
                    AppsIndexer.Log_Error($"Error parsing Netease game: {e}.");
                }
            }

            return games;
        }

        /// <summary>
        /// Gets the Netease Host Install path
        /// </summary>
        public string InstallPath => _netease.InstallationPath;

        /// <summary>
        /// Gets the installed games by combining results from the start menu and registry keys
        /// </summary>
        /// <returns>List of installed games.</returns>
        public IList<AppInfo> GetInstalledGames()
        {
            // Uninstall-entry games come first. Each list is deduplicated only within itself, so a
            // game found by both routes keeps an entry from each.
            var games = new List<AppInfo>(GetGamesWithUninstallEntries());
            games.AddRange(GetGamesWithoutUninstallEntries());

            return games;
        }

        public bool IsPlatformInstalled()
        {
            return _netease.IsInstalled;
        }

        internal bool AppIsNotBlacklisted(string friendlyName, string exePath)
        {
            // Returns false when any blacklist entry is a substring of either argument. For
            // example, a name "Uninstall YoudaoDict" matches "YoudaoDict", but "Uninstall" does
            // not match "uninst" because Contains is case-sensitive.
            return !BlacklistedAppIdentifiers.Any(friendlyName.Contains) &&
                   !BlacklistedAppIdentifiers.Any(exePath.Contains);
        }

        private string GetLaunchStringFromShortcut(string path, string displayName)
        {
            var launchFile = string.Empty;
            if (!string.IsNullOrEmpty(path))
            {
                var shortcuts = _fileSystem.Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                if (shortcuts != null)
                {
                    // Takes the first file, in GetFiles order, whose full path contains the
                    // display name anywhere, folder names included. An empty display name would
                    // match the first file.
                    var shortcut = shortcuts.Where(f => f.Contains(displayName)).FirstOrDefault();
                    if (shortcut != null)
                    {
                        launchFile = _lnkParser.GetTargetPath(shortcut, true);
                    }
                }
            }

            // Returns an empty string when the path is empty or no shortcut matches, and callers
            // treat that as no executable found.
            return launchFile;
        }
    }
}
