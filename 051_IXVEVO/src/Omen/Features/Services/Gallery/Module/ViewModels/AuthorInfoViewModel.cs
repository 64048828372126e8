/*
 * Backs an author page for gallery wallpapers in two modes. The string-based constructor shows a
 * given author from values passed in and wires navigation and sort commands. The bool constructor
 * shows the signed-in user: it subscribes to login, dismiss and logout events, starts two pipe
 * servers, and either loads the user's uploads or raises the login popup. Loaded data lands in
 * WallpapersListTemp, whose setter runs ApplySortAuthorImages to rebuild the bound WallpapersList
 * in the chosen order, and each item reports like changes back into the author total. Pipe
 * messages start a background poll that, once the repository returns artwork, reloads the user's
 * data on the UI thread.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Mediator = IXVEVO.Omen.Core.Common.Events.Mediator;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class AuthorInfoViewModel : BindableBase
    {
		public SearchGroupType GroupType { get; set; }

        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        public bool FromGallerySearch { get; set; }

        public event EventHandler ResetScrollViewToHomeEvent;

        /// <summary>
        /// Starts true for every instance, so the bool constructor starts the pipe servers each
        /// time it runs.
        /// </summary>
        private bool IsFirstLoad { get; set; } = true;

        private IEventAggregator _eventAggregator;

        private MyUploadImageRepository _myUploadImageRepository;
        /// <summary>
        /// Created on first access unless a repository was assigned first through the setter.
        /// </summary>
        public MyUploadImageRepository MyUploadImageRepository
        {
            get
            {
                if (_myUploadImageRepository == null)
                {
                    _myUploadImageRepository = new MyUploadImageRepository(true);
                }

                return _myUploadImageRepository;
            }
            set
            {
                _myUploadImageRepository = value;
            }
        }

        List<WallpaperViewModel> _wallpapersListTemp;
        public List<WallpaperViewModel> WallpapersListTemp
        {
            get { return _wallpapersListTemp; }
            set
            {
                // Reference comparison: only a different list instance triggers a re-sort and
                // notification.
                if (_wallpapersListTemp != value)
                {
                    _wallpapersListTemp = value;
                    AuthorImageSortCommandExecute();
                    RaisePropertyChanged("WallpapersListTemp");
                }
            }
        }

        private string _author = string.Empty;
        public string Author
        {
            get { return _author; }
            set { _author = value; RaisePropertyChanged("Author"); }
        }

        long _likeCount;
        public long LikeCount
        {
            get { return _likeCount; }
            set { _likeCount = value; RaisePropertyChanged("LikeCount"); }
        }

        long _works;
        public long Works
        {
            get { return _works; }
            set { _works = value; RaisePropertyChanged("Works"); }
        }

        public string Section { get; set; } = string.Empty;

        public bool KeepAlive
        {
            get { return false; }
        }

        string _avataUrl;
        public string AvataUrl
        {
            get { return _avataUrl; }
            set { _avataUrl = value; RaisePropertyChanged("AvataUrl"); }
        }

        public long LastCreateAt { get; set; }

        public DelegateCommand BackToGalleryCommand { get; set; }
        public DelegateCommand BackToSpotLightCollectionCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }

        public DelegateCommand SignInCommand { get; set; }

        public DelegateCommand AuthorDetailsCommand { get; set; }

        private DelegateCommand _authorImageSortCommand;
        public DelegateCommand AuthorImageSortCommand
        {
            get
            {
                return _authorImageSortCommand;
            }

            set
            {
                _authorImageSortCommand = value;
                RaisePropertyChanged("AuthorImageSortCommand");
            }
        }

        ObservableCollection<WallpaperViewModel> _wallpapersList;
        public ObservableCollection<WallpaperViewModel> WallpapersList
        {
            get
            {
                return _wallpapersList;
            }

            set
            {
                _wallpapersList = value;
                RaisePropertyChanged(nameof(WallpapersList));
            }
        }
        private string _wallpaperSectionTitle;
        public string WallpaperSectionTitle
        {
            get
            {
                return _wallpaperSectionTitle;
            }

            set
            {
                _wallpaperSectionTitle = value;
                RaisePropertyChanged(nameof(WallpaperSectionTitle));
            }
        }

        int _authorImageSortOrder;
        public virtual int AuthorImageSortOrder
        {
            get
            {
                return _authorImageSortOrder;
            }
            set
            {
                _authorImageSortOrder = value;
                RaisePropertyChanged("AuthorImageSortOrder");
            }
        }

        int _authorImageSortColumn;
        public virtual int AuthorImageSortColumn
        {
            get
            {
                return _authorImageSortColumn;
            }
            // Setting the column re-sorts at once with whatever order is current, so callers set
            // AuthorImageSortOrder first.
            set
            {
                _authorImageSortColumn = value;
                ApplySortAuthorImages(AuthorImageSortColumn, AuthorImageSortOrder);
                RaisePropertyChanged("AuthorImageSortColumn");
            }
        }

        /// <summary>
        /// Runs the repository poll off the UI thread. Its handlers are attached only in the bool
        /// constructor.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();

        private LoginUtil _loginUtil;
        public LoginUtil LoginUtil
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

        private bool _isUserLogin;
        public bool IsUserLogin
        {
            get
            {
                return _isUserLogin;
            }

            set
            {
                _isUserLogin = value;
                RaisePropertyChanged(nameof(IsUserLogin));
            }
        }

        private Visibility _setLoginMessageGridVisibility = Visibility.Collapsed;
        public Visibility SetLoginMessageGridVisibility
        {
            get
            {
                return _setLoginMessageGridVisibility;
            }

            set
            {
                _setLoginMessageGridVisibility = value;
                RaisePropertyChanged(nameof(SetLoginMessageGridVisibility));
            }
        }

        private Visibility _showLoginMask = Visibility.Collapsed;
        public Visibility ShowLoginMask
        {
            get
            {
                return _showLoginMask;
            }

            set
            {
                _showLoginMask = value;
                RaisePropertyChanged(nameof(ShowLoginMask));
            }
        }

        private Visibility _showBreadcrumb;
        public Visibility ShowBreadcrumb
        {
            get
            {
                return _showBreadcrumb;
            }

            set
            {
                _showBreadcrumb = value;
                RaisePropertyChanged(nameof(ShowBreadcrumb));
            }
        }

        /// <summary>
        /// Leaves the aggregator and every command null; only the field and property defaults
        /// apply.
        /// </summary>
        public AuthorInfoViewModel()
        {
        }

        /// <summary>
        /// User profile constructor
        /// </summary>
        /// <param name="isSelf"></param>
        public AuthorInfoViewModel(bool isSelf)
        {
            _eventAggregator = Mediator.EventAggregator;
            // Unsubscribing before each subscribe keeps each handler registered at most once with
            // the shared mediator.
            _eventAggregator.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(this.LoginCompletedExecute);
            _eventAggregator.GetEvent<OCCLoginCompletedEvent>().Subscribe(this.LoginCompletedExecute);
            _eventAggregator.GetEvent<DismissLoginPopUp>().Unsubscribe(this.DismissLoginPopUpExecute);
            _eventAggregator.GetEvent<DismissLoginPopUp>().Subscribe(this.DismissLoginPopUpExecute);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Unsubscribe(this.LogoutUtilEventHandler);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(this.LogoutUtilEventHandler);

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            SignInCommand = new DelegateCommand(SignInCommandExecute);
            ShowBreadcrumb = Visibility.Collapsed;

            SetLoginMessageGridVisibility = Visibility.Collapsed;
            // Login state is read once here; later changes arrive through the subscribed events.
            IsUserLogin = LoginUtil.ImageGalleryStore.IsUserLoggedIn();
            // The same remove-then-add pattern keeps a single DoWork handler and a single
            // completion handler.
            _backgroundWorker.DoWork -= this.BackgroundWorker_DoWork;
            _backgroundWorker.DoWork += this.BackgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted -= this.BackgroundWorker_RunWorkerCompleted;
            _backgroundWorker.RunWorkerCompleted += this.BackgroundWorker_RunWorkerCompleted;
            if (IsFirstLoad)
            {
                //Initial Pipe server
                InitializeGalleryPipeServer();

                IsFirstLoad = false;
            }

            if (IsUserLogin)
            {
                ShowLoginMask = Visibility.Collapsed;
                // The load runs through OnUIThreadSync so its property updates start on the
                // dispatcher thread.
                OnUIThreadSync(() =>
                {
                    LoadAuthInfoByCurrentUser();
                });
            }
            else
            {
                // When signed out, no data loads until LoginCompletedExecute reports success.
                ShowLoginPopUp();
            }
        }

        /// <summary>
        /// Values come from the caller rather than the repository. No login handling, pipe servers
        /// or event subscriptions are set up in this mode.
        /// </summary>
        public AuthorInfoViewModel(string author, long likeCount, long works, string avatarName, long lastCreateAt, string section = "", Tuple<int, int> sortInfo = null)
        {
            _eventAggregator = Mediator.EventAggregator;
            Author = author;
            LikeCount = likeCount;
            Works = works;
            LastCreateAt = lastCreateAt;
            Section = section;
            // Null or empty avatar names fall back to the default image name.
            if (!string.IsNullOrEmpty(avatarName))
            {
                AvataUrl = avatarName;
            }
            else
            {
                AvataUrl = "default_avatar.png";
            }
            if (sortInfo != null)
            {
                // Order is set before column because the column setter sorts with the current
                // order. WallpapersListTemp is still null here, so that sort returns early.
                AuthorImageSortOrder = sortInfo.Item1;
                AuthorImageSortColumn = sortInfo.Item2;
            }

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            BackToGalleryCommand = new DelegateCommand(BackToGalleryCommandExecute);
            BackToSpotLightCollectionCommand = new DelegateCommand(BackToSpotLightCollectionCommandExecute);
            AuthorImageSortCommand = new DelegateCommand(AuthorImageSortCommandExecute);
        }

        internal virtual void LoadedExecute()
        {
            // The ?. skips tracking when no tracker is available. The returned task is not
            // awaited.
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(
                AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryMyPageView).ConfigureAwait(false);
        }

        internal virtual void UnloadedExecute()
        {
        }

        private void InitializeGalleryPipeServer()
        {
            // Both servers route to the same handler, so a message on either pipe triggers the
            // same reload.
            PipeServer updateWallpaperSectionPipeServer =
                new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateArtworkWallpaperSection",
                    ReceiveMsgToUpdateArtworkWallpaperSection, false, 3);
            updateWallpaperSectionPipeServer.StartServer();

            PipeServer updateImageLikeCountPipeServer =
                new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateImageLikeCount", ReceiveMsgToUpdateArtworkWallpaperSection, false, 3);
            updateImageLikeCountPipeServer.StartServer();
        }

        public virtual void BackToGalleryCommandExecute()
        {
            // Resets the scroll view before leaving search.
            ResetScrollViewToHomeEvent.Invoke(this, null);
            _eventAggregator.GetEvent<GalleryQuitSearchEvent>().Publish();
        }

        public void BackToSpotLightCollectionCommandExecute()
        {
            // Returns to the search results when the page was opened from gallery search;
            // otherwise returns to the wallpaper section named in Section.
            if (FromGallerySearch == true)
            {
                _eventAggregator.GetEvent<GalleryBackToSearchResultEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<BackToWallpaperSectionEvent>().Publish(Section);
            }
        }

        private void ApplySortAuthorImages(int sortColumn, int sortOrder)
        {
            // Nothing to sort before data arrives, so the bound list is left as it is.
            if (WallpapersListTemp == null)
            {
                return;
            }

            // A new collection replaces the bound one before filling, so the view sees an empty
            // list and then the added items.
            WallpapersList = new ObservableCollection<WallpaperViewModel>();

            // Adds items on the UI thread and hooks each item's like callback, so the author total
            // follows per-item changes.
            Action<List<WallpaperViewModel>> loadOnScroll = delegate (List<WallpaperViewModel> x)
            {
                OnUIThreadSync(() =>
                {
                    foreach (WallpaperViewModel item in x)
                    {
                        item.LikeCountChanged = LikeCountChanged;
                        WallpapersList.Add(item);
                    }
                });
            };

            // Each order and column pair builds a new ordered copy. HottestArtwork breaks
            // like-count ties by newest CreatedAt. Section and Subtitle are handed to
            // ImageGalleryUtility.Regroup with the same column and order. Any other value leaves
            // WallpapersList empty.
            switch (sortOrder)
            {
                case (int)SortOrder.Desc:
                    switch (sortColumn)
                    {
                        case (int)SortColumn.CreatedTime:
                            loadOnScroll(WallpapersListTemp.OrderBy(o => o.CreatedAt).ToList());
                            break;
                        case (int)SortColumn.HottestArtwork:
                            loadOnScroll(WallpapersListTemp.OrderBy(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                            break;
                        case (int)SortColumn.Section:
                            loadOnScroll(ImageGalleryUtility.Regroup(WallpapersListTemp, sortColumn, sortOrder));
                            break;
                        case (int)SortColumn.Subtitle:
                            loadOnScroll(ImageGalleryUtility.Regroup(WallpapersListTemp, sortColumn, sortOrder));
                            break;
                        default:
                            break;
                    }
                    break;
                case (int)SortOrder.Asc:
                    switch (sortColumn)
                    {
                        case (int)SortColumn.CreatedTime:
                            loadOnScroll(WallpapersListTemp.OrderByDescending(o => o.CreatedAt).ToList());
                            break;
                        case (int)SortColumn.HottestArtwork:
                            loadOnScroll(WallpapersListTemp.OrderByDescending(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                            break;
                        case (int)SortColumn.Section:
                            loadOnScroll(ImageGalleryUtility.Regroup(WallpapersListTemp, sortColumn, sortOrder));
                            break;
                        case (int)SortColumn.Subtitle:
                            loadOnScroll(ImageGalleryUtility.Regroup(WallpapersListTemp, sortColumn, sortOrder));
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        public void AuthorImageSortCommandExecute()
        {
            ApplySortAuthorImages(AuthorImageSortColumn, AuthorImageSortOrder);
        }
        /// <summary>
        /// Swaps the item's old count for the new one in the total. For example, a total of 10 with
        /// an item going from 3 to 4 gives 10 - 3 + 4 = 11.
        /// </summary>
        private void LikeCountChanged(long oldValue, long newValue)
        {
            LikeCount -= oldValue;
            LikeCount += newValue;
        }

        private void SignInCommandExecute()
        {
            // Rechecks login state; when already signed in, nothing else happens.
            IsUserLogin = LoginUtil.ImageGalleryStore.IsUserLoggedIn();

            if (!IsUserLogin)
            {
                SetLoginMessageGridVisibility = Visibility.Collapsed;
                ShowLoginPopUp();
            }
        }
        internal virtual void ShowLoginPopUp()
        {
            this.LogInfo($"AuthorInfoViewModel ShowLoginPopUp {ShowLoginMask}.");
            // The mask keeps this view from reopening its own popup. The shared
            // Constants.LoginViewIsShown flag keeps a second login view from being requested while
            // one is open.
            if (ShowLoginMask == Visibility.Collapsed)
            {
                ShowLoginMask = Visibility.Visible;
                if (Constants.LoginViewIsShown == false)
                {
                    Constants.LoginViewIsShown = true;
                    OCCLoginSelectedEvent.Instance.Publish("NA");
                }
            }
        }

        internal void DismissLoginPopUpExecute()
        {
            // Clearing the shared flag lets the next ShowLoginPopUp request a login view again.
            Constants.LoginViewIsShown = false;
            ShowLoginMask = Visibility.Collapsed;

            IsUserLogin = LoginUtil.ImageGalleryStore.IsUserLoggedIn();
            // If the user is still signed out after dismissal, the sign-in message is shown.
            if (!IsUserLogin)
            {
                SetLoginMessageGridVisibility = Visibility.Visible;
            }
        }

        internal virtual void LogoutUtilEventHandler()
        {
            // Logout drops the user's wallpapers and shows the sign-in message rather than the
            // popup.
            WallpapersList = new ObservableCollection<WallpaperViewModel>();
            Constants.LoginViewIsShown = false;
            ShowLoginMask = Visibility.Collapsed;
            SetLoginMessageGridVisibility = Visibility.Visible;
        }

        internal virtual void LoginCompletedExecute(OccLoginCompletedEventyPayload obj)
        {
            Constants.LoginViewIsShown = false;
            IsUserLogin = LoginUtil.ImageGalleryStore.IsUserLoggedIn();
            // A failed login only refreshes IsUserLogin and the shared flag; the mask and message
            // grid keep their state.
            if (obj.Success)
            {
                SetLoginMessageGridVisibility = Visibility.Collapsed;
                ShowLoginMask = Visibility.Collapsed;
                OnUIThreadSync(() =>
                {
                    LoadAuthInfoByCurrentUser();
                });
            }
            this.LogInfo($"AuthorInfoViewModel - User is logged-in = {obj.Success} from {obj.InitiatingControl}");
        }

        //Receive the pipeline information
        private void ReceiveMsgToUpdateArtworkWallpaperSection(object msg)
        {
            // Messages that arrive while a poll is running are dropped, so a burst of messages
            // yields a single reload.
            if (!_backgroundWorker.IsBusy)
            {
                _backgroundWorker.RunWorkerAsync();
            }
        }
        List<Wallpaper> WallpaperMetadata { get; set; }
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Polls once per second until the repository returns at least one of the five newest
            // community artwork wallpapers. It keeps looping for as long as the result stays null
            // or empty.
            WallpaperMetadata = new List<Wallpaper>();
            WallpaperMetadata.Clear();
            while (WallpaperMetadata == null || WallpaperMetadata.Count == 0)
            {
                WallpaperMetadata = LoginUtil.WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, 5, "COMMUNITY_ARTWORK");
                Thread.Sleep(1000);
            }
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork finishes and is marshalled to the UI thread to refresh the user's
            // data.
            OnUIThreadSync(() =>
            {
                LoadAuthInfoByCurrentUser();
            });
        }

        private async void LoadAuthInfoByCurrentUser()
        {
            // Callers continue at this first await; the rest of the method finishes later.
            AccountInfo accountInfo = await LoginUtil.GetAccountInfo();

            if (accountInfo == null)
            {
                this.LogInfo("accountInfo is null");
                return;
            }

            var list = new List<WallpaperViewModel>();
            // The IDs of the user's uploads select the wallpapers. Each one is converted with the
            // current login state and its own section.
            List<string> idList = MyUploadImageRepository.GetImagesByUserId(accountInfo.UserId).Select(a => a.ID).ToList();
            IEnumerable<WallpaperViewModel> result = LoginUtil.WallpapersRepository.GetWallpaperByIDList(idList)
                .Select(a => ImageGalleryUtility.ConvertToWallpaperViewModel(a, LoginUtil.ImageGalleryStore.IsUserLoggedIn(), a.Section, RelatedkeywordType.None, string.Empty, true));

            if (result != null)
            {
                list = result.ToList();
            }

            // LastCreateAt becomes the newest CreatedAt, or 0 when the user has no uploads.
            long updatedAt = 0;
            if (list.Count > 0)
            {
                updatedAt = list.Max<WallpaperViewModel>(a => a.CreatedAt);
            }

            // Reassigning the current order and column re-raises their notifications. Setting the
            // column also re-sorts the previous list before the new one is assigned below.
            Tuple<int, int> sortInfo = new Tuple<int, int>(AuthorImageSortOrder, AuthorImageSortColumn);
            if (sortInfo != null)
            {
                AuthorImageSortOrder = sortInfo.Item1;
                AuthorImageSortColumn = sortInfo.Item2;
            }

            // Section is set to a fixed search-results label for the user's own page.
            Author = accountInfo.GamerHandle;
            // Totals come from the list. For example, three items with 2, 5 and 0 likes give
            // LikeCount 7 and Works 3.
            LikeCount = list.Sum(a => (long?)a.LikeCount) ?? 0;
            Works = list.Count;
            LastCreateAt = updatedAt;
            Section = "Search Result(s)";
            // ToList makes a new instance, so the setter sees a change and sorts the list into
            // WallpapersList.
            WallpapersListTemp = list.ToList();
            FromGallerySearch = false;
            WallpaperSectionTitle = Properties.Resources.SearchResults;

            if (!string.IsNullOrEmpty(accountInfo.AvatarName))
            {
                AvataUrl = accountInfo.AvatarName;
            }
            else
            {
                AvataUrl = "default_avatar.png";
            }

            // Replacing the command raises its change notification for the view.
            AuthorImageSortCommand = new DelegateCommand(AuthorImageSortCommandExecute);
        }

        private void OnUIThreadSync(Action action)
        {
            // Runs inline on the dispatcher thread; otherwise Invoke blocks the caller until the
            // action completes there.
            if (Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                action();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(action);
            }
        }
    }
}
