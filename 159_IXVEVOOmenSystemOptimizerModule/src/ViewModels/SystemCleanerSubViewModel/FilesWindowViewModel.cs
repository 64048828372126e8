/*
 * Shows, in a paged window, the list of files a cleanup scan found for one category. When a
 * FolderDataInfo event arrives, HandleFilesWindow resolves the event's text to a result text file
 * under Program Files\IXVEVO\SystemOptimizerResult, counts its lines, loads the first 1000 lines
 * into FilesCollection on the UI thread and opens the window. AddFilesItems then appends further
 * pages of 200 lines each. Clicking an entry opens Explorer with that file selected, or shows an
 * alert when the file's access control cannot be read; CloseFilesWindow clears the collection and
 * paging state so that the next event starts fresh.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using Prism.Commands;
using Prism.Mvvm;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
    public class FilesWindowViewModel : BindableBase
    {
        /// <summary>
        /// Number of 200-line pages already appended after the first block; it drives the skip
        /// offset in AddFilesItems.
        /// </summary>
        private int _loadedCount;
        /// <summary>
        /// Size of the first block, which HandleFilesWindow loads.
        /// </summary>
        private int _firstLoaded;
        /// <summary>
        /// Size of each later page.
        /// </summary>
        private int _takeCount;
        /// <summary>
        /// Line count of the current target file, used to tell when the last page has been reached.
        /// </summary>
        private int _totalLines;
        private string _targetFile;
        private bool _showFilesWindow;
        private bool _showAlertWindow;
        private DelegateCommand<string> _alertCloseCommand;
        /// <summary>
        /// Maps cleanup item names to result file base names. Several items share a name, so for
        /// example the cookies of every browser map to BROWSER_COOKIES and read the same file in
        /// their folder.
        /// </summary>
        private readonly Dictionary<string, string> _cleanFilesTable;
        private ObservableCollection<MenuItem> _filesCollection;

        public bool ShowFilesWindow
        {
            get { return _showFilesWindow; }
            set { SetProperty(ref _showFilesWindow, value); }
        }

        public bool ShowAlertWindow
        {
            get { return _showAlertWindow; }
            set { SetProperty(ref _showAlertWindow, value); }
        }

        public DelegateCommand<string> AlertCloseCommand => _alertCloseCommand ?? (_alertCloseCommand = new DelegateCommand<string>(AlertCloseClick));

        public ObservableCollection<MenuItem> FilesCollection
        {
            get { return _filesCollection; }
            set { SetProperty(ref _filesCollection, value); }
        }

        public FilesWindowViewModel()
        {
            _firstLoaded = 1000;
            _takeCount = 200;
            _targetFile = string.Empty;
            _cleanFilesTable = new Dictionary<string, string>
            {
                { SystemCleanup2.System_RecycleBin.ToString(), "RecycleBin" },
                { SystemCleanup2.WindowsUpdateCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.WindowsUpdate) },
                { SystemCleanup2.DeliveryOptimizationFiles.ToString(), Enum.GetName(typeof(CacheType), CacheType.DeliveryOptimization) },
                { SystemCleanup2.MicrosoftStoreCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.StoreCache) },
                { SystemCleanup2.WindowsUpdateLogs.ToString(), Enum.GetName(typeof(CacheType), CacheType.UpdateLogs) },
                { SystemCleanup2.ThumbnailCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.Thumbnails) },
                { SystemCleanup2.FontCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.FontCache) },
                { SystemCleanup2.WindowsTemporaryFiles.ToString(), Enum.GetName(typeof(CacheType), CacheType.WINDOWS_SYSTEM_TEMP) },
                { SystemCleanup2.MemoryDumpFiles.ToString(), Enum.GetName(typeof(CacheType), CacheType.MemoryDumps) },
                { SystemCleanup2.WindowsLogFiles.ToString(), Enum.GetName(typeof(CacheType), CacheType.WINDOWS_SYSTEM_LOGS) },
                { SystemCleanup2.WindowsErrorReports.ToString(), Enum.GetName(typeof(CacheType), CacheType.WINDOWS_ERROR_REPORT) },
                { SystemCleanup2.WindowsPrefetchFiles.ToString(), Enum.GetName(typeof(CacheType), CacheType.Prefetch) },
                { SystemCleanup2.ChromeCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_INTERNET_CACHE) },
                { SystemCleanup2.ChromeCookies.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_COOKIES) },
                { SystemCleanup2.ChromeDownloadHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.DownloadHistory) },
                { SystemCleanup2.ChromeHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_HISTORY) },
                { SystemCleanup2.ChromeFormData.ToString(), Enum.GetName(typeof(CacheType), CacheType.FormData) },
                { SystemCleanup2.ChromeSessionData.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_SESSION) },
                { SystemCleanup2.EdgeCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_INTERNET_CACHE) },
                { SystemCleanup2.EdgeCookies.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_COOKIES) },
                { SystemCleanup2.EdgeDownloadHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.DownloadHistory) },
                { SystemCleanup2.EdgeHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_HISTORY) },
                { SystemCleanup2.EdgeFormData.ToString(), Enum.GetName(typeof(CacheType), CacheType.FormData) },
                { SystemCleanup2.EdgeSessionData.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_SESSION) },
                { SystemCleanup2.FirefoxCookies.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_COOKIES) },
                { SystemCleanup2.FirefoxDownloadHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.DownloadHistory) },
                { SystemCleanup2.FirefoxHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_HISTORY) },
                { SystemCleanup2.FirefoxSessionData.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_SESSION) },
                { SystemCleanup2.OperaCookies.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_COOKIES) },
                { SystemCleanup2.OperaDownloadHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.DownloadHistory) },
                { SystemCleanup2.OperaHistory.ToString(), Enum.GetName(typeof(CacheType), CacheType.BROWSER_HISTORY) },
                { SystemCleanup2.SteamCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.DOWNLOAD_CACHE) },
                { SystemCleanup2.EpicGamesCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.DOWNLOAD_CACHE) },
                { SystemCleanup2.BattleNetCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.DOWNLOAD_CACHE) },
                { SystemCleanup2.UbisoftConnectCache.ToString(), Enum.GetName(typeof(CacheType), CacheType.DOWNLOAD_CACHE) }
            };
            // Subscribes for the life of the instance, and every event rebuilds the collection
            // from scratch.
            SystemOptimizerEvent<FolderDataInfo>.Instance.Subscribe(HandleFilesWindow);
        }
        /// <summary>
        /// A null FilesCollection makes AddFilesItems return false until the next event arrives,
        /// and the zeroed page count makes paging restart right after the first block.
        /// </summary>
        public void CloseFilesWindow()
        {
            ShowFilesWindow = false;
            ShowAlertWindow = false;
            FilesCollection = null;
            _loadedCount = 0;
            _targetFile = string.Empty;
            _totalLines = 0;
        }

        /// <summary>
        /// Appends the next page by skipping 1000 + 200 × (pages already added) lines and taking
        /// 200. For example, the first call on a 1150-line file adds the 1001st to the 1150th lines
        /// and returns true, because 1000 + 0 + 200 &gt; 1150. The file is read again from its
        /// start on every call, and Wait blocks the caller until the UI thread has added the lines.
        /// Returns false when no list is open.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool AddFilesItems()
        {
            if(FilesCollection == null)
            {
                return false;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (string filePath in File.ReadLines(_targetFile).Skip(_firstLoaded + _takeCount * _loadedCount).Take(_takeCount))
                {
                    FilesCollection.Add(new MenuItem { MenuData = filePath, MenuCommand = new DelegateCommand<string>(FilesItemClicked) });
                }
            })).Wait();
            // Computed before the counter is raised, so it tests the page that was just added.
            bool lastLoad = _firstLoaded + _takeCount * _loadedCount + _takeCount > _totalLines;
            _loadedCount++;
            return lastLoad;
        }

        /// <summary>
        /// Resolves the event's text to a file. With no underscore or exactly one, the text names a
        /// folder and the first file in that folder is used. With two or more, the text is split at
        /// the last underscore: the left part names the folder, and the right part is a cleanup
        /// item looked up in the table, so X_Y_ChromeCache reads BROWSER_INTERNET_CACHE.txt in
        /// folder X_Y.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void HandleFilesWindow(FolderDataInfo data)
        {
            string FolderData = data.DataInfo;
            FilesCollection = new ObservableCollection<MenuItem>();
            string resultFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "SystemOptimizerResult");
            // IndexOf and LastIndexOf both return -1 when there is no underscore, so that case
            // also counts as 1.
            int underScores = FolderData.IndexOf("_") == FolderData.LastIndexOf("_") ? 1 : 2;
            string targetFolder = string.Empty;
            _targetFile = string.Empty;
            try
            {
                if (underScores == 1)
                {
                    targetFolder = Path.Combine(resultFilesPath, FolderData);
                    DirectoryInfo directory = new DirectoryInfo(targetFolder);
                    var fileSystemInfo = directory.GetFileSystemInfos();
                    if (directory.Exists && fileSystemInfo.Length > 0)
                    {
                        _targetFile = Directory.GetFiles(targetFolder)[0];
                    }
                    else
                    {
                        OMENEventSource.Log.Error(string.Format("Target folder didn't exist or it's empty. Exist: {0}, Length: {1}", directory.Exists, fileSystemInfo.Length));
                        return;
                    }
                }
                else if (underScores == 2)
                {
                    int lastOne = FolderData.LastIndexOf("_");
                    string firstPart = FolderData.Substring(0, lastOne);
                    targetFolder = Path.Combine(resultFilesPath, firstPart);
                    // An item name that is missing from the table throws KeyNotFoundException,
                    // which the catch below logs before returning.
                    _targetFile = targetFolder + @"\" + _cleanFilesTable[FolderData.Substring(lastOne + 1)] + ".txt";
                    if (!File.Exists(_targetFile))
                    {
                        OMENEventSource.Log.Error("Target file didn't exist: " + _targetFile);
                        return;
                    }
                }

                // Counted once here so that AddFilesItems can tell when the last page has been
                // reached.
                _totalLines = File.ReadLines(_targetFile).Count();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("HandleFilesWindow exception: " + e.Message);
                return;
            }

            // The first block is posted without waiting, so the window may open before its lines
            // arrive.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (string filePath in File.ReadLines(_targetFile).Take(_firstLoaded))
                {
                    FilesCollection.Add(new MenuItem { MenuData = filePath, MenuCommand = new DelegateCommand<string>(FilesItemClicked) });
                }
            }));
            ShowFilesWindow = true;
        }

        /// <summary>
        /// Opens Explorer with the file selected when the file's access control can be read;
        /// otherwise the alert is shown instead.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void FilesItemClicked(string path)
        {
            ShowAlertWindow = !CanAccessFile(path);
            if (!ShowAlertWindow)
            {
                Process.Start(new ProcessStartInfo
                {
                    Arguments = "/select,\"" + path + "\"",
                    FileName = "explorer.exe"
                });
            }
        }

        /// <summary>
        /// Only an UnauthorizedAccessException counts as no access. Any other error is logged and
        /// treated as accessible, so Explorer is still started for that file.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private bool CanAccessFile(string path)
        {
            try
            {
                FileInfo file = new FileInfo(path);
                file.GetAccessControl();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                OMENEventSource.Log.Info("CanAccessFile: No permission");
                return false;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("CanAccessFile: " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Only hides the alert; the parameter is not used.
        /// </summary>
        private void AlertCloseClick(string parameter)
        {
            ShowAlertWindow = false;
        }
    }
}
