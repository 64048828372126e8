using System;
using System.IO;
using System.IO.Abstractions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.BattlenetLibrary
{
    internal class BattlenetGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IBattlenet battlenet;
        private readonly IFileSystem fileSystem;
        private readonly IRegistry registry;
        private readonly IExecutableFinder executableFinder;

        public BattlenetGamesIndexer()
            : this(new Battlenet(), new FileSystem(), new RegistryAccess(), new ExecutableFinder())
        { }

        internal BattlenetGamesIndexer(IBattlenet battlenet, IFileSystem fileSystem, IRegistry registry, IExecutableFinder executableFinder)
        {
            this.battlenet = battlenet;
            this.fileSystem = fileSystem;
            this.registry = registry;
            this.executableFinder = executableFinder;
        }

        public string InstallPath => battlenet.InstallationPath;

        public IList<AppInfo> GetInstalledGames()
        {
            AppsIndexer.Log_Info("Getting installed games for Battle.net");
            var games = new List<AppInfo>();
            // Each subkey is a unique identifier for each game.
            foreach (var subKey in registry.GetRegistryKeys(Registry.LocalMachine, battlenet.UninstallRegistryPath))
            {
                // Subkey isn't the full path, so need to make it so
                string fullUninstallRegPath = Path.Combine(battlenet.UninstallRegistryPath, subKey);
                string publisher = registry.GetRegistryValue(Registry.LocalMachine, fullUninstallRegPath, "Publisher");
                // An entry with no Publisher value is skipped.
                if (string.Equals(publisher, "Blizzard Entertainment", StringComparison.OrdinalIgnoreCase))
                {
                    var game = ParseBattlenetGame(fullUninstallRegPath);
                    if (game != null)
                    {
                        AppsIndexer.Log_Info("Found battle.net game " + game.FriendlyName);
                        games.Add(game);
                    }
                }
            }
            return games;
        }

        public bool IsPlatformInstalled()
        {
            return battlenet.IsInstalled;
        }

        internal AppInfo ParseBattlenetGame(string regPath)
        {
            AppInfo game = null;
            string displayName = registry.GetRegistryValue(Registry.LocalMachine, regPath, "DisplayName");
            // installer creates an entry for the battlenet launcher. We don't want this.
            if (!string.IsNullOrEmpty(displayName) &&
                !displayName.Equals("Battle.net", StringComparison.OrdinalIgnoreCase) &&
                !displayName.Equals("暴雪战网", StringComparison.OrdinalIgnoreCase))
            {
                string installPath = registry.GetRegistryValue(Registry.LocalMachine, regPath, "InstallLocation");
                if (fileSystem.Directory.Exists(installPath))
                {
                    string iconPath = registry.GetRegistryValue(Registry.LocalMachine, regPath, "DisplayIcon");
                    string uninstallRegString = registry.GetRegistryValue(Registry.LocalMachine, regPath, "UninstallString");
                    string battleNetUid = ExtractUid(uninstallRegString);
                    // Games without a uid in the uninstall string are skipped because no launch
                    // string can be built for them.
                    if (!string.IsNullOrEmpty(battleNetUid))
                    {
                        string launchString = CreateLaunchString(battleNetUid);
                        // Launch string is {bnetlauncher.exe}|--game={Uid}
                        // p.e. C:\Games\Battle.net\Battle.net Launcher.exe|--game=wow_classic
                        // The launchstring now extracts the game name (ProductCode key in .product.db) from the uninstall function
                        // We are able to determine the game name because Blizzard stores it as an entry in the uninstall string
                        // This information will be used to launch the game during streaming
                        // See BattleNetLauncher.cs

                        string launcher = FindLauncher(installPath);
                        game = new AppInfo
                        {
                            Id = battleNetUid,
                            ExecutablePath = launcher,
                            FriendlyName = displayName,
                            InstallationPath = installPath,
                            Source = Platform.battlenet,
                            AppType = NodeType.win32,
                            LaunchString = launchString,
                            IconPath = iconPath,
                            IconLastModified = FileUtils.GetFileLastModifiedDate(fileSystem, iconPath),
                            ProcessNames = executableFinder.GetProcessNames(fileSystem, displayName, installPath),
                        };                        
                    }
                }
            }
            return game;
        }

        internal string ExtractUid(string uninstallString)
        {
            string gameUid = string.Empty;
            // This regex looks for --uid=xxx string and then takes the uid (xxx)
            Match matched = Regex.Match(uninstallString, @"--uid=(.*?)\s");
            if (matched.Success)
            {
                gameUid = matched.Groups[1].Value;
            }
            return gameUid;
        }

        internal string CreateLaunchString(string uid)
        {
            string launchString = "--game=" + uid; //This is just a parameter which needs to be passed to the launcher
            // Launcher path and argument are joined by '|'; if no launcher exe is found the string
            // starts with '|'.
            return battlenet.BattlenetExe + "|" + launchString;
        }

        /// <summary>
        /// Returns the first executable whose path contains "Launcher.exe" (case-sensitive), else
        /// the first executable found, else empty.
        /// </summary>
        internal string FindLauncher(string installDir)
        {
            string launcher = string.Empty;
            //search all levels of directory for any .exe file
            string[] possibleLaunchers = fileSystem.Directory.GetFiles(installDir, "*.exe", SearchOption.AllDirectories);
        
            if (possibleLaunchers.Length > 0)
            {
                //Some battle.net games have the launcher in this path: Battlenet/x///launcher/launcher.exe.
                //The logic is based on finding the path with "Launcher.exe" and returning that.
                //If none are found, the first executable in the array is returned.
                launcher = possibleLaunchers.FirstOrDefault(item => item.Contains("Launcher.exe"));

                if (string.IsNullOrEmpty(launcher))
                {
                    launcher = possibleLaunchers[0];
                }
            }
            return launcher;
        }
    }
}
