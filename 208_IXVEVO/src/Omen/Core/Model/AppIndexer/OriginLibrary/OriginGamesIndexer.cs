/*
 * Lists installed Origin games by reading every .mfst manifest under the Origin data folder and
 * checking each against the uninstall registry. ParseManifestFile takes the offer id, install
 * folder and size from the manifest. CheckUninstallRegistry then matches that install folder
 * against uninstall entries to find the executable and display name. A game becomes an AppInfo
 * record only if it has an existing install folder, a positive size and an executable that exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Web;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using NodeType = IXVEVO.Omen.Core.Model.AppIndexer.Models.NodeType;

namespace IXVEVO.Omen.Core.Model.AppIndexer.OriginLibrary
{
    internal class OriginGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IOrigin origin;

        private readonly IFileSystem fileSystem;

        private readonly IRegistry registry;

        /// <summary>
        /// Constructor for OriginGamesIndexer <see cref="OriginGamesIndexer"/> class." />
        /// </summary>
        public OriginGamesIndexer() : this(new Origin(), new FileSystem(), new RegistryAccess())
        {
        }

        /// <summary>
        /// Constructor for OriginGamesIndexer <see cref="OriginGamesIndexer"/> class." />
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="fileSystem"></param>
        /// <param name="registry"></param>
        internal OriginGamesIndexer(
            IOrigin origin,
            IFileSystem fileSystem,
            IRegistry registry
        )
        {
            this.origin = origin;
            this.fileSystem = fileSystem;
            this.registry = registry;
        }

        /// <summary>
        /// Gets the Origin Install path
        /// </summary>
        public string InstallPath => origin.InstallationPath;

        /// <summary>
        /// Gets the installed games.
        /// </summary>
        /// <returns>List of installed games.</returns>
        public IList<AppInfo> GetInstalledGames()
        {
            AppsIndexer.Log_Info("Getting installed Origin Games.");
            var games = new List<AppInfo>();

            // Returns an empty array when the data folder is missing, so no games are reported.
            var manifestFiles = GetManifestFiles();
            AppsIndexer.Log_Info($"Found {manifestFiles.Length} Origin games");
            foreach (var manifestFile in manifestFiles)
            {
                var originGame = ParseManifestFile(manifestFile);

                // InstallLocation is set only when the manifest's folder exists, and TotalBytes
                // only when a size is parsed. This check therefore drops manifests for missing or
                // unsized installs.
                if (originGame.InstallLocation.Length > 0 && originGame.TotalBytes > 0)
                {

                    AppsIndexer.Log_Info($"Origin game found at {originGame.InstallLocation}");
                    CheckUninstallRegistry(ref originGame);

                    // LaunchExecutable stays empty unless an uninstall entry for the same folder
                    // points at an existing .exe.
                    if (originGame.LaunchExecutable.Length > 0)
                    {
                        AppsIndexer.Log_Info($"Adding Origin game {originGame.AppName} in {originGame.InstallLocation}");

                        // LaunchString and ExecutablePath both take the executable path, not the
                        // origin2 URI built during parsing. ProcessNames is just that executable's
                        // file name.
                        games.Add(new AppInfo()
                        {
                            Id = originGame.AppId,
                            FriendlyName = originGame.AppName,
                            InstallationPath = originGame.InstallLocation,
                            AppType = NodeType.win32,
                            Source = Platform.origin,
                            ExecutablePath = originGame.LaunchExecutable,
                            IconPath = originGame.IconLocation,
                            IconLastModified = FileUtils.GetFileLastModifiedDate(fileSystem, originGame.IconLocation),
                            LaunchString = originGame.LaunchExecutable,
                            ProcessNames = fileSystem.FileInfo.New(originGame.LaunchExecutable).Name,
                        });
                    }
                }
            }

            return games;
        }

        public bool IsPlatformInstalled()
        {
            return origin.IsInstalled;
        }

        private string[] GetManifestFiles()
        {
            string[] files = new string[0];
            if (fileSystem.Directory.Exists(origin.DataPath))
            {
                files = fileSystem.Directory.GetFiles(origin.DataPath, "*.mfst", SearchOption.AllDirectories);
            }
            return files;
        }

        private OriginGame ParseManifestFile(string filePath)
        {
            OriginGame originGame = new OriginGame();
            try
            {
                String[] manifestFile = fileSystem.File.ReadAllLines(filePath);
                // Only single-line manifests are parsed. The line is read as a query string of
                // key=value pairs joined by '&'.
                if (manifestFile.Length == 1)
                {
                    foreach (string entry in manifestFile[0].Split('&'))
                    {
                        string[] entryPair = entry.Split('=');
                        // A pair is ignored if it does not split into exactly two parts (for
                        // example, a value containing a raw '=') or if its value is empty.
                        if (entryPair.Length == 2 && entryPair[1].Length > 0)
                        {
                            if (entryPair[0].Equals("id", StringComparison.OrdinalIgnoreCase))
                            {
                                originGame.AppId = HttpUtility.UrlDecode(entryPair[1]);
                                originGame.LaunchString = "origin2://game/launch?offerIds=" + originGame.AppId;
                            }
                            else if (entryPair[0].Equals("dipinstallpath", StringComparison.OrdinalIgnoreCase))
                            {
                                string installPath = HttpUtility.UrlDecode(entryPair[1]);
                                if (fileSystem.Directory.Exists(installPath))
                                {
                                    // For dipinstallpath=C%3a%5cGames%5cFoo%5c, UrlDecode gives
                                    // C:\Games\Foo\ and TrimEnd leaves C:\Games\Foo. That value is
                                    // later compared with the registry InstallLocation after
                                    // normalization.
                                    originGame.InstallLocation = installPath.TrimEnd('\\');
                                    // The name defaults to the folder that holds the manifest, and
                                    // a DisplayName from the registry may replace it later.
                                    originGame.AppName = fileSystem.DirectoryInfo.New(filePath).Parent.Name;
                                }
                            }
                            else if (entryPair[0].Equals("totalBytes", StringComparison.OrdinalIgnoreCase))
                            {
                                string totalBytes = HttpUtility.UrlDecode(entryPair[1]);
                                // long.Parse throws on a non-numeric value. The catch below then
                                // returns the game with only the pairs read before that point.
                                originGame.TotalBytes = long.Parse(totalBytes);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppsIndexer.Log_Error($"Error parsing file for {filePath}: {ex.Message}");
            }
            return originGame;
        }

        private void CheckUninstallRegistry(ref OriginGame originGame)
        {
            // Every subkey is checked with no early exit. When several entries share the install
            // folder, the last one read supplies the executable and name.
            string[] subkeys = registry.GetRegistryKeys(Registry.LocalMachine, origin.UninstallRegistryPath);
            foreach (string subkey in subkeys)
            {
                try
                {
                    string instPath = registry.GetRegistryValue(Registry.LocalMachine, Path.Combine(origin.UninstallRegistryPath, subkey), "InstallLocation");
                    // Empty InstallLocation values are skipped, and the rest are compared after
                    // applying FileUtils.NormalizePath to both sides.
                    if (instPath.Length > 0 && FileUtils.NormalizePath(instPath) == FileUtils.NormalizePath(originGame.InstallLocation))
                    {
                        // DisplayIcon is stripped of surrounding quotes and then whitespace. It is
                        // accepted only if it ends in lower-case .exe and exists on disk, and it
                        // then serves as both the launch executable and the icon. A value with an
                        // icon index suffix such as ",0" fails the .exe test.
                        string icon = registry.GetRegistryValue(Registry.LocalMachine, Path.Combine(origin.UninstallRegistryPath, subkey), "DisplayIcon").Trim('"').Trim();
                        if (icon.Length > 0 && icon.EndsWith(".exe"))
                        {
                            if (fileSystem.File.Exists(icon))
                            {
                                AppsIndexer.Log_Info($"Found executable at {icon}");
                                originGame.LaunchExecutable = icon;
                                originGame.IconLocation = icon;
                            }
                        }

                        string name = registry.GetRegistryValue(Registry.LocalMachine, Path.Combine(origin.UninstallRegistryPath, subkey), "DisplayName");
                        if (name.Length > 0)
                        {
                            AppsIndexer.Log_Info($"DisplayName found: {name}");
                            originGame.AppName = name;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one subkey is logged and the loop moves on to the next.
                    AppsIndexer.Log_Error($"Error checking uninstall registry for {originGame.AppName}: {ex.Message}");
                }
            }
        }
    }
}
