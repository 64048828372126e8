using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.AppIndexer.GooglePlayGamesLibrary
{
    /// <summary>
    /// Indexes Google Play Games titles from the internet shortcuts the client puts in its start-menu
    /// folder; each holds a googleplaygames:// launch URL with the game's package id.
    /// </summary>
    public class GooglePlayGamesIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IFileSystem _fileSystem;
        private readonly string[] _startMenuFolders;

        public GooglePlayGamesIndexer() : this(new FileSystem(), AppListConstants.COMMON_START_MENU_PATH_RAW, AppListConstants.USER_START_MENU_PATH_RAW)
        {
        }

        internal GooglePlayGamesIndexer(IFileSystem fileSystem, params string[] startMenuPaths)
        {
            _fileSystem = fileSystem;
            _startMenuFolders = startMenuPaths.Where(p => !string.IsNullOrEmpty(p))
                .Select(p => Path.Combine(p, "Programs", GooglePlayGames.START_MENU_FOLDER)).ToArray();
        }

        public string InstallPath => _startMenuFolders.FirstOrDefault(_fileSystem.Directory.Exists) ?? string.Empty;

        public bool IsPlatformInstalled() => InstallPath.Length > 0;

        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();
            foreach (string folder in _startMenuFolders.Where(_fileSystem.Directory.Exists))
            {
                foreach (string file in _fileSystem.Directory.GetFiles(folder, "*.url", SearchOption.AllDirectories))
                {
                    try
                    {
                        string url = _fileSystem.File.ReadAllLines(file)
                            .Where(line => line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
                            .Select(line => line.Substring(4).Trim()).FirstOrDefault();
                        if (url == null || !url.StartsWith(GooglePlayGames.LAUNCH_URL_PREFIX, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        string id = url.Substring(GooglePlayGames.LAUNCH_URL_PREFIX.Length);
                        AppInfo game = new AppInfo
                        {
                            Id = id,
                            AppPlatformId = id,
                            FriendlyName = Path.GetFileNameWithoutExtension(file),
                            LaunchString = GooglePlayGames.GetLaunchString(id),
                            IconPath = file,
                            IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, file),
                            AppType = NodeType.win32,
                            Source = Platform.googleplaygames
                        };
                        if (games.All(g => g.Id != id))
                        {
                            AppsIndexer.Log_Info($"Adding Google Play game: {game.FriendlyName}");
                            games.Add(game);
                        }
                    }
                    catch (Exception ex)
                    {
                        AppsIndexer.Log_Error($"Error parsing Google Play Games shortcut {file}: {ex}.");
                    }
                }
            }

            return games;
        }
    }
}
