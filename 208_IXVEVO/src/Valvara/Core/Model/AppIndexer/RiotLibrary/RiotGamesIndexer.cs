/*
 * Discovers Riot games from the YAML files under the ProgramData Riot Games Metadata folder. Each
 * file becomes a RiotGame, then an AppInfo whose launch string joins the client executable from
 * IRiot with the product key. The client settings file is skipped. Files that fail to read or
 * parse are logged and yield null, so one bad file drops only that game. Process names come from
 * the .exe files under each game's install folder, read through the injected file system.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace IXVEVO.Omen.Core.Model.AppIndexer.RiotLibrary
{
    internal class RiotGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IFileSystem _fileSystem;
        private readonly IRiot _riot;

        /// <summary>
        /// Joins the client path and its arguments with a pipe. For example, the key valorant gives
        /// "C:\R\client.exe|--launch-product=valorant --launch-patchline=live".
        /// </summary>
        internal const string RIOT_GAMES_URL_FORMAT = "{0}|--launch-product={1} --launch-patchline=live";
        internal const string RIOT_CLIENT_SETTINGS_FILENAME = "Riot Client.settings.yaml";

        public RiotGamesIndexer() : this(new Riot(), new FileSystem())
        {
        }

        /// <summary>
        /// Lets callers supply the client lookup and the file system that GetProcessNames and the
        /// icon date read through.
        /// </summary>
        internal RiotGamesIndexer(IRiot riot, IFileSystem fileSystem)
        {
            _riot = riot;
            _fileSystem = fileSystem;
        }

        public string InstallPath => _riot.InstallationLocation;

        public IList<AppInfo> GetInstalledGames()
        {
            string[] files = GetInstallationRiotGames();
            var games = new List<AppInfo>();

            foreach (string file in files)
            {
                RiotGame runningRiotGame = GetRiotGame(file);
                if (runningRiotGame != null)
                {
                    try
                    {
                        // Each use of InstallationLocation reads the registry again. A null
                        // install path makes Path.Combine throw, which the catch below logs, and
                        // the game is skipped.
                        games.Add(new AppInfo
                        {
                            Id = Path.Combine(runningRiotGame.ProductInstallFullPath, runningRiotGame.FriendlyName),
                            FriendlyName = runningRiotGame.FriendlyName,
                            InstallationPath = runningRiotGame.ProductInstallFullPath,
                            ExecutablePath = _riot.InstallationLocation,
                            IconPath = _riot.InstallationLocation,
                            IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, _riot.InstallationLocation),
                            AppType = NodeType.win32,
                            Source = Platform.riot,
                            LaunchString = string.Format(RIOT_GAMES_URL_FORMAT, _riot.InstallationLocation, runningRiotGame.LauncherProduct),
                            ProcessNames = GetProcessNames(runningRiotGame.ProductInstallFullPath),
                            WorkingDir = runningRiotGame.ProductInstallFullPath
                        });
                    }
                    catch (Exception e)
                    {
                        this.LogException(e);
                    }
                }
            }

            return games;
        }

        internal string[] GetInstallationRiotGames()
        {
            // Searches subfolders as well, and uses the static Directory API rather than the
            // injected file system.
            return Directory.GetFiles(Environment.ExpandEnvironmentVariables(@"%ProgramData%\Riot Games\Metadata"), "*.yaml", SearchOption.AllDirectories);
        }

        internal RiotGame GetRiotGame(string file)
        {
            try
            {
                // Contains matches anywhere in the full path, so any path that includes this name
                // is ignored.
                if (file.Contains(RIOT_CLIENT_SETTINGS_FILENAME))
                {
                    return null;
                }

                // The underscored convention maps YAML keys such as product_install_full_path onto
                // the RiotYaml properties.
                var deserializer = new DeserializerBuilder().WithNamingConvention(UnderscoredNamingConvention.Instance).Build();

                // The product key is the text before the first dot of the file name, so
                // league_of_legends.live.yaml gives league_of_legends.
                string[] fileparts = Path.GetFileNameWithoutExtension(file).Split('.');
                string contents = File.ReadAllText(file);
                RiotYaml data = deserializer.Deserialize<RiotYaml>(contents);

                return new RiotGame
                {
                    LauncherProduct = fileparts[0],
                    ProductInstallFullPath = data.ProductInstallFullPath,
                    FriendlyName = GetFriendlyName(data.ShortcutName, fileparts[0])
                };
            }
            catch (Exception e)
            {
                this.LogException(e, $"Failed to get RiotGame from file: {file}");
            }
            return null;
        }

        /// <summary>
        /// Returns a comma-separated list of distinct, lower-cased .exe base names, or an empty
        /// string when the folder is missing.
        /// </summary>
        internal virtual string GetProcessNames(string installationPath)
        {
            if (!_fileSystem.Directory.Exists(installationPath))
            {
                this.LogError($"{installationPath} does not exist");
                return string.Empty;
            }

            var fileNames = _fileSystem.Directory.GetFiles(installationPath, "*.exe", SearchOption.AllDirectories)
                .Select(filename => Path.GetFileNameWithoutExtension(filename)
                    .ToLower(CultureInfo.CurrentCulture))
                .Distinct();

            // A name is dropped when it contains any of these as a substring, not only on an exact
            // match. For example, "Riot Client Services" lowers to "riot client services" and is
            // excluded.
            HashSet<string> ignoredFileNames = new HashSet<string> { "leaguecrashhandler64", "riot client" };

            return string.Join(",", fileNames.Where(name => !ignoredFileNames.Any(item => name.Contains(item))));
        }

        /// <summary>
        /// A non-empty shortcut name wins, with ".lnk" removed.
        /// </summary>
        internal string GetFriendlyName(string shortcutName, string key)
        {
            if (!string.IsNullOrEmpty(shortcutName))
            {
                return shortcutName.Replace(".lnk", "");
            }

            // A key with no underscore is upper-cased, so valorant gives VALORANT.
            if (!key.Contains('_'))
            {
                return key.ToUpper();
            }

            // Otherwise underscores become spaces and the key is title-cased in the current
            // culture, so league_of_legends gives League Of Legends.
            TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
            return textInfo.ToTitleCase(key.Replace("_", " ").ToLower());
        }

        /// <summary>
        /// Depends on IRiot, which checks that the registry-derived client path points to an
        /// existing file.
        /// </summary>
        public bool IsPlatformInstalled()
        {
            return _riot.IsInstalled;
        }
    }
}
