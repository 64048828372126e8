/*
 * Holds the state of one image in an upload list and drives its upload. Setting a file path loads
 * the preview and the file size and prepares a lazy hash; readiness to upload is derived from the
 * game, title, tags and status. UploadAsync sends metadata to the gallery service, stores the
 * returned record, then PUTs the file to the returned upload URL through UploadImageFileAsync; a
 * 403 from that PUT fetches a fresh URL and tries once more. A successful upload reports the file
 * size, writes a thumbnail and saves the record. Batch callers bracket their work with
 * StartBatchUpload and FinishBatchUpload, and the list owner reacts through the delete, resize and
 * retry callbacks.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Commands;
using Prism.Mvvm;
using Resources = IXVEVO.Omen.Features.Services.Gallery.Module.Properties.Resources;
using Prism.Services.Dialogs;
using System.Drawing;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class UploadImageItemViewModel : BindableBase
    {
        /// <summary>
        /// Reused by every retry: restarted before the upload and read afterwards to report its
        /// duration.
        /// </summary>
        private readonly Stopwatch _stopWatch = new Stopwatch();
        /// <summary>
        /// Local store of upload records: filled by UploadAsync and updated again when the URL is
        /// refreshed and when the thumbnail is written.
        /// </summary>
        private readonly WallpaperUploadsLiteRepository _wallpaperUploadsRepository = new WallpaperUploadsLiteRepository();
        private bool _isInvalidSize;
        private bool _isContest;
        private Game _currentGame;
        private string _imageTitle;
        private WallpaperUploads _uploadImageData;
        private ImageUploadStatus _currentStatus;
        private string _originalFilePath;
        private BitmapImage _originalImage;
        private string _filePath;
        private Visibility _retryTextVisibility;
        private BitmapImage _currentImage;
        private UploadMetaDataErrorViewModel _errorInfo;
        private bool _isUploading;
        private int _uploadPercentage;

        private readonly IAnalyticsService _analyticsService;
        private readonly LoginUtil _loginUtil;

        public string UniqueId { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Before metadata is created there is no server record, so analytics fall back to the
        /// local GUID; after that the record's ID is used.
        /// </summary>
        public string CurrentId => UploadImageData != null ? UploadImageData.ID : UniqueId;

        public string Author { get; set; }

        public bool IsInvalidSize
        {
            get => _isInvalidSize;
            set => SetProperty(ref _isInvalidSize, value);
        }

        public bool IsSetTags { get; private set; }

        public long FileLength { get; set; }

        public bool IsContest
        {
            get => _isContest;
            set => SetProperty(ref _isContest, value);
        }

        public Game CurrentGame
        {
            get => _currentGame;
            set
            {
                SetProperty(ref _currentGame, value);
                // A game change can alter IsReady, so readiness is re-raised here.
                UpdateInfomationStatus();
            }
        }

        /// <summary>
        /// Replaced on every InitImage call, so it hashes whichever file was loaded last (FilePath
        /// after construction), and the file is read only on first access to Value.
        /// </summary>
        public Lazy<string> ImageHash { get; set; }

        public string ImageTitle
        {
            get => _imageTitle;
            set
            {
                SetProperty(ref _imageTitle, value);
                UpdateInfomationStatus();
                // Both dependent properties are computed from the title, so they must be re-raised
                // on every change.
                RaisePropertyChanged(nameof(WallpaperTitleMaxLengthMessage));
                RaisePropertyChanged(nameof(IsMaxTitleLength));
            }
        }

        public int WallpaperTitleMaxLength { get; set; } = 40;

        public bool IsMaxTitleLength
        {
            get
            {
                if (string.IsNullOrEmpty(ImageTitle))
                {
                    return false;
                }
                else
                {
                    // True once the configured maximum is reached, not only when it is exceeded.
                    return ImageTitle.Length >= ImageGalleryConfig.GetWallpaperTitleMaxLength() ? true : false;
                }
            }
        }

        public string WallpaperTitleMaxLengthMessage
        {
            get
            {
                // An empty or too-short title gets the minimum-length hint, and any longer title
                // gets the maximum hint; for example "ab" gives the minimum message with 3, and
                // "abc" gives the maximum message.
                if (!string.IsNullOrEmpty(ImageTitle))
                {
                    if (ImageTitle.Length < 3)
                    {
                        return string.Format(Resources.MinLengthMessage, 3);
                    }
                    else
                    {
                        return string.Format(Resources.MaxLengthMessage, ImageGalleryConfig.GetWallpaperTitleMaxLength().ToString());
                    }
                }
                return string.Format(Resources.MinLengthMessage, 3);
            }
        }

        public WallpaperUploads UploadImageData
        {
            get => _uploadImageData;
            set
            {
                SetProperty(ref _uploadImageData, value);
            }
        }

        public ImageUploadStatus CurrentStatus
        {
            get => _currentStatus;
            set
            {
                SetProperty(ref _currentStatus, value);
                // ReadyToUploadVisibility depends on the status, which bindings cannot see on
                // their own.
                RaisePropertyChanged(nameof(ReadyToUploadVisibility));
            }
        }

        public string OriginalFilePath
        {
            get => _originalFilePath;
            set
            {
                SetProperty(ref _originalFilePath, value);
                // An empty path leaves the previous original preview in place.
                if (!string.IsNullOrEmpty(value))
                {
                    OriginalImage = InitImage(OriginalFilePath);
                }
            }
        }

        public BitmapImage OriginalImage
        {
            get => _originalImage;
            set => SetProperty(ref _originalImage, value);
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                SetProperty(ref _filePath, value);
                // Loads the preview and records the size in bytes that UploadComplete later
                // reports; the file must exist, or FileInfo.Length throws.
                if (!string.IsNullOrEmpty(value))
                {
                    CurrentImage = InitImage(value);
                    FileInfo info = new FileInfo(value);
                    FileLength = info.Length;
                }
            }
        }

        public ObservableCollection<TagButton> TagButtons { get; } = new ObservableCollection<TagButton>();

        public Visibility RetryTextVisibility
        {
            get => _retryTextVisibility;
            set => SetProperty(ref _retryTextVisibility, value);
        }

        /// <summary>
        /// Visible only for a new item that has also passed every readiness check.
        /// </summary>
        public Visibility ReadyToUploadVisibility => IsReady && CurrentStatus == ImageUploadStatus.New ? Visibility.Visible : Visibility.Collapsed;

        public BitmapImage CurrentImage
        {
            get => _currentImage;
            set
            {
                SetProperty(ref _currentImage, value);
                // Re-raised only to refresh bindings; IsReady itself does not read the image.
                RaisePropertyChanged(nameof(IsReady));
            }
        }

        public UploadMetaDataErrorViewModel ErrorInfo
        {
            get => _errorInfo;
            set => SetProperty(ref _errorInfo, value);
        }

        public bool IsUploading
        {
            get => _isUploading;
            set => SetProperty(ref _isUploading, value);
        }

        /// <summary>
        /// The title needs at least 3 by the utility's length measure and at most 40 characters; at
        /// least two tags are required, and an item waiting for a resize is never ready.
        /// </summary>
        public bool IsReady => CurrentGame != null
                            && !string.IsNullOrEmpty(ImageTitle)
                            && ImageGalleryUtility.GetLength(ImageTitle) >= 3
                            && ImageTitle.Length <= 40
                            && TagButtons.Count > 1
                            && CurrentStatus != ImageUploadStatus.NeedsResize;

        /// <summary>
        /// A removal is counted in analytics only for a failed item; the owner's callback then
        /// removes it from the list.
        /// </summary>
        public DelegateCommand DeleteCommand => new DelegateCommand(() =>
        {
            if (CurrentStatus == ImageUploadStatus.UploadFailed)
            {
                _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                                                AnalyticsEventCategoryNames.GalleryUploadImage.ToString(),
                                                "UploadRemove",
                                                CurrentId);
            }
            OnItemDeleted?.Invoke();
        });

        public DelegateCommand OpenResizeViewCommand => new DelegateCommand(() =>
        {
            OnResizeClicked?.Invoke();
        });

        /// <summary>
        /// Shows the waiting state for 800 ms before switching to uploading. An item without a
        /// server record repeats the whole metadata and file upload; one that has a record only
        /// re-sends the file to its stored URL.
        /// </summary>
        public DelegateCommand RetryCommand => new DelegateCommand(async () =>
        {
            try
            {
                IsUploading = true;
                ErrorInfo = null;
                CurrentStatus = ImageUploadStatus.WaitingForUpload;
                await Task.Delay(800);
                CurrentStatus = ImageUploadStatus.Uploading;

                long timeTaken = 0;
                bool result = false;
                _stopWatch.Restart();
                if (UploadImageData == null)
                {
                    this.LogInfo("Retry:UploadAsync", nameof(RetryCommand));
                    result = await UploadAsync();
                }
                else
                {
                    this.LogInfo("Retry:UploadImageFileCoreAsync", nameof(RetryCommand));
                    var ret = await UploadImageFileAsync(null);
                    // A null result or one carrying an error counts as a failure.
                    result = ret != null ? ret.Error == null : false;
                }

                // The owner is told the result before the duration is read, so the callback's time
                // is included in the measurement.
                OnRetried?.Invoke(result);

                _stopWatch.Stop();
                timeTaken = _stopWatch.ElapsedMilliseconds;
                if (result)
                {
                    // The duration is rounded to whole seconds; for example 2600 ms gives 2.6,
                    // which Convert.ToInt32 turns into 3.
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                                                    AnalyticsEventCategoryNames.GalleryUploadImage.ToString(),
                                                    "UploadSuccessful",
                                                    CurrentId,
                                                    Convert.ToInt32(TimeSpan.FromMilliseconds(timeTaken).TotalSeconds));
                }
                else
                {
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                                                    AnalyticsEventCategoryNames.GalleryUploadImage.ToString(),
                                                    "UploadFailed",
                                                    CurrentId);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex, "", nameof(RetryCommand));
            }
            finally
            {
                // Always runs, so the command becomes executable again and every retry attempt is
                // counted, whatever its outcome.
                IsUploading = false;

                _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                                                    "Gallery",
                                                    "UploadRetry",
                                                    CurrentId,
                                                    DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            }
        }, () => !IsUploading);

        public Action OnItemDeleted { get; set; }

        public Action OnResizeClicked { get; set; }

        public Action<bool> OnRetried { get; set; }

        public Action OnImageTitleChanged { get; set; }

        public int UploadPercentage
        {
            get => _uploadPercentage;
            set => SetProperty(ref _uploadPercentage, value);
        }

        internal void StartBatchUpload()
        {
            this.LogInfo("Item-StartBatchUpload", nameof(StartBatchUpload));
            // Clears the previous error and retry hint so the item shows as queued for the whole
            // batch.
            ErrorInfo = null;
            CurrentStatus = ImageUploadStatus.WaitingForUpload;
            RetryTextVisibility = Visibility.Collapsed;
            IsUploading = true;
        }

        internal void FinishBatchUpload()
        {
            this.LogInfo(nameof(FinishBatchUpload), "FinishBatchUpload");
            // The retry hint appears only for items that ended the batch failed.
            if (CurrentStatus == ImageUploadStatus.UploadFailed)
            {
                RetryTextVisibility = Visibility.Visible;
            }
            IsUploading = false;
        }

        /// <summary>
        /// The error may be null when the service gave no parseable sub-error; readiness is
        /// re-raised because the status changed.
        /// </summary>
        internal void UpdateStatusError(UploadMetaDataErrorViewModel error = null)
        {
            CurrentStatus = ImageUploadStatus.UploadFailed;
            ErrorInfo = error;
            UpdateInfomationStatus();
        }

        public async Task<bool> UploadAsync()
        {
            // Sends a single-item request, using the same call path that batch uploads use.
            var item = MultipleUploadHelper.CreateRequestItem(this);
            var service = new ImageGalleryServiceControl();
            var requestObj = new UserMultipleImageMetadataRequest();
            requestObj.Images.Add(item);

            var result = false;
            // The service call is synchronous, so it runs on the thread pool; result is captured
            // by the closure and set before the outer await returns.
            await Task.Run(async () =>
            {
                // Starts as BadRequest so that the out parameter has a value before the call.
                var responseCode = HttpStatusCode.BadRequest;
                var response = service.CreateUserMultipleImageMetadata(requestObj, out responseCode);
                if (responseCode == HttpStatusCode.OK)
                {
                    var items = response as UserMultipleImageItemMetadataResponseItem[];
                    if (items.Length > 0)
                    {
                        // All returned records are stored, and the first becomes this item's
                        // record; its upload URL is then used for the file PUT.
                        MultipleUploadHelper.CreateWallpaperUploads(response as UserMultipleImageItemMetadataResponseItem[], _wallpaperUploadsRepository);
                        UploadImageData = items[0].WallpaperUploads;
                        var uploadResult = await UploadImageFileAsync(UploadImageData);
                        result = uploadResult != null ? uploadResult.Error == null : false;
                    }
                }
                else if (responseCode == HttpStatusCode.BadRequest)
                {
                    var errorResponse = response as ErrorResponse;
                    if (errorResponse != null)
                    {
                        UploadMetaDataErrorViewModel errorInfo = null;
                        this.LogInfo($"Upload failed with bad request:{nameof(responseCode)}:{responseCode})", nameof(UploadAsync));
                        // Only the first sub-error is shown to the user.
                        if (errorResponse._subError.Count > 0)
                        {
                            errorInfo = MultipleUploadHelper.ParseMetaDataError(errorResponse._subError[0]);
                            this.LogInfo($"Upload failed with bad request. field name:{errorResponse._subError[0]}", nameof(UploadAsync));
                        }
                        UpdateStatusError(errorInfo);
                    }
                }
                else
                {
                    // Status codes other than OK and BadRequest mark the item failed without any
                    // error details.
                    CurrentStatus = ImageUploadStatus.UploadFailed;
                    this.LogInfo($"CreateUserMultipleImageMetadata:{nameof(responseCode)}:{responseCode})", nameof(UploadAsync));
                }

                return responseCode;
            });

            return result;
        }

        public async Task<UploadFileCompletedEventArgs> UploadImageFileAsync(WallpaperUploads uploadedImage)
        {
            // Starts as success and is lowered only on the paths that detect a failure; the status
            // is applied once, after the attempt finishes.
            var currentStatus = ImageUploadStatus.Uploaded;
            UploadFileCompletedEventArgs result = null;

            try
            {
                this.LogInfo("Start UploadImageFileAsync failed", nameof(UploadImageFileAsync));
                result = await UploadImageFileCoreAsync(uploadedImage);
                if (result.Error is WebException e)
                {
                    // A 403 from the upload URL leads to one request for a fresh URL and a single
                    // second attempt.
                    if (e.Response is HttpWebResponse response
                        && response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        var updateResult = await UpdateImageUrl();
                        var code = updateResult.Item2;
                        var errorModel = updateResult.Item1;
                        if (code == HttpStatusCode.OK && errorModel == null)
                        {
                            this.LogInfo($"{nameof(UpdateImageUrl)}:{code}", nameof(UploadImageFileAsync));
                            // Null keeps the current record, whose URL UpdateImageUrl has just
                            // replaced.
                            result = await UploadImageFileCoreAsync(null);
                            if (result.Error != null)
                            {
                                currentStatus = ImageUploadStatus.UploadFailed;
                                this.LogInfo($"UploadImageFileCoreAsync failed", nameof(UploadImageFileAsync));
                                this.LogException(result.Error, "", nameof(UploadImageFileAsync));
                            }
                        }
                        else
                        {
                            // Either the URL request failed or the service returned no URL, so the
                            // item fails without a second attempt.
                            currentStatus = ImageUploadStatus.UploadFailed;
                            this.LogException(result.Error, "", nameof(UploadImageFileAsync));
                            this.LogInfo($"UpdateImageUrl error. code:{code}", nameof(UploadImageFileAsync));
                            if (errorModel != null)
                            {
                                this.LogInfo("UpdateImageUrl error model. Id:" + errorModel.Id + ", code:" + errorModel.Code, nameof(UploadImageFileAsync));
                            }
                        }
                    }
                    else
                    {
                        // Web errors other than 403 mark the item failed at once.
                        currentStatus = ImageUploadStatus.UploadFailed;
                        this.LogException(result.Error, "", nameof(UploadImageFileAsync));
                    }
                }
            }
            catch (Exception ex)
            {
                currentStatus = ImageUploadStatus.UploadFailed;
                this.LogException(ex, "", nameof(UploadImageFileAsync));
            }

            CurrentStatus = currentStatus;
            // Only a successful upload reports its size and produces a thumbnail.
            if (CurrentStatus == ImageUploadStatus.Uploaded)
            {
                UploadComplete();
            }

            return result;
        }

        public async Task<UploadFileCompletedEventArgs> UploadImageFileCoreAsync(WallpaperUploads uploadedImage)
        {
            // Turns the WebClient's event-based upload into an awaitable task that finishes when
            // UploadFileCompleted fires.
            var tcs = new TaskCompletionSource<UploadFileCompletedEventArgs>();

            try
            {
                // Null means keep the current record; the caller must then make sure
                // UploadImageData is already set.
                if (uploadedImage != null)
                {
                    UploadImageData = uploadedImage;
                }
                CurrentStatus = ImageUploadStatus.Uploading;

                this.LogInfo("Start wallpaper upload.", nameof(UploadImageFileCoreAsync));
                WebClient webClient = new WebClient();
                // This header asks the storage bucket to grant its owner full control of the
                // uploaded object.
                webClient.Headers.Add("x-amz-acl", "bucket-owner-full-control");
                UploadFileCompletedEventHandler uploadCompleted = null;
                uploadCompleted = (sender, e) =>
                {
                    this.LogInfo("UploadImageFileCoreAsync uploadCompleted", nameof(UploadImageFileCoreAsync));
                    // The handler removes itself so the completion result is set only once.
                    webClient.UploadFileCompleted -= uploadCompleted;
                    tcs.SetResult(e);
                };
                webClient.UploadFileCompleted += uploadCompleted;
                webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(UploadProgressChanged);
                // PUTs the file at FilePath to the record's upload URL; progress events update
                // UploadPercentage.
                webClient.UploadFileAsync(new Uri(UploadImageData.ImageUploadUrl), "PUT", FilePath);
            }
            catch (Exception ex)
            {
                this.LogError("Exception while Uploading image. Exception: " + ex.ToString(), nameof(UploadImageFileCoreAsync));
                // Setup failures, such as a missing upload URL, reach the awaiting caller as an
                // exception from the task.
                tcs.TrySetException(ex);
            }

            return await tcs.Task;
        }

        private async Task<Tuple<ImageUpdateUrlErrorModel, HttpStatusCode>> UpdateImageUrl()
        {
            return await Task.Run(() =>
            {
                try
                {
                    ImageUpdateUrlErrorModel errorModel = null;
                    UploadUrlRequest request = new UploadUrlRequest();
                    // Asks the service for a fresh upload URL for this item's record ID.
                    request.Images.Add(new UploadUrlRequestItem() { Id = UploadImageData.ID });
                    var service = new ImageGalleryServiceControl();
                    var response = service.GetUploadUrls(request, out var code);

                    if (code == HttpStatusCode.OK)
                    {
                        var item = response.Images[0];
                        // An OK response without a URL is turned into an error model, which makes
                        // the caller give up; otherwise the stored URL is replaced.
                        if (string.IsNullOrEmpty(item.ImageUploadUrl))
                        {
                            errorModel = new ImageUpdateUrlErrorModel();
                            errorModel.Code = item.Code;
                            errorModel.Id = item.Id;
                            errorModel.Message = item.Message;
                            errorModel.ImageUploadUrl = item.ImageUploadUrl;
                        }
                        else
                        {
                            UploadImageData.ImageUploadUrl = item.ImageUploadUrl;
                        }
                        this.LogInfo("UpdateImageUrl:" + RemoveQuery(UploadImageData.ImageUploadUrl), nameof(UpdateImageUrl));
                        // The record is saved after both OK outcomes, so a replaced URL is kept in
                        // the local store.
                        _wallpaperUploadsRepository.AddWallpaperUploads(UploadImageData);
                        this.LogInfo("ID:" + UploadImageData.ID, nameof(UpdateImageUrl));
                        this.LogInfo("Update DB:" + RemoveQuery(UploadImageData.ImageUploadUrl), nameof(UpdateImageUrl));
                    }
                    else
                    {
                        this.LogInfo("GetUploadUrls failed with response code: " + code.ToString(),nameof(UpdateImageUrl));
                    }

                    return new Tuple<ImageUpdateUrlErrorModel, HttpStatusCode>(errorModel, code);
                }
                catch (Exception ex)
                {
                    this.LogException(ex, "", nameof(UpdateImageUrl));
                }

                // Any exception is reported as BadRequest with no error model, which the caller
                // treats as a failed refresh.
                return new Tuple<ImageUpdateUrlErrorModel, HttpStatusCode>(null, HttpStatusCode.BadRequest);
            });
        }

        /// <summary>
        /// Removes the query string before logging, so only the path is written; for example
        /// "a/b.jpg?x=1" becomes "a/b.jpg".
        /// </summary>
        private static string RemoveQuery(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            int index = url.IndexOf('?');
            return index < 0 ? url : url.Substring(0, index);
        }

        private void UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // The reported percentage is doubled; for example 25 becomes 50.
            UploadPercentage = e.ProgressPercentage * 2;
        }

        private void UploadComplete()
        {
            this.LogInfo("Upload image completed successfully " + FileLength.ToString(), nameof(UploadComplete));

            // Reports the uploaded byte count taken from FileLength.
            _loginUtil.UpdateUserUploadDetails(FileLength, OmenUserActions.Upload_Complete);

            CreateThumbnailImage(UploadImageData);
        }

        internal void CreateThumbnailImage(WallpaperUploads wallpaperUploads)
        {
            if (File.Exists(FilePath))
            {
                try
                {
                    // The thumbnail is named after the record's ID followed by its name, inside
                    // the gallery's preview cache folder.
                    string thumbnailImagePath = Path.Combine(ImageGalleryUtility.GetGalleryCachePreviewThumbnailsPath(), wallpaperUploads.ID + wallpaperUploads.Name);

                    using (Image image = Image.FromFile(FilePath))
                    {
                        // Scaled to a fixed 580x325 whatever the source aspect ratio.
                        Image thumb = new Bitmap(image, 580, 325);
                        thumb.Save(thumbnailImagePath);
                        image.Dispose();
                    }

                    // The record then points to the local thumbnail and is saved with upload
                    // status 2.
                    wallpaperUploads.GlobalHost = thumbnailImagePath;
                    wallpaperUploads.UploadStatus = 2;
                    _wallpaperUploadsRepository.AddWallpaperUploads(wallpaperUploads);
                    this.LogInfo(wallpaperUploads.ID + " is inserted into database", nameof(CreateThumbnailImage));
                }
                catch(Exception ex)
                {
                    this.LogError("Error in create file in database: "+ex.Message+";Id:"+wallpaperUploads.ID, nameof(CreateThumbnailImage));
                }
            }
        }

        private BitmapImage InitImage(string filePath)
        {
            // The hash is deferred until first use, so a file that is never hashed is never read a
            // second time.
            ImageHash = new Lazy<string>(() => ImageGalleryUtility.GetHash(new MemoryStream(File.ReadAllBytes(filePath))));
            return new BitmapImage(new Uri(filePath))
            {
                CacheOption = BitmapCacheOption.OnLoad
            };
        }
        
        private void UpdateInfomationStatus()
        {
            RaisePropertyChanged(nameof(IsReady));
            RaisePropertyChanged(nameof(ReadyToUploadVisibility));
        }

        /// <summary>
        /// The analytics service must be assigned before UpdateFilePath, which may track a resize
        /// event; the handler is attached before UpdateFilePath so later game and title changes
        /// refresh commands.
        /// </summary>
        public UploadImageItemViewModel(string filePath, IAnalyticsService analyticsService,
            IDialogService dialogService, string author, LoginUtil loginUtil)
        {
            _loginUtil = loginUtil;
            Author = author;
            OriginalFilePath = filePath;
            _analyticsService = analyticsService;

            this.PropertyChanged += UploadImageItemViewModel_PropertyChanged;
            UpdateFilePath(filePath);
        }

        public void UpdateFilePath(string filePath)
        {
            // Setting FilePath loads CurrentImage, which the size checks below read.
            FilePath = filePath;

            // Every new file starts as New and is changed only when it needs a resize.
            CurrentStatus = ImageUploadStatus.New;
            if (ImageGalleryUtility.IsInvalidImageSize(CurrentImage.PixelWidth, CurrentImage.PixelHeight))
            {
                // Only an image whose size is invalid and whose ratio is also invalid is blocked;
                // an invalid size with a valid ratio stays New.
                if (!ImageGalleryUtility.IsValidImageRatio(CurrentImage.PixelWidth, CurrentImage.PixelHeight))
                {
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                                                        "Gallery",
                                                        "PleaseResizeError",
                                                        CurrentId);
                    CurrentStatus = ImageUploadStatus.NeedsResize;
                    IsInvalidSize = true;
                }
            }
        }

        /// <summary>
        /// Replaces all tags in one step; IsReady requires at least two of them afterwards.
        /// </summary>
        public void SetTags(IEnumerable<TagButton> tags)
        {
            IsSetTags = true;
            TagButtons.Clear();
            TagButtons.AddRange(tags);
            UpdateInfomationStatus();

            // Makes WPF query command availability again, since readiness may have changed.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Game and title changes also make WPF query command availability again, on top of the
        /// readiness updates raised by their setters.
        /// </summary>
        private void UploadImageItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CurrentGame):
                case nameof(ImageTitle):
                    CommandManager.InvalidateRequerySuggested();
                    break;

                default:
                    break;
            }
        }
    }
}
