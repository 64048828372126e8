/*
 * Tracks wallpaper downloads and desktop-background applies for the gallery, and exposes a shared
 * instance whose progress rows, aggregate percentage and visibility flag feed the UI. Saving asks
 * the user for a path and starts a WebClient download. It records the row in ImageProgressBars and
 * the client in _wClient, and persists an in-progress status through the wallpapers repository so
 * interrupted work can be resumed. Completion handlers then update the status, the rows and the
 * toasts, while event-aggregator messages from progress rows drive go-to-folder, cancel and
 * dismiss. NetworkStatusChanged restarts paused downloads and the latest pending apply, which
 * downloads into an image cache, copies the file into app data and sets it as the background.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using Microsoft.Win32;
using Prism.Events;
using Prism.Mvvm;
using Windows.Storage;
using Windows.System.UserProfile;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Models
{
    public class DownloadProgressModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Backing field for the shared instance; it stays null until DownLoadModel is first read.
        /// </summary>
        private static DownloadProgressModel _downLoadModel;
        public static DownloadProgressModel DownLoadModel
        {
            get
            {
                // Creates the instance on first access and returns the same one afterwards; the
                // constructor is public as well, so other instances can exist, each with its own
                // event subscriptions.
                return _downLoadModel ?? (_downLoadModel = new DownloadProgressModel());
            }
        }
        /// <summary>
        /// Taken from the shared mediator in the constructor, so every instance publishes and
        /// subscribes on the same aggregator.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set through SetAnalyticsService; the success handler and the apply path dereference it
        /// directly, so it must be set before any download or apply finishes.
        /// </summary>
        private IAnalyticsService _analyticsService;
        private ObservableCollection<DownloadProgressViewModel> _imageProgressBars;
        /// <summary>
        /// Remembers the wallpaper whose apply download was last started, so SetWallpaper and
        /// ApplyWallpaperDownloadFileComplete can clear its repository status.
        /// </summary>
        private WallpaperViewModel _wallpaperModelApplyWallppr;
        /// <summary>
        /// Passed to ImageGalleryUtility.VerifyTranscodedWallpaper in SetWallpaper to decide
        /// whether a PNG copy is retried as a JPEG.
        /// </summary>
        private bool _isTranscodedWallpaperValid;
        /// <summary>
        /// Set through SetPreviewViewModel; its download button is disabled while a save runs and
        /// re-enabled on success.
        /// </summary>
        private PreviewViewModel _previewViewModel { get; set; }
        public WallpaperViewModel WallpaperModel { get; set; }
        /// <summary>
        /// Invoked after collection changes and after either progress property is set, letting an
        /// owner refresh its own bindings.
        /// </summary>
        public Action SetPropertyChangedAction { get; set; }
        /// <summary>
        /// Created on first use; here it only looks up a collection name by ID when stored
        /// wallpapers are converted.
        /// </summary>
        internal WallpapersCollectionRepository WallpapersCollectionRepository
        {
            get
            {
                if (_wallpapersCollectionRepository == null)
                {
                    _wallpapersCollectionRepository = new WallpapersCollectionRepository(true);
                }
                return _wallpapersCollectionRepository;
            }
        }
        /// <summary>
        /// Created on first use and then reused; gives access to the wallpapers repository and to
        /// the gallery store's base URL and login state.
        /// </summary>
        internal LoginUtil LoginUtil
        {
            get
            {
                if (_loginUtil == null)
                {
                    _loginUtil = new LoginUtil();
                }
                return _loginUtil;
            }
        }
        /// <summary>
        /// Refreshed from the store right before stored records are converted into view models in
        /// the resume methods.
        /// </summary>
        private bool IsUserLoggedIn { get; set; }

        #region Properties
        /// <summary>
        /// Save-dialog filter that lists every file type; the extension check happens after the
        /// dialog, through IsFileTypeSupported.
        /// </summary>
        private readonly string _filter = "All files (*.*)|*.*";
        /// <summary>
        /// Average of all rows' CurrentProgress, on the same 0 to 100 scale the rows use.
        /// </summary>
        private double _downloadWallpaperCollectionProgress;
        private bool _showProgressBar = true;
        /// <summary>
        /// Starts true and is flipped by NetworkStatusChanged; failed downloads raise a toast only
        /// while it is true.
        /// </summary>
        private bool _isInternetON = true;
        public virtual ObservableCollection<DownloadProgressViewModel> ImageProgressBars
        {
            get
            {
                // The collection is built lazily, so the CollectionChanged handler is attached
                // exactly once, at creation.
                if (_imageProgressBars == null)
                {
                    _imageProgressBars = new ObservableCollection<DownloadProgressViewModel>();
                    _imageProgressBars.CollectionChanged += ImageProgressBars_CollectionChanged;
                }
                return _imageProgressBars;
            }
        }
        private void ImageProgressBars_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any insert, move or removal of a row lets the owner refresh through
            // SetPropertyChangedAction.
            SetPropertyChangedAction?.Invoke();
        }
        #endregion

        #region constructor
        public DownloadProgressModel()
        {
            // The three subscriptions route commands raised by progress rows (open folder, cancel,
            // dismiss) to the matching handlers below.
            _eventAggregator = Core.Common.Events.Mediator.EventAggregator;
            _eventAggregator.GetEvent<GoToFolderEvent>().Subscribe(GoToFolderCommandExecute);
            _eventAggregator.GetEvent<CancelDownloadEvent>().Subscribe(CancelDownloadCommandExecute);
            _eventAggregator.GetEvent<RemoveDownloadEntryEvent>().Subscribe(RemoveDownloadEntryCommandExecute);
        }

        #endregion
        #region Init functions

        /// <summary>
        /// Receives a flag and a view name; this class passes an empty name when connectivity
        /// returns and when an apply finishes, and a named view while offline or while an apply
        /// runs.
        /// </summary>
        public Action<bool, string> RequestNavigateAction { get; set; }
        public void SetAnalyticsService(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }
        /// <summary>
        /// Check the internet state
        /// </summary>
        internal void NetworkStatusChanged()
        {
            // On reconnect, both kinds of interrupted work restart: downloads that failed and were
            // marked paused, then the most recent pending apply.
            if (Networking.IsInternetAvailable)
            {
                this.LogInfo("Internet connection is available.");
                _isInternetON = true;
                RequestNavigateAction?.Invoke(false, string.Empty);
                // Passing true selects records with the paused status, which the failure handler
                // writes when a download errors.
                ResumeWallpapersDownload(true);
                ResumeApplyWallpaper();
            }
            else
            {
                this.LogInfo("Internet connection is not available.");
                // Cleared here so downloads that fail while offline raise no toast.
                _isInternetON = false;
                RequestNavigateAction?.Invoke(false, "NetworkConnectionErrorView");
            }
        }
        #endregion

        internal void ClearProcessBar(WallpaperViewModel obj)
        {
            if (ImageProgressBars != null)
            {
                // The bar is shown only when a row for this wallpaper's ID already exists, and
                // hidden otherwise.
                if (ImageProgressBars.FirstOrDefault(x => x.ID == obj.ID) != null)
                {
                    ShowProgressBarChanged(true);
                }
                else
                {
                    ShowProgressBarChanged(false);
                }
            }
        }

        private void ShowProgressBarChanged(bool newValue)
        {
            // Routed through the property so the change notification and SetPropertyChangedAction
            // both fire.
            ShowProgressBar = newValue;
        }

        internal void SetPreviewViewModel(PreviewViewModel previewViewModel)
        {
            _previewViewModel = previewViewModel;
        }

        /// <summary>
        /// Asks the user where to save a wallpaper, then starts an asynchronous download and
        /// returns without waiting; results arrive through WallpaperDownloadFileCompleted.
        /// Cancelling the dialog does nothing, and any exception is logged rather than thrown.
        /// </summary>
        internal virtual void SaveWallpaperExecute(WallpaperViewModel wallpaperObj)
        {
            DownloadProgressViewModel downloadProgressModel;
            try
            {
                this.LogInfo($"Save {wallpaperObj.Name} wallpaper.");
                // Started before the dialog opens, so the time reported to analytics includes the
                // time the user spends choosing a path.
                Stopwatch time = new Stopwatch();
                time.Start();

                // Default target folder when no earlier save location was stored.
                string downloadsPath = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Downloads");
                string downloadsFolderPath = string.Empty;

                string lastSavedPath;
                // The last folder a save went to becomes the starting directory; a null or empty
                // stored value falls back to the Downloads folder.
                OmenCommandCenterSettingsProvider.TryGetValueFromSettings("LastSavedPath", out lastSavedPath, (string)null);
                downloadsFolderPath = string.IsNullOrEmpty(lastSavedPath) ? downloadsPath : lastSavedPath;

                // Checked against existing files before the dialog opens; only its file-name part
                // is shown in the dialog.
                string fileName = ImageGalleryUtility.CheckAndGetUniqueFileName(Path.Combine(downloadsFolderPath, wallpaperObj.Title + wallpaperObj.Extension));

                SaveFileDialog fileDialog = new SaveFileDialog
                {
                    InitialDirectory = downloadsFolderPath,
                    RestoreDirectory = true,
                    DereferenceLinks = false,
                    Filter = _filter,
                    FileName = Path.GetFileName(fileName),
                    DefaultExt = wallpaperObj.Extension,
                    OverwritePrompt = true
                };

                if (fileDialog.ShowDialog() == true)
                {
                    // A finished batch leaves the aggregate at 100, so it is reset before a new
                    // download starts contributing.
                    if (DownloadWallpaperCollectionProgress == 100)
                    {
                        DownloadWallpaperCollectionProgress = 0;
                    }
                    ShowProgressBarChanged(true);
                    // The user may have changed the name or the folder, so the dialog's choice
                    // replaces the proposed name.
                    fileName = fileDialog.FileName;

                    // Nothing is written unless the URL passes validation against the gallery base
                    // URL and the chosen file type is supported.
                    if (ImageGalleryUtility.UrlValidation(wallpaperObj.WallpaperUrl, LoginUtil.ImageGalleryStore.ImageGalleryBaseUrl) && ImageGalleryUtility.IsFileTypeSupported(fileName))
                    {
                        downloadProgressModel = PopulateDownloadProgressModel(wallpaperObj, fileName);
                        // New rows go to the top; the success handler later moves finished rows to
                        // the bottom.
                        ImageProgressBars.Insert(0, downloadProgressModel);
                        // Persisting the in-progress status with the target path lets
                        // ResumeWallpapersDownload(false) find and restart this download.
                        LoginUtil.WallpapersRepository.UpdateStatus(downloadProgressModel.ID, Wallpaper.WALLPAPER_STATUS_IN_PROGRESS, fileName);

                        Console.WriteLine("\n\n\n #@# Writing to: " + fileName);

                        using (WebClient client = new WebClient())
                        {
                            // Each progress tick updates this row, then recomputes the aggregate
                            // over all rows.
                            client.DownloadProgressChanged += (sender, args) => {
                                downloadProgressModel.CurrentProgress = args.ProgressPercentage;
                                WallpaperDownloadProgressChanged(sender, args);
                            };
                            // The returned handler captures the path, model, row and stopwatch, so
                            // each download completes with its own context.
                            client.DownloadFileCompleted += WallpaperDownloadFileCompleted(fileName, wallpaperObj, downloadProgressModel, time).Invoke;
                            client.DownloadFileAsync(wallpaperObj.WallpaperUrl, SecurityUtil.GetSafeFileName(fileName));
                            // Keyed by wallpaper ID, so cancel and the success handler can find
                            // this client; the indexer replaces any earlier entry with the same
                            // ID.
                            _wClient[downloadProgressModel.ID] = (client, downloadProgressModel);
                        }

                        // Unlike the indexer above, Add throws on an ID that is already present;
                        // that exception is logged by the catch below.
                        _downloadPathWithId.Add(downloadProgressModel.ID, fileDialog.FileName);

                        wallpaperObj.IsDownloadButtonEnabled = false;
                        // Expects SetPreviewViewModel to have run; the button stays disabled until
                        // the success handler re-enables it.
                        _previewViewModel.IsDownloadButtonEnabled = wallpaperObj.IsDownloadButtonEnabled;

                        string currentFilePath = Path.GetDirectoryName(fileDialog.FileName);
                        // The folder is stored for the next save only when it differs from the
                        // remembered one; a null stored value always differs.
                        if (lastSavedPath != currentFilePath)
                        {
                            OmenCommandCenterSettingsProvider.TrySetValueToSettings("LastSavedPath", currentFilePath);
                        }
                    }
                    else
                    {
                        // Reached when the URL check fails as well as when the file type is
                        // unsupported.
                        this.LogError($"Error while saving wallpaper: File type not supported. File extension: {wallpaperObj.Extension}");
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t Exception while saving wallpaper in local folder. Exception: ", DateTime.Now) + ex.ToString());
            }
        }
        /// <summary>
        /// Log lines include the whole seconds elapsed since this constant, next to the wall-clock
        /// time.
        /// </summary>
        private static readonly DateTime _epoch = ImageGalleryConstants.Epoch;
        /// <summary>
        /// Builds the completion handler for one download. A cancelled download clears the stored
        /// status. A failed one is marked paused with its path, so NetworkStatusChanged can restart
        /// it, and raises a toast only while online. A successful one goes to
        /// WallpaperDownloadSuccessHandler.
        /// </summary>
        internal virtual AsyncCompletedEventHandler WallpaperDownloadFileCompleted(string fileName, WallpaperViewModel wallpaperModel, DownloadProgressViewModel downloadProgressModelObj, Stopwatch time)
        {
            return (sender, e) => {
                string msg = string.Empty;

                // Reached when a cancel path calls CancelAsync on the client.
                if (e.Cancelled)
                {
                   Console.WriteLine("\n\n\n #@# Download Cancelled");
                        this.LogInfo(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t {1} \t Cancelled downloading image - {2} \t Bytes = {3}",
                    DateTime.Now, (int)(DateTime.UtcNow - _epoch).TotalSeconds, wallpaperModel.Title, wallpaperModel.Size));

                    // An empty status and path keep the record out of both resume queries.
                    LoginUtil.WallpapersRepository.UpdateStatus(downloadProgressModelObj.ID, string.Empty, string.Empty);
                }
                else
                {
                    if (e.Error != null)
                    {
                        this.LogInfo(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t {1} \t Failed downloading image - {2} \t Bytes = {3}",
                            DateTime.Now, (int)(DateTime.UtcNow - _epoch).TotalSeconds, wallpaperModel.Title, wallpaperModel.Size));

                        // The paused status keeps the file path, so the resume pass can reuse it
                        // as the target.
                        LoginUtil.WallpapersRepository.UpdateStatus(downloadProgressModelObj.ID, Wallpaper.WALLPAPER_STATUS_PAUSE, downloadProgressModelObj.FilePath);
                        // The failed row keeps its last percentage, and the aggregate is
                        // recomputed with it.
                        DownloadWallpaperCollectionProgressCommandExecute();

                        if (_isInternetON)
                        {
                            msg = Resources.DownloadFailMsg + " " + wallpaperModel.Title;
                            Core.Common.Utilities.Utility.SendToast("OMEN Gaming Hub", msg, null, fileName);
                        }
                    }
                    else
                    {
                        WallpaperDownloadSuccessHandler(fileName, wallpaperModel, downloadProgressModelObj, time);
                    }
                }
            };
        }
        /// <summary>
        /// Finishes a successful download: it records the timing to analytics, marks the row
        /// complete, moves it to the bottom and forgets its client and path. It then stores the
        /// download path, clears the status, re-enables the download button and raises a toast.
        /// </summary>
        internal virtual void WallpaperDownloadSuccessHandler(string fileName, WallpaperViewModel wallpaperModel, DownloadProgressViewModel downloadProgressModelObj, Stopwatch time)
        {
            string msg = string.Empty;
            time.Stop();
            // Measured from the stopwatch started in SaveWallpaperExecute or
            // ResumeWallpapersDownload.
            var timeTakenForDownLoad = time.ElapsedMilliseconds;

            _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.SERVICES.ToString(),
                AnalyticsEventActionNames.WALLPAPER_DOWNLOAD_FINISHED.ToString(), wallpaperModel.LabelForGAAnalytics(), timeTakenForDownLoad);

            Console.WriteLine("\n\n\n #@# Download Complete");
                this.LogInfo(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t {1} \t Completed downloading image - {2} \t Bytes = {3}", DateTime.Now,
                (int)(DateTime.UtcNow - _epoch).TotalSeconds, wallpaperModel.Title, wallpaperModel.Size));

            msg = wallpaperModel.Title + " " + Resources.DownloadSuccessMsg;
            // Set to 100 before the aggregate is recomputed, so the finished row counts fully.
            downloadProgressModelObj.CurrentProgress = 100;

            // Example: rows at 100, 50 and 0 give an aggregate of 150 / 3 = 50.
            DownloadWallpaperCollectionProgressCommandExecute();
            try
            {
                // New rows are inserted at index 0, so moving a finished row to the end keeps
                // running ones on top; for rows [B, A], finishing B moves index 0 to 1, giving [A,
                // B]. If IndexOf returns -1, Move throws and the catch logs it.
                var indexOfDownLoadingImage = ImageProgressBars.IndexOf(downloadProgressModelObj);
                ImageProgressBars.Move(indexOfDownLoadingImage, ImageProgressBars.Count - 1);
                wallpaperModel.DownloadPath = fileName;
            }
            catch (Exception exc)
            {
                this.LogInfo("Exception while working with collections indexes. Exception: " + exc.ToString());
            }
            finally
            {
                // Once both entries are removed, a later cancel of this row finds no client and
                // does nothing.
                if(_wClient.ContainsKey(downloadProgressModelObj.ID))
                {
                    _wClient.Remove(downloadProgressModelObj.ID);
                    _downloadPathWithId.Remove(downloadProgressModelObj.ID);
                }
            }
            // Stores where the file now lives, then clears the in-progress status so the download
            // is not resumed.
            LoginUtil.WallpapersRepository.UpdateDownloadPathByWallpaperId(wallpaperModel.ID, fileName);
            LoginUtil.WallpapersRepository.UpdateStatus(downloadProgressModelObj.ID, string.Empty, string.Empty);

            // Unlike SaveWallpaperExecute, this step tolerates a missing preview view model.
            if (_previewViewModel != null)
            {
                wallpaperModel.IsDownloadButtonEnabled = true;
                _previewViewModel.IsDownloadButtonEnabled = wallpaperModel.IsDownloadButtonEnabled;
            }
            Core.Common.Utilities.Utility.SendToast("OMEN Gaming Hub", msg, null, fileName);
        }
        internal virtual void WallpaperDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The event arguments are not used; the aggregate is recomputed from all rows.
            DownloadWallpaperCollectionProgressCommandExecute();
        }

        /// <summary>
        /// Opens Explorer with the downloaded file selected; paths whose type is unsupported are
        /// ignored.
        /// </summary>
        internal void GoToFolderCommandExecute(DownloadProgressViewModel downloadProgressModelObj)
        {
            string filepath = downloadProgressModelObj.FilePath;
            if (!ImageGalleryUtility.IsFileTypeSupported(filepath))
            {
                return;
            }
            var finderInfo = new ProcessStartInfo();
            finderInfo.FileName = "explorer.exe";
            // The path is quoted so that spaces survive as part of one /select argument.
            finderInfo.Arguments = "/select, \"" + SecurityUtil.GetSafeFileName(filepath) + "\"";
            Process.Start(finderInfo);
        }
        /// <summary>
        /// Cancels every tracked download at once. Each client is cancelled and disposed and its
        /// partial file deleted, and the stored path and status are cleared for all tracked IDs.
        /// Afterwards all rows are removed, including finished ones.
        /// </summary>
        internal virtual void CancelProgressPaneCommandExecute()
        {
            this.LogInfo("Cancelled progress pane of downloading wallpapers.");
            try
            {
                foreach (var download in _wClient)
                {
                    download.Value.Item1.CancelAsync();
                    download.Value.Item1.Dispose();
                    // A file is deleted only when its path is known and its type is supported.
                    if (_downloadPathWithId.TryGetValue(download.Key, out string filePath) && ImageGalleryUtility.IsFileTypeSupported(filePath))
                    {
                        File.Delete(SecurityUtil.GetSafeFileName(filePath));
                    }
                }

                // The key lists are taken before the dictionaries are cleared below, so the
                // repository updates cover every cancelled ID.
                LoginUtil.WallpapersRepository.UpdateDownloadPathByWallpaperIdList(_wClient.Keys.ToList(), string.Empty);
                LoginUtil.WallpapersRepository.UpdateStatusForIDList(_wClient.Keys.ToList(), string.Empty, string.Empty);
                // An exception before this point skips the clearing and is only logged.
                _wClient.Clear();
                _downloadPathWithId.Clear();
                ImageProgressBars.Clear();
            }
            catch (Exception ex)
            {
                this.LogError(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t Exception while Cancelling progress pane of downloading wallpapers. Exception: ", DateTime.Now) + ex.ToString());
            }
        }
        /// <summary>
        /// Cancels one running download; only IDs still in _wClient are acted on, so rows of
        /// finished downloads are ignored. The client is stopped, both lookups and the stored path
        /// and status are cleared, the row is removed, the aggregate is recomputed and the partial
        /// file is deleted.
        /// </summary>
        internal virtual void CancelDownloadCommandExecute(DownloadProgressViewModel downloadProgressModelObj)
        {
            this.LogInfo($"Cancelled downloading of in-progress wallpaper {downloadProgressModelObj.DownloadImageTitle}.");
            try
            {
                if (_wClient.TryGetValue(downloadProgressModelObj.ID, out (WebClient, DownloadProgressViewModel) value))
                {
                    value.Item1.CancelAsync();
                    value.Item1.Dispose();
                    _wClient.Remove(downloadProgressModelObj.ID);
                    _downloadPathWithId.Remove(downloadProgressModelObj.ID);

                    LoginUtil.WallpapersRepository.UpdateDownloadPathByWallpaperId(downloadProgressModelObj.ID, string.Empty);
                    LoginUtil.WallpapersRepository.UpdateStatus(downloadProgressModelObj.ID, string.Empty, string.Empty);
                    var indexOfDownLoadingImage = ImageProgressBars.IndexOf(downloadProgressModelObj);
                    // IndexOf returns -1 for a row that is not in the list; RemoveAt then throws
                    // and the catch logs it.
                    ImageProgressBars.RemoveAt(indexOfDownLoadingImage);
                    DownloadWallpaperCollectionProgressCommandExecute();
                    if (ImageGalleryUtility.IsFileTypeSupported(downloadProgressModelObj.FilePath))
                    {
                        // Deleted last, after the client has been disposed.
                        File.Delete(SecurityUtil.GetSafeFileName(downloadProgressModelObj.FilePath));
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t Exception while Cancelling downloading of in-progress wallpaper {1}. Exception: ", DateTime.Now, downloadProgressModelObj.DownloadImageTitle) + ex.ToString());
            }
        }
        /// <summary>
        /// Dismisses a row from the list only; the file on disk and the repository record stay as
        /// they are.
        /// </summary>
        internal virtual void RemoveDownloadEntryCommandExecute(DownloadProgressViewModel downloadProgressModelObj)
        {
            this.LogInfo($"Removed image {downloadProgressModelObj.DownloadImageTitle} entry from downloaded image list.");
            try
            {
                var indexOfDownLoadingImage = ImageProgressBars.IndexOf(downloadProgressModelObj);
                ImageProgressBars.RemoveAt(indexOfDownLoadingImage);
                DownloadWallpaperCollectionProgressCommandExecute();
            }
            catch (Exception ex)
            {
                this.LogError(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t Exception while Removed image {1} entry from downloaded image list. Exception: ", DateTime.Now, downloadProgressModelObj.DownloadImageTitle) + ex.ToString());
            }
        }

        #region Properties
        /// <summary>
        /// Bound by the UI as the overall percentage; the setter notifies even when the value is
        /// unchanged.
        /// </summary>
        public virtual double DownloadWallpaperCollectionProgress
        {
            get
            {
                return _downloadWallpaperCollectionProgress;
            }

            set
            {
                _downloadWallpaperCollectionProgress = value;
                RaisePropertyChanged("DownloadWallpaperCollectionProgress");
                SetPropertyChangedAction?.Invoke();
            }
        }
        /// <summary>
        /// Starts true; SaveWallpaperExecute and ClearProcessBar set it through
        /// ShowProgressBarChanged.
        /// </summary>
        public virtual bool ShowProgressBar
        {
            get
            {
                return _showProgressBar;
            }

            set
            {
                _showProgressBar = value;
                RaisePropertyChanged("ShowProgressBar");
                SetPropertyChangedAction?.Invoke();
            }
        }
        #endregion
        /// <summary>
        /// Averages CurrentProgress over all rows and publishes the result through
        /// DownloadWallpaperCollectionProgress.
        /// </summary>
        internal virtual void DownloadWallpaperCollectionProgressCommandExecute()
        {
            double downloadWallpaperCollectionProgress = 0;
            for (int imageIndex = 0; imageIndex < ImageProgressBars.Count; imageIndex++)
            {
                DownloadProgressViewModel item = ImageProgressBars[imageIndex];
                downloadWallpaperCollectionProgress = downloadWallpaperCollectionProgress + item.CurrentProgress;
            }

            DownloadWallpaperCollectionProgress = downloadWallpaperCollectionProgress / ImageProgressBars.Count;
        }
        /// <summary>
        /// Restarts stored downloads from scratch; false selects records still marked in progress,
        /// and true selects ones marked paused after an error. Each record is converted to a view
        /// model and its old target file deleted. When the URL and the file type pass, a fresh row
        /// and client are created on the UI thread and the download starts into the same path.
        /// </summary>
        internal virtual void ResumeWallpapersDownload(bool resumePausedItems = false)
        {
            this.LogInfo("Resume wallpaper dowmload.");

            string status = resumePausedItems ? Wallpaper.WALLPAPER_STATUS_PAUSE : Wallpaper.WALLPAPER_STATUS_IN_PROGRESS;
            List<Wallpaper> listWallpapers = LoginUtil.WallpapersRepository.GetAllWallpapersByStatus(status);

            if (listWallpapers.Count > 0)
            {
                try
                {
                    // Read once for the whole pass and passed into each conversion.
                    IsUserLoggedIn = LoginUtil.ImageGalleryStore.IsUserLoggedIn();

                    for (int imageIndex = 0; imageIndex < listWallpapers.Count; imageIndex++)
                    {
                        // One stopwatch per restarted item, so the analytics timing covers only
                        // the restarted download.
                        Stopwatch time = new Stopwatch();
                        time.Start();

                        WallpaperViewModel wallpaperModel = ImageGalleryUtility.ConvertToWallpaperViewModel(listWallpapers[imageIndex], IsUserLoggedIn, WallpapersCollectionRepository.GetCollectionNameByID(listWallpapers[imageIndex].ImageCollectionId));

                        // The partial file is removed so the download starts from zero; a failed
                        // delete is logged and the restart still goes ahead.
                        if (File.Exists(wallpaperModel.DownloadPathTemp))
                        {
                            try
                            {
                                File.Delete(wallpaperModel.DownloadPathTemp);
                            }
                            catch (Exception ex)
                            {
                                this.LogInfo("Failed to delete file " + wallpaperModel.DownloadPathTemp + " with error " + ex.Message);
                            }
                        }

                        // The row targets DownloadPathTemp, the same path that was just deleted.
                        DownloadProgressViewModel downloadProgressModel = PopulateDownloadProgressModel(wallpaperModel, wallpaperModel.DownloadPathTemp);

                        // Runs synchronously on the dispatcher because it changes the bound
                        // ImageProgressBars collection.
                        OnUIThreadSync(() => 
                        {
                            if (ImageGalleryUtility.UrlValidation(wallpaperModel.WallpaperUrl, LoginUtil.ImageGalleryStore.ImageGalleryBaseUrl) && ImageGalleryUtility.IsFileTypeSupported(downloadProgressModel.FilePath))
                            {
                                WebClient client = new WebClient();
                                // A row left from the earlier attempt is replaced, so one ID never
                                // shows twice.
                                var existingDownloadPVM = ImageProgressBars.FirstOrDefault(d => downloadProgressModel.ID == d.ID);
                                if(existingDownloadPVM != null)
                                {
                                    ImageProgressBars.Remove(existingDownloadPVM);
                                }
                                ImageProgressBars.Insert(0, downloadProgressModel);
                                client.DownloadProgressChanged += (sender, args) =>
                                {
                                    downloadProgressModel.CurrentProgress = args.ProgressPercentage;
                                    WallpaperDownloadProgressChanged(sender, args);
                                };
                                client.DownloadFileCompleted += WallpaperDownloadFileCompleted(downloadProgressModel.FilePath, wallpaperModel, downloadProgressModel, time).Invoke;
                                client.DownloadFileAsync(wallpaperModel.WallpaperUrl, SecurityUtil.GetSafeFileName(downloadProgressModel.FilePath));
                                // As in the save path, the indexer overwrites any client already
                                // stored under this ID.
                                _wClient[downloadProgressModel.ID] = (client, downloadProgressModel);

                                // Guarded with ContainsKey because the ID may still be present
                                // from the interrupted attempt.
                                if (!_downloadPathWithId.ContainsKey(downloadProgressModel.ID))
                                {
                                    _downloadPathWithId.Add(downloadProgressModel.ID, downloadProgressModel.FilePath);
                                }
                            }
                            else
                            {
                                this.LogError($"Error while Resume wallpaper: File type not supported. File extension: {wallpaperModel.Extension}");
                            }
                        });
                    }
                }
                catch(Exception ex)
                {
                    this.LogError(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t Exception while resuming wallpaper download. Exception: ", DateTime.Now) + ex.ToString());
                }
            }
        }
        /// <summary>
        /// Resumes only the newest pending apply: it reads every record marked apply-in-progress,
        /// applies the last one in the list again and clears the status of the earlier ones.
        /// Example: with records X, Y and Z, X and Y are cleared and Z is applied.
        /// </summary>
        internal virtual void ResumeApplyWallpaper()
        {
            this.LogInfo("Resume apply wallpaper.");

            List<Wallpaper> listWallpapers = LoginUtil.WallpapersRepository.GetAllWallpapersByStatus(Wallpaper.WALLPAPER_APPLY_DOWNLOAD_STATUS_IN_PROGRESS);

            if (listWallpapers.Count > 0)
            {
                try
                {
                    IsUserLoggedIn = LoginUtil.ImageGalleryStore.IsUserLoggedIn();

                    WallpaperViewModel wallpaperViewModel = null;
                    // The last element is the one taken to apply.
                    wallpaperViewModel = ImageGalleryUtility.ConvertToWallpaperViewModel(listWallpapers[listWallpapers.Count - 1], IsUserLoggedIn, WallpapersCollectionRepository.GetCollectionNameByID(listWallpapers[listWallpapers.Count - 1].ImageCollectionId));

                    if (listWallpapers.Count > 1)
                    {
                        List<string> idList = new List<string>();
                        for (int imageIndex = 0; imageIndex < listWallpapers.Count - 1; imageIndex++)
                        {
                            // Each earlier item is converted into its own local, so the last
                            // item stays the one passed to ApplyWallpaperExecute.
                            WallpaperViewModel earlierWallpaperViewModel = ImageGalleryUtility.ConvertToWallpaperViewModel(listWallpapers[imageIndex], IsUserLoggedIn, WallpapersCollectionRepository.GetCollectionNameByID(listWallpapers[imageIndex].ImageCollectionId));
                            idList.Add(earlierWallpaperViewModel.ID);
                        }

                        if (idList.Count > 0)
                        {
                            // Distinct removes duplicate IDs before one bulk status update.
                            LoginUtil.WallpapersRepository.UpdateStatusForIDList(idList.Distinct().ToList(), string.Empty, string.Empty);
                        }
                    }

                    // Starts the background apply; this call returns before the apply finishes.
                    ApplyWallpaperExecute(wallpaperViewModel);
                }
                catch(Exception ex)
                {
                    this.LogError(string.Format("{0:yyyy-MM-dd HH:mm:ss} \t Exception while resuming wallpaper download. Exception: ", DateTime.Now) + ex.ToString());
                }
            }
        }
        /// <summary>
        /// Builds a fresh row at 0% whose labels combine localized prefixes with the target's file
        /// name.
        /// </summary>
        internal virtual DownloadProgressViewModel PopulateDownloadProgressModel(WallpaperViewModel wallpaperModelObj, string filePath)
        {
            return new DownloadProgressViewModel()
            {
                ID = wallpaperModelObj.ID,
                DownloadImageTitle = wallpaperModelObj.Title,
                DownloadImageTitleTextReader = Path.GetFileName(filePath),
                CurrentProgress = 0,
                FilePath = filePath,
                GoToFolderTextReader = string.Format(Resources.GoToFolder + " " + Path.GetFileName(filePath)),
                RemoveTextReader = string.Format(Resources.Dismiss + " " + Path.GetFileName(filePath)),
                CancelTextReader = string.Format(Resources.Cancel + " " + Path.GetFileName(filePath))
            };
        }

        #region Apply wallpaper
        /// <summary>
        /// Replaced on each apply download, so only the most recent apply client is reachable for
        /// disposal.
        /// </summary>
        internal WebClient _wClientForApplyWallpaper;
        /// <summary>
        /// Maps a wallpaper ID to its running client and row; entries are removed on success, on
        /// cancel and on pane cancel.
        /// </summary>
        internal Dictionary<string, (WebClient, DownloadProgressViewModel)> _wClient = new Dictionary<string, (WebClient, DownloadProgressViewModel)>();
        /// <summary>
        /// Maps a wallpaper ID to its target path, so pane cancel can delete partial files.
        /// </summary>
        internal Dictionary<string, string> _downloadPathWithId = new Dictionary<string, string>();
        /// <summary>
        /// Shows the apply progress view, then applies the wallpaper on a thread-pool task and
        /// returns at once. An existing file whose hash matches is set directly; otherwise the
        /// image is first downloaded into the cache. The finally block hands navigation back on the
        /// UI thread whether or not the apply succeeded.
        /// </summary>
        internal virtual void ApplyWallpaperExecute(WallpaperViewModel wallpaperObj)
        {
            RequestNavigateAction?.Invoke(true, "ApplyProgressView");
            Task.Run(DesktopBackgroudExecute);

            async Task DesktopBackgroudExecute()
            {
                try
                {
                    // Checks the stored download path against the file hash; a mismatch or a
                    // missing file leads to a fresh download.
                    if (ImageGalleryUtility.CheckExistingImageFile(wallpaperObj.DownloadPath, wallpaperObj.WallpaperFileHash) == false)
                    {
                        await SaveImageToDownloadFolder(wallpaperObj).ConfigureAwait(false);
                        this.LogInfo("Save image " + wallpaperObj.Name + " to download folder.");
                    }
                    else
                    {
                        await SetWallpaper(wallpaperObj, wallpaperObj.DownloadPath).ConfigureAwait(false);
                        this.LogInfo("Set image " + wallpaperObj.Name + " as a background.");
                    }

                    // The awaitable from SendAsync is not awaited, so the analytics send completes
                    // independently of this method.
                    _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.SERVICES.ToString(),// Category
                                                    AnalyticsEventActionNames.WALLPAPER_SET_AS_BACKGROUND.ToString(), // Action
                                                    wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false); // Label
                }
                catch (Exception ex)
                {
                    this.LogError("Exception while DesktopBackgroudExecute(). Exception: " + ex.ToString());
                }
                finally
                {
                    // Marshalled to the dispatcher so subscribers of RequestNavigateAction run on
                    // the UI thread.
                    await OnUIThread(() =>
                    {
                        RequestNavigateAction?.Invoke(true, string.Empty);
                    }).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Downloads the image into a cache folder under local application data, sets it as the
        /// background, then deletes the cached copy. The repository status is set to
        /// apply-in-progress first, so ResumeApplyWallpaper can retry it; errors are logged and not
        /// rethrown.
        /// </summary>
        internal virtual async Task SaveImageToDownloadFolder(WallpaperViewModel wallpaperModel)
        {
            try
            {
                string imageCacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOmenServices", "ImageCache");

                // Strips characters not allowed in file names by splitting on them and joining the
                // pieces; for example, "a:b?c" becomes "abc".
                string fileName = string.Concat(wallpaperModel.Title.Split(Path.GetInvalidFileNameChars()));
                var fileSystem = new FileSystem();
                fileName = fileSystem.Path.Combine(imageCacheFolder, (fileName + wallpaperModel.Extension));
                fileName = ImageGalleryUtility.CheckAndGetUniqueFileName(fileName);

                if (ImageGalleryUtility.UrlValidation(wallpaperModel.WallpaperUrl, LoginUtil.ImageGalleryStore.ImageGalleryBaseUrl) && ImageGalleryUtility.IsFileTypeSupported(fileName))
                {
                    // fileName is already an absolute path, and Path.Combine returns its second
                    // argument when that argument is rooted, so DownloadPath equals fileName.
                    wallpaperModel.DownloadPath = Path.Combine(imageCacheFolder, fileName);
                    LoginUtil.WallpapersRepository.UpdateStatus(wallpaperModel.ID, Wallpaper.WALLPAPER_APPLY_DOWNLOAD_STATUS_IN_PROGRESS, fileName);

                    // Recorded so SetWallpaper and the completion handler can clear this
                    // wallpaper's status later.
                    _wallpaperModelApplyWallppr = wallpaperModel;

                    this.LogInfo(string.Format("Start downloading image for Apply - {0} \t Bytes = {1}",
                    wallpaperModel.Title, wallpaperModel.Size));

                    _wClientForApplyWallpaper = new WebClient();
                    _wClientForApplyWallpaper.DownloadProgressChanged += ApplyWallpaperDownloadProgressChanged;
                    _wClientForApplyWallpaper.DownloadFileCompleted += ApplyWallpaperDownloadFileComplete;
                    // Awaiting the task means the wallpaper is set only after the whole file is on
                    // disk; if the download fails, the awaited task throws and the catch below
                    // logs it without setting anything.
                    await _wClientForApplyWallpaper.DownloadFileTaskAsync(wallpaperModel.WallpaperUrl, SecurityUtil.GetSafeFileName(fileName));

                    await SetWallpaper(wallpaperModel, fileName).ConfigureAwait(false);
                    // SetWallpaper has copied the bytes into app data, so the cache file is
                    // deleted whether or not setting succeeded.
                    if (fileSystem.File.Exists(wallpaperModel.DownloadPath))
                    {
                        fileSystem.File.Delete(wallpaperModel.DownloadPath);
                    }
                }
                else
                {
                    this.LogError($"Error while save wallpaper to download folder: File type not supported. File extension: {wallpaperModel.Extension}");
                }
            }
            catch (Exception exc)
            {
                this.LogError("Exception while SaveImageToDownloadFolder(). Exception: " + exc.ToString());
            }
        }

        /// <summary>
        /// Sets the desktop background from a local file and returns whether it was set. Unless the
        /// file's hash matches the wallpaper's and personalization is supported, nothing happens
        /// and false is returned. The file is copied into a freshly recreated app-data folder and
        /// applied from there; when the transcode check fails for a PNG, it is converted to JPEG
        /// and applied again.
        /// </summary>
        internal virtual async Task<bool> SetWallpaper(WallpaperViewModel wallpaperModel, string fileName)
        {
            try
            {
                bool isSet = false;
                if (ImageGalleryUtility.CompareFileHash(wallpaperModel.WallpaperFileHash, fileName) && UserProfilePersonalizationSettings.IsSupported())
                {
                    StorageFolder appDataFolder = ApplicationData.Current.LocalFolder;

                    // The folder is deleted and recreated each time so it holds only the current
                    // wallpaper.
                    if ((await appDataFolder.TryGetItemAsync("OmenAppBackground")) != null)
                    {
                        await (await appDataFolder.GetFolderAsync("OmenAppBackground")).DeleteAsync(StorageDeleteOption.PermanentDelete);
                    }
                    StorageFolder backgroundFolder = await appDataFolder.CreateFolderAsync("OmenAppBackground");

                    byte[] byteWallpaper = File.ReadAllBytes(SecurityUtil.GetSafeFileName(fileName));
                    // The copy is named after the file part of DownloadPath, not after fileName.
                    var copiedfileName = Path.GetFileName(wallpaperModel.DownloadPath);
                    StorageFile imageFile = await backgroundFolder.CreateFileAsync(copiedfileName);
                    this.LogInfo("##BG## inside SetWallpaper(),  image file : " + imageFile.Path);
                    await FileIO.WriteBytesAsync(imageFile, byteWallpaper);
                    isSet = await UserProfilePersonalizationSettings.Current.TrySetWallpaperImageAsync(imageFile);
                    this.LogInfo($"Desktop background set Result: - {isSet}");

                    // When this check returns false, the copy may be transcoded and retried below.
                    if (!ImageGalleryUtility.VerifyTranscodedWallpaper(_isTranscodedWallpaperValid))
                    {
                        string fullpath = imageFile.Path;
                        // The JPEG is written next to the copy, with only the extension changed.
                        string finalPath = Path.ChangeExtension(fullpath, ".jpg");
                        this.LogInfo("##BG## full file path: " + fullpath);
                        FileInfo fi = new FileInfo(copiedfileName);
                        this.LogInfo("##BG## inside 1st if, app data file name: " + copiedfileName);

                        string fileExtension = fi.Extension.ToLower();

                        // Only PNG copies are transcoded; other types keep the result of the first
                        // attempt.
                        if (!_isTranscodedWallpaperValid && fileExtension == ".png")
                        {
                            this.LogInfo("##BG## inside main check condition,  file name: " + finalPath);
                            ImageGalleryUtility.JpegEncoder(fullpath, finalPath);
                            byte[] transcodedWallpaper = File.ReadAllBytes(finalPath);
                            // The JPEG is opened as a StorageFile because the personalization API
                            // takes one.
                            StorageFile imageFile_v2 = await StorageFile.GetFileFromPathAsync(finalPath);
                            this.LogInfo("##BG##  imageFile_v22 path:  " + imageFile_v2.Path);
                            await FileIO.WriteBytesAsync(imageFile_v2, transcodedWallpaper);
                            isSet = await UserProfilePersonalizationSettings.Current.TrySetWallpaperImageAsync(imageFile_v2);
                            if (ImageGalleryUtility.VerifyTranscodedWallpaper(_isTranscodedWallpaperValid))
                            {
                                this.LogInfo("##BG## cannot apply wallpaper. Transcoded wallpaper size is>20MB. ");

                            }
                            this.LogInfo($"##BG## wallpaper applied succesfully: {isSet}");
                        }
                    }
                    // Clears the apply status using the model stored by SaveImageToDownloadFolder,
                    // not the one passed in.
                    LoginUtil.WallpapersRepository.UpdateStatus(_wallpaperModelApplyWallppr.ID, string.Empty, string.Empty);

                    appDataFolder = null;
                    byteWallpaper = null;
                    copiedfileName = null;
                    imageFile = null;
                }
                return isSet;
            }
            catch (Exception exc)
            {
                // Failures are logged at info level and reported only through the false result.
                this.LogInfo($"Exception while SetWallpaper(). Exception: - {exc}");
                return false;
            }
        }

        /// <summary>
        /// Subscribed to the apply client's progress events, but it does nothing with them.
        /// </summary>
        private void ApplyWallpaperDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the end of an apply download. A cancel clears the stored status and deletes the
        /// partial file; any other outcome, including one with an error, publishes
        /// WallpaperApplyDownloadCompleteEvent.
        /// </summary>
        internal virtual void ApplyWallpaperDownloadFileComplete(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                try
                {
                    LoginUtil.WallpapersRepository.UpdateStatus(_wallpaperModelApplyWallppr.ID, string.Empty, string.Empty);
                    if (File.Exists(_wallpaperModelApplyWallppr.DownloadPath) && ImageGalleryUtility.IsFileTypeSupported(_wallpaperModelApplyWallppr.DownloadPath))
                    {
                        File.Delete(SecurityUtil.GetSafeFileName(_wallpaperModelApplyWallppr.DownloadPath));
                    }
                }
                catch (Exception ex)
                {
                    this.LogError("Exception while ApplyWallpaperDownloadFileComplete(). Exception: " + ex.ToString());
                }
            }
            else
            {
                _eventAggregator.GetEvent<WallpaperApplyDownloadCompleteEvent>().Publish();
            }
        }
        /// <summary>
        /// Runs the action inline on the dispatcher thread; otherwise it queues the action with
        /// BeginInvoke and awaits the queued operation.
        /// </summary>
        private async Task OnUIThread(Action action)
        {
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
                action();
            else
                await Application.Current.Dispatcher.BeginInvoke(action);
        }
        /// <summary>
        /// Blocking variant: off the dispatcher thread, it waits in Dispatcher.Invoke until the
        /// action has run.
        /// </summary>
        private void OnUIThreadSync(Action action)
        {
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
                action();
            else
                Application.Current.Dispatcher.Invoke(action);
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool _disposedValue = false;
        private WallpapersCollectionRepository _wallpapersCollectionRepository;
        private LoginUtil _loginUtil;

        /// <summary>
        /// Clears both lookup tables and disposes the apply client; entries in _wClient are only
        /// removed from the table here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _wClient.Clear();
                    _downloadPathWithId.Clear();
                    _wClientForApplyWallpaper?.Dispose();
                }
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
