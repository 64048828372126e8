using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.AppIndexer.AndroidLibrary
{
    /// <summary>
    /// Indexes Android apps installed through the Windows Subsystem for Android: their start-menu
    /// shortcuts run WsaClient.exe with a "/launch wsa://&lt;package&gt;" argument.
    /// </summary>
    public class AndroidGamesIndexer : IGamesIndexer<AppInfo>
    {
        internal const string WSA_CLIENT = "WsaClient.exe";
        internal const string WSA_PACKAGE_FOLDER = @"Packages\MicrosoftCorporationII.WindowsSubsystemForAndroid_8wekyb3d8bbwe";
        internal const string WSA_URL_PREFIX = "wsa://";

        private readonly IFileSystem _fileSystem;
        private readonly string _startMenuPath;

        public AndroidGamesIndexer() : this(new FileSystem(), AppListConstants.USER_START_MENU_PATH_RAW)
        {
        }

        internal AndroidGamesIndexer(IFileSystem fileSystem, string startMenuPath)
        {
            _fileSystem = fileSystem;
            _startMenuPath = startMenuPath;
        }

        public string InstallPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), WSA_PACKAGE_FOLDER);
                return _fileSystem.Directory.Exists(path) ? path : string.Empty;
            }
        }

        public bool IsPlatformInstalled() => InstallPath.Length > 0;

        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();
            if (string.IsNullOrEmpty(_startMenuPath) || !_fileSystem.Directory.Exists(_startMenuPath))
            {
                return games;
            }

            foreach (string file in _fileSystem.Directory.GetFiles(_startMenuPath, "*.lnk", SearchOption.AllDirectories))
            {
                try
                {
                    var parser = new Win32LnkParser(file);
                    int urlStart = parser.Arguments.IndexOf(WSA_URL_PREFIX, StringComparison.OrdinalIgnoreCase);
                    if (!parser.TargetPath.EndsWith(WSA_CLIENT, StringComparison.OrdinalIgnoreCase) || urlStart < 0)
                    {
                        continue;
                    }

                    string url = parser.Arguments.Substring(urlStart).Split(' ').First();
                    string id = url.Substring(WSA_URL_PREFIX.Length);
                    AppsIndexer.Log_Info($"Adding Android app: {Path.GetFileNameWithoutExtension(file)}");
                    games.Add(new AppInfo
                    {
                        Id = id,
                        AppPlatformId = id,
                        FriendlyName = Path.GetFileNameWithoutExtension(file),
                        LaunchString = url,
                        ExecutablePath = parser.TargetPath,
                        IconPath = string.IsNullOrEmpty(parser.IconPath) ? file : parser.IconPath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, file),
                        AppType = NodeType.win32,
                        Source = Platform.android
                    });
                }
                catch (Exception ex)
                {
                    AppsIndexer.Log_Error($"Error parsing Android shortcut {file}: {ex}.");
                }
            }

            return games;
        }
    }
}
