using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    /// <summary>
    /// Indexes desktop programs from the start-menu shortcuts (all users and current user) that point
    /// at an executable; uninstallers are skipped. Entries carry Platform.none, so AppsIndexer keeps
    /// them only when no storefront entry covers them.
    /// </summary>
    public class Win32AppIndexer : IGamesIndexer<AppInfo>
    {
        private readonly IFileSystem _fileSystem;
        private readonly string[] _startMenuPaths;

        public Win32AppIndexer() : this(new FileSystem(), AppListConstants.COMMON_START_MENU_PATH_RAW, AppListConstants.USER_START_MENU_PATH_RAW)
        {
        }

        internal Win32AppIndexer(IFileSystem fileSystem, params string[] startMenuPaths)
        {
            _fileSystem = fileSystem;
            _startMenuPaths = startMenuPaths.Where(p => !string.IsNullOrEmpty(p)).ToArray();
        }

        public string InstallPath => string.Empty;

        public bool IsPlatformInstalled() => true;

        public IList<AppInfo> GetInstalledGames()
        {
            var apps = new List<AppInfo>();
            foreach (string file in _startMenuPaths.Where(_fileSystem.Directory.Exists)
                         .SelectMany(path => _fileSystem.Directory.GetFiles(path, "*." + Win32LnkParser.LNK_FILE_EXT, SearchOption.AllDirectories)))
            {
                try
                {
                    if (Path.GetFileName(file).Contains("uninstall", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var parser = new Win32LnkParser(file, true);
                    string target = parser.TargetPath;
                    if (!Win32LnkParser.IsExeFile(target) || !_fileSystem.File.Exists(target)
                        || Path.GetFileName(target).Contains("unins", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string friendlyName = Path.GetFileNameWithoutExtension(file);
                    if (apps.Any(a => a.FriendlyName == friendlyName))
                    {
                        continue;
                    }

                    apps.Add(new AppInfo
                    {
                        Id = target,
                        FriendlyName = friendlyName,
                        ExecutablePath = target,
                        LaunchString = target,
                        WorkingDir = string.IsNullOrEmpty(parser.WorkingDirectory) ? Path.GetDirectoryName(target) : parser.WorkingDirectory,
                        InstallationPath = Path.GetDirectoryName(target),
                        IconPath = string.IsNullOrEmpty(parser.IconPath) ? target : parser.IconPath,
                        IconLastModified = FileUtils.GetFileLastModifiedDate(_fileSystem, target),
                        ProcessNames = Path.GetFileNameWithoutExtension(target).ToLower(),
                        AppType = NodeType.win32,
                        Source = Platform.none
                    });
                }
                catch (Exception ex)
                {
                    AppsIndexer.Log_Error($"{nameof(Win32AppIndexer)}: Error parsing shortcut {file}: {ex.Message}");
                }
            }

            return apps;
        }
    }
}
