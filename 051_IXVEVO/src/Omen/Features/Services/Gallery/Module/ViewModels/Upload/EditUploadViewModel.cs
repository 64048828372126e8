/*
 * Backs the dialog for retitling an existing gallery upload: assigning EditObject copies its
 * title, preview, game name and tags into bindable properties and looks up whether the image is a
 * contest entry. The WallpaperTitle setter keeps the length readouts, the error message and the
 * submit button's enabled state in step with every edit. SubmitCommandExecute validates the title
 * and sends it with the contest flag to the gallery service. On success it updates the local
 * uploads store and shows a success dialog. Loaded and Unloaded add and remove a logout
 * subscription. Logout and a published YesDialogEvent both reset the flags and publish
 * NavigateFromEditWallpaperEvent to leave the view.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class EditUploadViewModel : BindableBase
    {
        #region Private Variables

        internal bool _isCanceledByUser;
        private ImageGalleryServiceControl _imageGalleryHttpService;

        private string _gameTitle;

        private bool _isCertified;
        private bool _isContest;

        private bool _isGameNameFeatureEnabled = false;
        private readonly IDialogService _dialogService;

        private Uri _previewKey;

        private ObservableCollection<string> _tagButtonCollection;

        private bool _isUploadingInProgress = false;

        /// <summary>
        /// Empty means no error is shown; otherwise it holds the minimum-length, recreate-title or
        /// profanity message set by the validation paths below.
        /// </summary>
        private string _profanityError = string.Empty;

        private LoginUtil _loginUtil;

        private ImageGalleryServiceControl _imageGalleryServiceControl;
        private readonly IEventAggregator _eventAggregator;
        private string _wallpaperTitle;
        private GalleryUploadData _editObject = null;
        internal int _count;
        internal string _creator;

        /// <summary>
        /// Starts true, meaning valid; it is set false together with each error message and back to
        /// true whenever the error is cleared.
        /// </summary>
        private bool _profanityTextValidation = true;

        internal ImageGalleryStore _imageGalleryStore;

        internal WallpaperUploadsLiteRepository _wallpaperUploadsRepository;

        private const string ENTRY_INFO_TEXT = "By joining the wallpaper contest, you certify that you are 18+ years old. If you win, you consent to being contacted by email to communicate about your contest result. ";
        private const string CONSENT_RULES = "Consent Rules";
       

        #endregion Private Variables

        #region Public Properties

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand SubmitCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand LoadUploadGuidelineTextCommand { get; set; }
        public DelegateCommand EntryInfoTextCommand { get; set; }

        #endregion Public Properties

        #region CTOR

        /// <summary>
        /// Events go through Mediator.EventAggregator. SubmitCommand has to exist before any title,
        /// certify or upload setter runs, because those setters call RaiseCanExecuteChanged on it.
        /// </summary>
        public EditUploadViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = Mediator.EventAggregator;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            SubmitCommand = new DelegateCommand(SubmitCommandExecute, SubmitCommandCanExecute);
            // GoBackExecute runs whenever YesDialogEvent is published, for the whole life of this
            // instance. This subscription is made once here, unlike the logout subscription, which
            // is tied to Loaded and Unloaded.
            _eventAggregator.GetEvent<YesDialogEvent>().Subscribe(GoBackExecute);
            LoadUploadGuidelineTextCommand = new DelegateCommand(LoadUploadGuidelineTextCommandExecute);
            EntryInfoTextCommand = new DelegateCommand(EntryInfoTextCommandExecute);
            CancelCommand = new DelegateCommand(CancelCommandExecute);
            _dialogService = dialogService;
        }
        #endregion CTOR

        #region Public Properties

        /// <summary>
        /// Setting this copies the upload's values into the form through SetLocalValues, so it
        /// expects a non-null value; the setter raises no change notification for EditObject
        /// itself.
        /// </summary>
        public GalleryUploadData EditObject
        {
            get => _editObject;
            set
            {
                _editObject = value;
                SetLocalValues();
            }
        }

        public string Creator
        {
            get => _creator;
            set
            {
                _creator = value;
                RaisePropertyChanged(nameof(Creator));
            }
        }

        public string WallpaperTitle
        {
            get => _wallpaperTitle;
            set
            {
                _wallpaperTitle = value;
                RaisePropertyChanged(nameof(WallpaperTitle));
                RaisePropertyChanged("WallpaperTitleDefaultText");
                RaisePropertyChanged(nameof(WallpaperTitleLengthDisplay));
                RaisePropertyChanged(nameof(WallpaperTitleMaxLengthMessage));
                RaisePropertyChanged(nameof(WallpaperTitleMaxLength));
                // Runs after the notifications above. If a bound view reads
                // WallpaperTitleMaxLengthMessage while handling them, that read clears the error
                // for titles of three or more characters, so this recreate-title check gets the
                // final say.
                OnWallpaperTitleChanged();
                // Re-evaluates SubmitCommandCanExecute, whose result depends on the title being
                // non-empty and different from EditObject.Title.
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        public string WallpaperTitleMaxLength
        {
            get => ImageGalleryConfig.GetWallpaperTitleMaxLength().ToString();
        }

        /// <summary>
        /// Returns the minimum-length message for a null, empty, one-character or two-character
        /// title, and the maximum-length message otherwise. Reading it for a title of three or more
        /// characters also resets ProfanityTextValidation to true and clears ProfanityError.
        /// Example: "ab" gives MinLengthMessage formatted with 3; "Sunset" gives MaxLengthMessage
        /// formatted with the configured maximum.
        /// </summary>
        public string WallpaperTitleMaxLengthMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(WallpaperTitle))
                {
                    if (WallpaperTitle.Length < 3)
                    {
                        return string.Format(Resources.MinLengthMessage, 3);
                    }
                    else
                    {
                        ProfanityTextValidation = true;
                        ProfanityError = string.Empty;
                        return string.Format(Resources.MaxLengthMessage, ImageGalleryConfig.GetWallpaperTitleMaxLength().ToString());
                    }
                }
                return string.Format(Resources.MinLengthMessage, 3);
            }
        }

        /// <summary>
        /// Shows the current length over the configured maximum. With a maximum of 50, a null or
        /// empty title gives "0/50" and "Sunset" gives "6/50".
        /// </summary>
        public string WallpaperTitleLengthDisplay
        {
            get => string.Join("/", new[] { string.IsNullOrEmpty(WallpaperTitle) ? "0" : WallpaperTitle.Length.ToString(), WallpaperTitleMaxLength });
        }


        /// <summary>
        /// Set from ImageGalleryStoreUploads when the view loads and cleared by the logout handler;
        /// it raises no change notification.
        /// </summary>
        public virtual bool IsUserLoggedIn { get; set; }

        public string ProfanityError
        {
            get => _profanityError;
            set
            {
                _profanityError = value;
                RaisePropertyChanged(nameof(ProfanityError));
            }
        }

        public bool ProfanityTextValidation
        {
            get => _profanityTextValidation;
            set
            {
                _profanityTextValidation = value;
                RaisePropertyChanged(nameof(ProfanityTextValidation));
            }
        }

        public bool IsCertified
        {
            get { return _isCertified; }
            set
            {
                _isCertified = value;
                RaisePropertyChanged(nameof(IsCertified));
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsContest
        {
            get { return _isContest; }
            set
            {
                _isContest = value;
                RaisePropertyChanged(nameof(IsContest));
            }
        }

        /// <summary>
        /// Created lazily on first read and reused afterwards. SubmitCommandExecute sends edits
        /// through this instance, while GetIsContest uses the separate instance behind
        /// ImageGalleryServiceControl.
        /// </summary>
        public ImageGalleryServiceControl ImageGalleryService
        {
            get
            {
                return _imageGalleryHttpService ?? (_imageGalleryHttpService = new ImageGalleryServiceControl());
            }
        }



        public string GameTitle
        {
            get => _gameTitle;
            set
            {
                _gameTitle = value;
                RaisePropertyChanged("GameTitleDefaultText");
                RaisePropertyChanged(nameof(GameTitle));
            }
        }

        public virtual bool IsGameNameFeatureEnabled
        {
            get { return _isGameNameFeatureEnabled; }
            set
            {
                _isGameNameFeatureEnabled = value;
                RaisePropertyChanged(nameof(IsGameNameFeatureEnabled));
            }
        }

        public Uri PreviewKey
        {
            get => _previewKey;
            set
            {
                _previewKey = value;
                RaisePropertyChanged(nameof(PreviewKey));
            }
        }

        public ObservableCollection<string> TagButtonCollection
        {
            get => _tagButtonCollection;
            set
            {
                _tagButtonCollection = value;
                RaisePropertyChanged(nameof(TagButtonCollection));
            }
        }

        public string UploadGuideLineLink { get => Resources.GalleryGuidelineConductRule; }

        public string CertifyTextLHS
        {
            get
            {
                var text = Resources.CertifyText.Split(new string[] { "{0}" }, StringSplitOptions.None);
                return (string)text.GetValue(0);
            }
        }

        /// <summary>
        /// Needs the resource to contain "{0}"; without it the split yields a single element and
        /// GetValue(1) throws IndexOutOfRangeException.
        /// </summary>
        public string CertifyTextRHS
        {
            get
            {
                var text = Resources.CertifyText.Split(new string[] { "{0}" }, StringSplitOptions.None);
                return (string)text.GetValue(1);
            }
        }

        /// <summary>
        /// True while a submit is in flight. SubmitCommandCanExecute returns false while it is set,
        /// so the button cannot start a second request.
        /// </summary>
        public virtual bool IsUploadingInProgress
        {
            get => _isUploadingInProgress;
            set
            {
                _isUploadingInProgress = value;
                RaisePropertyChanged(nameof(IsUploadingInProgress));
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        public string EntryInfoText { get => Resources.EntryInformation; }
        public string ConsentRulesText { get => Resources.ContestRules; }

        /// <summary>
        /// The internal backing fields of this getter and the three below can be assigned
        /// beforehand, in which case the getter returns that object instead of creating a new one.
        /// </summary>
        internal virtual ImageGalleryStore ImageGalleryStoreUploads
        {
            get
            {
                return _imageGalleryStore ?? (_imageGalleryStore = new ImageGalleryStore());
            }
        }

        internal virtual LoginUtil LoginUtility
        {
            get
            {
                return _loginUtil ?? (_loginUtil = new LoginUtil());
            }
        }

        internal virtual ImageGalleryServiceControl ImageGalleryServiceControl
        {
            get
            {
                return _imageGalleryServiceControl ?? (_imageGalleryServiceControl = new ImageGalleryServiceControl());
            }
        }

        internal virtual WallpaperUploadsLiteRepository WallpaperUploadsRepository
        {
            get
            {
                return _wallpaperUploadsRepository ?? (_wallpaperUploadsRepository = new WallpaperUploadsLiteRepository());
            }
        }

        /// <summary>
        /// Holds the local record that the last successful submit loaded and rewrote.
        /// </summary>
        internal WallpaperUploads WallpaperUploadsObj { get; set; }

        #endregion Public Properties

        #region Local Methods

        /// <summary>
        /// Fetches the account on a thread-pool task without waiting, so LoadedExecute returns
        /// before Creator is set. Creator changes only when the response arrives with a non-empty
        /// GamerHandle; otherwise it keeps its previous value.
        /// </summary>
        private void GetAccountInfo()
        {
            Task.Run(async () =>
            {
                var response = await LoginUtility.GetAccountInfo();
                if (response != null)
                {
                    if(!string.IsNullOrEmpty(response.GamerHandle))
                    {
                        Creator = response.GamerHandle;
                    }                   
                }
                
            });
        }

        /// <summary>
        /// Blocks the caller on .Result until the metadata call finishes, so the EditObject setter
        /// returns only after it completes. Returns true when any entry has the given ID and an
        /// ActionType containing "CONTEST", so "CONTEST_ENTRY" also matches. Returns false when the
        /// response or its Images list is null, or when nothing matches.
        /// </summary>
        private bool GetIsContest(string id)
        {
            var isContest = Task.Run<bool>(() =>
            {
                var resultUserActionMetadata = ImageGalleryServiceControl.GetImagesUserActionMetadata();
                if (resultUserActionMetadata == null || resultUserActionMetadata.Images == null)
                {
                    return false;
                }
                else
                {
                    var contestIcon = resultUserActionMetadata.Images.Where(x => x.ActionType != null && x.ActionType.Contains("CONTEST") && x.ID == id).Distinct().ToList();
                    if (contestIcon.Count <= 0)
                        return false;
                    else
                        return true;
                }
            }).Result;
            return isContest;
        }

        /// <summary>
        /// Reads the feature toggle once per load, so a toggle change is seen only on the next
        /// load.
        /// </summary>
        internal void ShouldEnableGalleryGameName()
        {
            IsGameNameFeatureEnabled = FeatureToggle.Instance.ShouldEnableGalleryGameNamePrediction();
        }

        /// <summary>
        /// Records the guideline-link click in analytics before opening the rules URL.
        /// UseShellExecute lets the operating system open the URL with its default handler instead
        /// of treating it as a program path.
        /// </summary>
        internal virtual void LoadUploadGuidelineTextCommandExecute()
        {
            AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.GalleryUserActions.ToString(), AnalyticsEventActionNames.UploadPopup.ToString(), AnalyticsEventLabelNames.UploadWallpaperGuidelinesLink.ToString(), 0L, false);
            Process.Start(new ProcessStartInfo(ImageGalleryConfig.GetGalleryRulesURL()) { UseShellExecute = true });
        }

        /// <summary>
        /// Opens the same rules URL as the guideline link but records no analytics event.
        /// </summary>
        internal virtual void EntryInfoTextCommandExecute()
        {
            Process.Start(new ProcessStartInfo(ImageGalleryConfig.GetGalleryRulesURL()) { UseShellExecute = true });
        }

        /// <summary>
        /// An unchanged title is flagged because both SubmitCommandExecute and
        /// SubmitCommandCanExecute refuse a title equal to EditObject.Title; any other title clears
        /// the error. While EditObject is null the error is always cleared.
        /// </summary>
        internal void OnWallpaperTitleChanged()
        {
            if (EditObject != null && WallpaperTitle == EditObject.Title)
            {
                ProfanityTextValidation = false;
                ProfanityError = Resources.RecreateWallpaperTitle;
            }
            else
            {
                ProfanityTextValidation = true;
                ProfanityError = string.Empty;
            }
        }

        /// <summary>
        /// Setting WallpaperTitle first runs OnWallpaperTitleChanged while the title still equals
        /// EditObject.Title. The form therefore opens showing RecreateWallpaperTitle, with submit
        /// disabled until the user types a different title. TagButtonCollection receives the same
        /// collection reference that EditObject holds.
        /// </summary>
        internal void SetLocalValues()
        {
            WallpaperTitle = EditObject.Title;
            PreviewKey = EditObject.PreviewKey;
            GameTitle = EditObject.GameName;
            TagButtonCollection = EditObject.UploadWallpaperTags;
            IsContest = GetIsContest(EditObject.ID);
        }
        /// <summary>
        /// Login state, the logout subscription and the feature toggle are set up synchronously;
        /// the account lookup then starts in the background.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            LoadedExecuteExt();
            GetAccountInfo();           
        }
        /// <summary>
        /// Adds the handler that UnloadedExecute removes, so Loaded and Unloaded have to arrive in
        /// pairs to keep exactly one subscription.
        /// </summary>
        internal void LoadedExecuteExt()
        {
            IsUserLoggedIn = ImageGalleryStoreUploads.IsUserLoggedIn();
            _eventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(LogoutUtilEventHandler);
            
            ShouldEnableGalleryGameName();
        }
        internal virtual void UnloadedExecute()
        {
            _eventAggregator.GetEvent<LogoutUtilEvent>().Unsubscribe(LogoutUtilEventHandler);
        }
        /// <summary>
        /// Checks run in order: first a title under three characters, then a title equal to the
        /// original, and only then the request to the service. The request runs synchronously on
        /// the calling thread and reports its HTTP status through the out parameter.
        /// </summary>
        internal virtual void SubmitCommandExecute()
        {
            if (WallpaperTitle.Length < 3)
            {
                ProfanityTextValidation = false;
                ProfanityError = string.Format(Resources.MinLengthMessage, 3);
            }
            else if (EditObject.Title == WallpaperTitle)
            {
                ProfanityTextValidation = false;
                ProfanityError = Resources.RecreateWallpaperTitle;
            }
            else
            {
                // Set before the call so CanExecute turns false and a second submit cannot start;
                // every status branch below sets it back to false.
                IsUploadingInProgress = true;
                var userImageEditMetadata = new UserImageEditMetadataRequest
                {
                    Title = WallpaperTitle,
                    IsContest = IsContest
                };
                UserImageMetadataResponse resultObj;
                HttpStatusCode httpStatusCode;
                resultObj = ImageGalleryService.CreateUserImageEditMetadata(EditObject.ID, userImageEditMetadata, out httpStatusCode);
                if (httpStatusCode == HttpStatusCode.OK)
                {
                    ProfanityTextValidation = true;
                    ProfanityError = string.Empty;
                    IsUploadingInProgress = false;
                    // An OK status with a null body clears the errors but skips both the local
                    // update and the success dialog.
                    if (resultObj != null)
                    {
                        //Update to local DB
                        WallpaperUploadsObj = WallpaperUploadsRepository.GetUserWallpaperByid(resultObj.ImageId);
                        WallpaperUploadsObj.Title = resultObj.Title;
                        WallpaperUploadsRepository.UpdateOrInsert("User_Wallpapers", WallpaperUploadsObj);
                        // sucessful dialog
                        var parameters = new DialogParameters { { "EditImageUploadSuccessful", Resources.EditImageUploadSuccessful } };
                        _dialogService.ShowDialog("UploadNotificationView", parameters, null);
                    }
                }
                else if (httpStatusCode == HttpStatusCode.BadRequest && resultObj != null)
                {
                    // Reached only for a BadRequest that came with a body. Each sub-error on the
                    // "title" field shows the profanity message, while sub-errors on other fields
                    // leave the form's error unchanged.
                    AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.GalleryUserActions.ToString(), AnalyticsEventActionNames.UploadFailedToSave.ToString(), "UserActionOnImage Failed", 0L, false);

                    IsUploadingInProgress = false;
                    foreach (var error in resultObj._subError)
                    {
                        if (error.Field == "title")
                        {
                            ProfanityTextValidation = false;
                            ProfanityError = Resources.ErrorMessage_ProfanityText;
                        }
                    }
                }
                else
                {
                    // Any other status, or a BadRequest without a body, only re-enables submit and
                    // shows no message.
                    IsUploadingInProgress = false;
                }
            }
        }

        /// <summary>
        /// Does not enforce the three-character minimum: "ab" with the certify box ticked enables
        /// the button, and SubmitCommandExecute then shows the minimum-length message. Expects
        /// EditObject to be set, since it reads EditObject.Title.
        /// </summary>
        internal bool SubmitCommandCanExecute()
        {
            return !string.IsNullOrEmpty(WallpaperTitle) && IsCertified && !IsUploadingInProgress && EditObject.Title != WallpaperTitle;
        }

        /// <summary>
        /// Only shows the confirmation dialog; leaving the view is done by GoBackExecute, which
        /// runs on YesDialogEvent.
        /// </summary>
        internal virtual void CancelCommandExecute()
        {
            _dialogService.ShowDialog("CancelDialog", null, null);
        }

        /// <summary>
        /// Unsets the in-progress, certify and contest flags before publishing the navigation
        /// event. The title and EditObject keep their values.
        /// </summary>
        internal virtual void GoBackExecute()
        {
            IsUploadingInProgress = false;
            IsCertified = false;
            IsContest = false;
            _eventAggregator.GetEvent<NavigateFromEditWallpaperEvent>().Publish();
        }

        /// <summary>
        /// Leaves the edit view first, then marks the user as logged out and logs the reason.
        /// </summary>
        internal virtual void LogoutUtilEventHandler()
        {
            GoBackExecute();
            IsUserLoggedIn = false;
            this.LogInfo("User not allowed to upload without sign in", nameof(LogoutUtilEventHandler));
        }
        #endregion Local Methods
    }
}
