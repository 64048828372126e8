/*
 * Runs the panel for uploading several wallpapers at once. Chosen files are checked, added
 * newest-first up to a cap of 20, and tracked in both a bound list and a path-keyed dictionary
 * that must stay in step. One item is selected at a time; its game and tags are mirrored into
 * SelectedGame and SelectedTags, and edits flow back into that item. The apply-all commands store
 * a game or tag set that is pushed to every current item and to items added later. Submit sends
 * one metadata request for the batch, then uploads each file in turn, resubmitting items the
 * server did not reject. Hiding the panel resets all of this state.
 */
using ImageGalleryCommonLib.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using TagButton = IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload.TagButton;

// ReSharper disable once CheckNamespace
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class MultipleUploadViewModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Upload cap. AddNewImages stops adding at this count, BrowseCommand is disabled once it
        /// is reached, and UpdateUploadStatus shows what remains: with 7 items the text gets 7, 20
        /// and 13.
        /// </summary>
        private const int MAX_UPLOAD_COUNT = 20;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// A single instance that UpdateViewInfo keeps as the last entry of SelectedTags. Because
        /// it is counted in SelectedTags.Count, a count of 1 means no real tags. Code that needs
        /// only real tags filters it out with "is not ExpandTagsButtonViewModel".
        /// </summary>
        private readonly ExpandTagsButtonViewModel _expandTagsButtonViewModel = new ExpandTagsButtonViewModel();
        private readonly IAnalyticsService _analyticsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly WallpaperUploadsLiteRepository _wallpaperUploadsRepository = new WallpaperUploadsLiteRepository();
        private IXVEVO.Omen.Features.Services.Gallery.Common.Utils.LoginUtil LoginUtility { get; } = new LoginUtil();
        private readonly ImageGalleryStore _imageGalleryStoreUploads = new ImageGalleryStore();
        /// <summary>
        /// Set once any upload or retry succeeds and cleared by ShowMultipleUploadView.
        /// CancelCommand uses it to choose which events to publish, and CheckIsFinishedUploading
        /// uses it to choose between the completion dialog and a silent close.
        /// </summary>
        private bool _isUploadAnyImage;
        /// <summary>
        /// Keyed by file path. Browse and AddNewImages use it to skip paths already in the list.
        /// Entries are added and removed together with UploadImageItems, and are re-keyed when an
        /// item reports a new FilePath.
        /// </summary>
        private readonly Dictionary<string, UploadImageItemViewModel> _dicUploadImageItems = new Dictionary<string, UploadImageItemViewModel>();
        /// <summary>
        /// Null means apply-all for games is not in effect. When set, AddNewImage gives this game
        /// to new items as well. HideMultipleUploadViewCore clears it.
        /// </summary>
        private Game _applyAllGame;
        /// <summary>
        /// Snapshot of the tag set chosen with ApplyAllTagsCommand, or null when none has been
        /// chosen. New items receive it in AddNewImage, and ValidateTagsApplyAllEnabled compares
        /// against it.
        /// </summary>
        private TagButton[] _applyAllTagButtons;
        /// <summary>
        /// Counts resubmissions within one submit. SubmitCommand resets it to 0 before the first
        /// SubmitImagesCore call.
        /// </summary>
        private int _submitCount;

        #endregion

        #region Properties

        public ObservableCollection<TagButton> Tags { get; private set; }
        /// <summary>
        /// Newest first, because AddNewImage inserts at index 0.
        /// </summary>
        public ObservableCollection<UploadImageItemViewModel> UploadImageItems { get; private set; } = new ObservableCollection<UploadImageItemViewModel>();
        public ObservableCollection<TagButton> SelectedTags { get; private set; } = new ObservableCollection<TagButton>();

        /// <summary>
        /// Its source is the repository's game list plus an extra "Others" entry added in the
        /// constructor. SelectedGameTitle replaces the Filter on its view as the user types.
        /// </summary>
        private readonly CollectionViewSource _gameNameSource = new CollectionViewSource();


        public ICollectionView GameNamesView => _gameNameSource.View;
        private GameNameRepository GameNameRepo { get; } = new GameNameRepository();
        /// <summary>
        /// Turned on at the start of a submit. Once on, it disables SubmitCommand and BrowseCommand
        /// until HideMultipleUploadViewCore turns it off.
        /// </summary>
        public bool IsClickedSubmit { get => _isClickedSubmit; set => SetProperty(ref _isClickedSubmit, value); }
        public bool BrowseLoaderVisible { get => _browseLoaderVisible; set => SetProperty(ref _browseLoaderVisible, value); }
        /// <summary>
        /// Hooks for the host view, called at the end of HideMultipleUploadViewCore and
        /// ShowMultipleUploadView respectively.
        /// </summary>
        public Action OnHidden { get; set; }
        public Action OnShown { get; set; }
        private bool _isClickedSubmit;
        private bool _browseLoaderVisible;

        private UploadImageItemViewModel _selectedUploadImageItem;

        /// <summary>
        /// Gets or sets the selected upload image item.
        /// </summary>
        public UploadImageItemViewModel SelectedUploadImageItem
        {
            get => _selectedUploadImageItem;
            set
            {
                // Clearing SelectedTags and SelectedGame first means the new item's values are
                // loaded from scratch. Because SelectedGame is null at this point,
                // UpdateSelectedGame returns true in both of its paths, so the item's tags are
                // always copied below.
                SetProperty(ref _selectedUploadImageItem, value);

                SelectedTags.Clear();
                SelectedGame = null;
                if (value != null)
                {
                    if (UpdateSelectedGame())
                    {
                        // When SelectedGame was just set and the item had no tags, the
                        // SelectedGame setter has already filled SelectedTags with genre defaults.
                        // The Contains check keeps those tags from being added twice.
                        foreach (var tagButton in SelectedUploadImageItem.TagButtons)
                        {
                            if (!SelectedTags.Contains(tagButton))
                            {
                                SelectedTags.Add(tagButton);
                            }
                        }
                    }

                    // Brings the IsSelected flags of the whole tag grid in line with the new
                    // item's tags.
                    UpdateSelectedTags();
                    ValidateGameNameApplyAllEnabled();
                    ValidateTagsApplyAllEnabled();
                }
                // IsCurrentItemUploading depends on the selection, so it is raised by hand here,
                // including when the selection becomes null.
                RaisePropertyChanged(nameof(IsCurrentItemUploading));
                UpdateViewInfo();
            }
        }

        public DelegateCommand ApplyAllTagsCommand
        {
            get
            {
                // A new command is built on every read. It takes the selected item's tags as the
                // apply-all set and writes them to every item, the selected one included.
                return new DelegateCommand(() =>
                {
                    if (SelectedUploadImageItem != null && HasTags)
                    {
                        // ToArray copies the tags, so later toggling on the selected item does not
                        // change the stored apply-all set.
                        _applyAllTagButtons = SelectedUploadImageItem.TagButtons.ToArray();

                        SyncCurrentImageTags(UploadImageItems);

                        // Turning the button off makes ApplyAllTagsChecked true until the
                        // selection's tags differ from the stored set again.
                        ApplyAllTagsEnabled = false;
                    }
                });
            }
        }

        public DelegateCommand ApplyAllGameNameCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Runs only when an item is selected and that item already has a CurrentGame.
                    if (SelectedUploadImageItem is { CurrentGame: { } })
                    {
                        _applyAllGame = SelectedUploadImageItem.CurrentGame;

                        SyncCurrentImageGame(UploadImageItems);

                        ApplyAllGameNamesEnabled = false;
                    }
                });
            }
        }

        public DelegateCommand CropCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Uses the same path as an item's own OnResizeClicked callback, applied here
                    // to the selected item.
                    ShowResizeDialog(SelectedUploadImageItem);
                });
            }
        }

        /// <summary>
        /// Read afresh on every access. The quota check and UpdateUploadStatus both go through it.
        /// </summary>
        internal virtual OmenUserUploadInfo UserUploadInfo => LoginUtility.GetUserConsumedQuotaDetails();
        public string Creator { get => _creator; set => SetProperty(ref _creator, value); }
        public long MaxGalleryUploadLimit { get; set; }

        /// <summary>
        /// If UserUploadInfo is null, the lifted comparison of null with a number is false, so the
        /// quota counts as not exhausted and browsing stays enabled.
        /// </summary>
        public virtual bool IsMaxUploadQuotaExausted => UserUploadInfo?.uploadConsumedQuota >= MaxGalleryUploadLimit;

        public bool IsCurrentItemUploading => SelectedUploadImageItem is { IsUploading: true };

        public int WallpaperTitleMaxLength => ImageGalleryConfig.GetWallpaperTitleMaxLength();

        private string _wallpaperTitle;

        /// <summary>
        /// The setter writes the title through to the selected item. Changing the selection does
        /// not reload this value from the new item.
        /// </summary>
        public string WallpaperTitle
        {
            get => _wallpaperTitle;
            set
            {
                SetProperty(ref _wallpaperTitle, value);

                if (SelectedUploadImageItem != null)
                {
                    SelectedUploadImageItem.ImageTitle = value;
                }
            }
        }

        /// <summary>
        /// Includes the expand button, so it is one higher than the number of real tags.
        /// </summary>
        public int SelectedTagsCount => SelectedTags.Count;

        private Game _selectedGame;
        public Game SelectedGame
        {
            get => _selectedGame;
            set
            {
                // When there is no game or no selected item, the value is only stored. This is how
                // the SelectedUploadImageItem setter clears the game without touching any item.
                SetProperty(ref _selectedGame, value);
                if (SelectedGame != null && SelectedUploadImageItem != null)
                {
                    SelectedUploadImageItem.CurrentGame = SelectedGame;
                    SelectedGameTitle = SelectedGame.Title;

                    // Set default tags when selecting game
                    if (SelectedUploadImageItem.TagButtons.Count == 0)
                    {
                        // Default tags come from the game's comma-separated Genre. For example,
                        // "Action,RPG" selects the tags whose TagName is exactly "Action" or
                        // "RPG". Matching is ordinal, and the parts are not trimmed.
                        var selectedTagsNames = value.Genre.Split(',').ToList();
                        var selectedTags = Tags.SelectMany(tag => selectedTagsNames,
                                                   (tag, tagName) => new { tag, tagName })
                                              .Where(@t => @t.tag.TagName == @t.tagName)
                                              .Select(@t => @t.tag).ToArray();
                        SelectedUploadImageItem.SetTags(selectedTags);
                        // This also removes the expand button; UpdateViewInfo at the end of the
                        // setter puts it back.
                        SelectedTags.Clear();
                        foreach (var tag in selectedTags)
                        {
                            tag.IsSelected = true;
                        }

                        SelectedTags.AddRange(selectedTags);

                        ValidateTagsApplyAllEnabled();
                    }

                    ValidateGameNameApplyAllEnabled();

                    UpdateViewInfo();
                }
            }
        }

        private string _selectedGameTitle;

        public string SelectedGameTitle
        {
            get => _selectedGameTitle;

            set
            {
                // SetProperty returns false when the text is unchanged, so setting the same text
                // again leaves the current filter in place.
                if (SetProperty(ref _selectedGameTitle, value))
                {
                    // Filtering starts at two characters. Shorter or null text removes the filter
                    // and shows every game.
                    if (SelectedGameTitle != null && SelectedGameTitle.Length > 1)
                    {
                        // The lambda reads SelectedGameTitle each time it runs, not a captured
                        // copy. For "ha" it keeps games whose Title or AlternativeTitles contain
                        // "ha" in any case, plus the "Others" entry.
                        _gameNameSource.View.Filter = x =>
                        {
                            if (string.IsNullOrEmpty(SelectedGameTitle))
                            {
                                return true;
                            }

                            Game item = x as Game;

                            // Matches the ID the constructor gives the extra "Others" game, so
                            // that entry passes every search.
                            if (item.ID == Properties.Resources.SearchTitleOthers.ToLower())
                                return true;

                            var searchString = SelectedGameTitle.ToLower();

                            return item.Title.ToLower().Contains(searchString)
                                || item.AlternativeTitles.ToLower().Contains(searchString);
                        };
                    }
                    else
                    {
                        _gameNameSource.View.Filter = null;
                    }
                }
            }
        }

        private bool _isRequireMoreTag;

        /// <summary>
        /// True when SelectedTags holds exactly one real tag plus the expand button.
        /// </summary>
        public bool IsRequireMoreTag { get => _isRequireMoreTag; set => SetProperty(ref _isRequireMoreTag, value); }

        private bool _hasTags;

        /// <summary>
        /// True when at least one real tag is selected, since the expand button alone gives a count
        /// of 1.
        /// </summary>
        public bool HasTags { get => _hasTags; set => SetProperty(ref _hasTags, value); }

        public string EntryInfoText => Properties.Resources.EntryInformation;

        /// <summary>
        /// Text before the "{0}" placeholder in the resource. If the resource has no placeholder,
        /// this is the whole string.
        /// </summary>
        public string CertifyTextLHS => Properties.Resources.CertifyText.Split(new[] { "{0}" }, StringSplitOptions.None)
                                                                        .GetValue(0).ToString();
        public string UploadGuideLineLink => Properties.Resources.GalleryGuidelineConductRule;

        public string ConsentRulesText => Properties.Resources.ContestRules;

        private bool _isCheckedContest;

        public bool IsCheckedContest
        {
            get => _isCheckedContest;
            set
            {
                if (SetProperty(ref _isCheckedContest, value))
                {
                    // Pushes the choice to every current item. Items added later copy it in
                    // AddNewImage.
                    UploadImageItems.ToList().ForEach(x => x.IsContest = value);
                }
            }
        }

        private string _creator;

        private string _currentUploadStatus;

        public string CurrentUploadStatus { get => _currentUploadStatus; set => SetProperty(ref _currentUploadStatus, value); }

        private bool _isCheckedCertified;

        public bool IsCheckedCertified
        {
            get => _isCheckedCertified;
            set
            {
                if (SetProperty(ref _isCheckedCertified, value))
                {
                    // Forces WPF to re-ask CanExecute, so SubmitCommand, which listens to
                    // RequerySuggested, re-checks the certification box.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Set by UpdateUploadStatus. CloseBannerCommand hides it until the next status update
        /// recomputes it.
        /// </summary>
        private Visibility _consumeQuotaWarningVisibility;
        public Visibility ConsumeQuotaWarningVisibility
        {
            get => _consumeQuotaWarningVisibility;
            set => SetProperty(ref _consumeQuotaWarningVisibility, value);
        }

        /// <summary>
        /// Fills the warning resource with the upload limit in GB from ImageGalleryUploadUtil.
        /// </summary>
        public string YouReachedUploadMaximumText => string.Format(Properties.Resources.UploadSpaceAvailableWarningText, ImageGalleryUploadUtil.GetGalleryUploadLimitInGB());



        /// <summary>
        /// Shown behind modal dialogs by ShowDialog and ShowResizeDialog.
        /// </summary>
        public Visibility OverlayVisibility
        {
            get => _overlayVisibility;
            set => SetProperty(ref _overlayVisibility, value);
        }

        private Visibility _overlayVisibility = Visibility.Collapsed;

        public DelegateCommand CloseBannerCommand => new DelegateCommand(() =>
        {
            ConsumeQuotaWarningVisibility = Visibility.Collapsed;
        });

        private DelegateCommand<TagButton> _tagSelectionCommand;
        /// <summary>
        /// Handles tag button toggling.
        /// </summary>
        public DelegateCommand<TagButton> TagSelectionCommand
        {
            get
            {
                if (_tagSelectionCommand is null)
                {
                    // Built once and cached, unlike the other commands, which are rebuilt on every
                    // read.
                    _tagSelectionCommand = new DelegateCommand<TagButton>(x =>
                    {
                        if (SelectedUploadImageItem == null)
                            return;

                        var tags = SelectedUploadImageItem.TagButtons;
                        // Deselecting is always allowed; selecting is allowed only while the item
                        // has fewer than 10 tags. Clicking an 11th tag leaves it unselected, so
                        // the Remove branch runs and changes nothing.
                        if (x.IsSelected)
                        {
                            x.IsSelected = false;
                        }
                        else if (tags.Count < 10)
                        {
                            x.IsSelected = true;
                        }

                        // Update backend selected tag and UI selected tags
                        if (x.IsSelected)
                        {
                            tags.Add(x);
                            SelectedTags.Add(x);
                        }
                        else
                        {
                            tags.Remove(x);
                            SelectedTags.Remove(x);
                        }

                        // The item's tags are rebuilt from SelectedTags without the expand button,
                        // which keeps the item and the UI list identical.
                        SelectedUploadImageItem.SetTags(SelectedTags.Where(c => c is not ExpandTagsButtonViewModel));

                        ValidateTagsApplyAllEnabled();

                        UpdateViewInfo();
                    });
                }

                return _tagSelectionCommand;
            }
        }

        public DelegateCommand SubmitCommand
        {
            get
            {
                // A new command is built on every read. It blocks further clicks, refreshes
                // Creator from the account, and submits every item. Exceptions are logged, then
                // completion is checked and one failure event is sent per failed item.
                DelegateCommand cmd = new DelegateCommand(async () =>
                {
                    IsClickedSubmit = true;
                    _submitCount = 0;
                    try
                    {
                        var accountInfo = await LoginUtility.GetAccountInfo();
                        if (accountInfo != null && !string.IsNullOrEmpty(accountInfo.GamerHandle))
                        {
                            Creator = accountInfo.GamerHandle;
                        }

                        await SubmitImagesCore(UploadImageItems.ToArray());
                    }
                    catch (Exception e)
                    {
                        this.LogException(e);
                    }

                    CheckIsFinishedUploading();

                    SendUploadFailedGA(UploadImageItems.Where(x => x.CurrentStatus == ImageUploadStatus.UploadFailed));
                }, () =>
                {
                    // Executable only with at least one item, before a submit has started, with
                    // every item IsReady, and with the certification box checked.
                    if (UploadImageItems.Count > 0 && !IsClickedSubmit)
                    {
                        return UploadImageItems.All(x => x.IsReady) && IsCheckedCertified;
                    }
                    return false;
                });
                // RequerySuggested is what re-evaluates the CanExecute above when readiness or the
                // checkbox changes.
                CommandManager.RequerySuggested += (s, e) => cmd.RaiseCanExecuteChanged();
                return cmd;
            }
        }


        public DelegateCommand CancelCommand
        {
            get
            {
                // With items present, the user must confirm through "CancelDialog". With none, the
                // panel closes at once.
                return new DelegateCommand(() =>
                {
                    if (UploadImageItems.Count > 0)
                    {
                        _dialogService.ShowDialog("CancelDialog", null, result =>
                        {
                            if (result.Result == ButtonResult.Yes)
                            {
                                // After at least one successful upload, cancelling navigates to
                                // the user's uploads instead of sending the plain dialog-yes
                                // event.
                                if (_isUploadAnyImage)
                                {
                                    _eventAggregator.Publish<GotoMyUploadPageEvent>();
                                    _eventAggregator.Publish<NavigateFromMultipleUploadNewWallpaperEvent>();
                                }
                                else
                                {
                                    _eventAggregator.Publish<YesDialogEvent>();
                                }

                                HideMultipleUploadView();
                            }
                        });
                    }
                    else
                    {
                        _eventAggregator.Publish<YesDialogEvent>();
                        HideMultipleUploadView();
                    }
                }, () =>
                {
                    // Disabled while any item is uploading.
                    return !UploadImageItems.Any(x => x.IsUploading);
                });
            }
        }

        public DelegateCommand EntryInfoTextCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Opens the rules URL through the shell, so the system's default handler opens
                    // it.
                    Process.Start(new ProcessStartInfo(ImageGalleryConfig.GetGalleryRulesURL()) { UseShellExecute = true });
                });
            }
        }

        public DelegateCommand LoadUploadGuidelineTextCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Same action as EntryInfoTextCommand, but first records an analytics event.
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.LearnMoreAboutGalleryAndNotAWinnerMessageClicked.ToString(), AnalyticsEventLabelNames.Multiple.ToString());
                    Process.Start(new ProcessStartInfo(ImageGalleryConfig.GetGalleryRulesURL()) { UseShellExecute = true });
                });
            }
        }

        public DelegateCommand BrowseCommand
        {
            get
            {
                // Can execute only when the quota is not exhausted, fewer than 20 items are
                // listed, and no submit has started.
                var cmd = new DelegateCommand(async () =>
                {
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.BrowseMultipleImagesClicked.ToString(), AnalyticsEventLabelNames.Multiple.ToString());
                    var openFileDialog = new OpenFileDialog
                    {
                        Multiselect = true,
                        Filter = ImageGalleryConfig.GetImageFilterString(),
                        InitialDirectory = _imageGalleryStoreUploads.GalleryBrowseDefaultPath
                    };

                    if (openFileDialog.ShowDialog() == true)
                    {
                        // Stores the folder of the first chosen file for the next dialog. For
                        // "D:\Shots\a.png" with SafeFileName "a.png", this stores "D:\Shots\".
                        _imageGalleryStoreUploads.GalleryBrowseDefaultPath = openFileDialog.FileName.Substring(0,
                            openFileDialog.FileName.LastIndexOf(openFileDialog.SafeFileName));

                        if (openFileDialog.FileNames.Length > 0)
                        {
                            // Paths already in the list are dropped before validation.
                            var fileNames = openFileDialog.FileNames.Where(x => !_dicUploadImageItems.ContainsKey(x)).ToArray();
                            await HandleMultipleImages(fileNames);
                        }
                    }

                }, () => !IsMaxUploadQuotaExausted
                    && UploadImageItems.Count < MAX_UPLOAD_COUNT && !IsClickedSubmit);

                CommandManager.RequerySuggested += (s, e) => cmd.RaiseCanExecuteChanged();
                return cmd;
            }



        }

        internal void ClearAllImages()
        {
            // Clears both collections together so the dictionary stays in step with the list. The
            // selection is left as is.
            UploadImageItems.Clear();
            _dicUploadImageItems.Clear();
        }

        internal void AddNewImages(IEnumerable<string> filesPath)
        {
            foreach (var file in filesPath)
            {
                // Adding stops once 20 items exist; the remaining paths are ignored.
                if (UploadImageItems.Count >= MAX_UPLOAD_COUNT)
                {
                    break;
                }

                if (!_dicUploadImageItems.ContainsKey(file))
                {
                    AddNewImage(file);
                }
            }

            // AddNewImage inserts at index 0, so this selects the newest added image.
            // UploadImageItems must hold at least one item by this point.
            SelectedUploadImageItem = UploadImageItems[0];

            UpdateUploadStatus();

            // Re-evaluates SubmitCommand and BrowseCommand, whose state depends on the item count.
            CommandManager.InvalidateRequerySuggested();
        }

        public bool ApplyAllTagsEnabled
        {
            get => _applyAllTagsEnabled;
            set
            {
                SetProperty(ref _applyAllTagsEnabled, value);
                RaisePropertyChanged(nameof(ApplyAllTagsChecked));
            }
        }

        /// <summary>
        /// Shown as checked when the button is off and an apply-all tag set exists, meaning the
        /// selection already matches it.
        /// </summary>
        public bool ApplyAllTagsChecked => !ApplyAllTagsEnabled && _applyAllTagButtons != null;

        public bool ApplyAllGameNamesEnabled
        {
            get => _applyAllGameNamesEnabled;
            set
            {
                SetProperty(ref _applyAllGameNamesEnabled, value);
                RaisePropertyChanged(nameof(ApplyAllGameNameChecked));
            }
        }

        /// <summary>
        /// Same rule as ApplyAllTagsChecked, applied to the stored game.
        /// </summary>
        public bool ApplyAllGameNameChecked => !ApplyAllGameNamesEnabled && _applyAllGame != null;
        public Visibility MultipleUploadViewVisibility
        {
            get => _multipleUploadViewVisibility;
            set => SetProperty(ref _multipleUploadViewVisibility, value);
        }

        private Visibility _multipleUploadViewVisibility = Visibility.Collapsed;
        private bool _applyAllTagsEnabled;
        private bool _applyAllGameNamesEnabled;

        #endregion

        #region Constructor

        public MultipleUploadViewModel(IDialogService dialogService, IEventAggregator eventAggregator, IAnalyticsService analyticsService)
        {
            _eventAggregator = eventAggregator;
            _analyticsService = analyticsService;
            _dialogService = dialogService;

            // The "Others" entry gets a lowercased ID, which the SelectedGameTitle filter tests
            // for so that it always stays visible.
            var gameNames = GameNameRepo.GetAllGameNames();
            gameNames.Add(new Game
            {
                Title = Properties.Resources.SearchTitleOthers,
                ID = Properties.Resources.SearchTitleOthers.ToLower()
            });
            _gameNameSource.Source = gameNames;

            // On logout the panel sends the dialog-yes event and closes, discarding any listed
            // items.
            _eventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(() =>
            {
                _eventAggregator.Publish<YesDialogEvent>();
                HideMultipleUploadView();
            });

            _applyAllTagButtons = null;
            _applyAllGame = null;

            var allTags = InitAllTags();
            Tags = new ObservableCollection<TagButton>(allTags);

            MaxGalleryUploadLimit = ImageGalleryConfig.GetGalleryUploadLimit();

            var accountInfo = new AppSettingsHelper().GetAccountInfo();
            if (accountInfo != null && !string.IsNullOrEmpty(accountInfo.GamerHandle))
            {
                Creator = accountInfo.GamerHandle;
            }

            UpdateUploadStatus();
            // Runs before any image exists, so SelectedTags starts as just the expand button
            // (count 1).
            UpdateViewInfo();
        }

        #endregion

        #region Methods

        private void AddNewImage(string filePath)
        {
            // Creator is captured at creation, so a later change to Creator does not reach items
            // already created.
            var viewModel = new UploadImageItemViewModel(filePath, _analyticsService, _dialogService, Creator, LoginUtility);

            // Removes the item from both collections, reselects the first remaining item when
            // nothing is selected, and refreshes commands, status and completion.
            // CheckIsFinishedUploading closes the panel if the list is now empty and nothing was
            // uploaded.
            viewModel.OnItemDeleted = () =>
            {
                _dicUploadImageItems.Remove(viewModel.FilePath);
                UploadImageItems.Remove(viewModel);

                if (SelectedUploadImageItem == null && UploadImageItems.Count > 0)
                {
                    SelectedUploadImageItem = UploadImageItems[0];
                }

                CommandManager.InvalidateRequerySuggested();
                UpdateUploadStatus();
                CheckIsFinishedUploading();
            };

            // A successful retry counts as an upload, just as a success in SubmitImagesCore does.
            viewModel.OnRetried = (result) =>
            {
                if (result)
                {
                    _isUploadAnyImage = true;
                }
                CheckIsFinishedUploading();
            };

            viewModel.OnResizeClicked = () =>
            {
                ShowResizeDialog(viewModel);
            };

            viewModel.PropertyChanged += (s, e) =>
            {
                // Only the selected item's upload state drives IsCurrentItemUploading.
                if (e.PropertyName == nameof(UploadImageItemViewModel.IsUploading))
                {
                    if (viewModel == SelectedUploadImageItem)
                    {
                        RaisePropertyChanged(nameof(IsCurrentItemUploading));
                    }
                }
                else if (e.PropertyName == nameof(UploadImageItemViewModel.FilePath))
                {
                    // When an item reports a new FilePath, its entry is moved from
                    // OriginalFilePath to the new path, so duplicate checks use the current file.
                    if (_dicUploadImageItems.ContainsKey(viewModel.OriginalFilePath))
                    {
                        _dicUploadImageItems.Remove(viewModel.OriginalFilePath);
                    }

                    _dicUploadImageItems.Add(viewModel.FilePath, viewModel);
                }
            };

            viewModel.IsContest = IsCheckedContest;
            UploadImageItems.Insert(0, viewModel);
            // The dictionary key is the path as given, and the same key is used for the duplicate
            // checks.
            _dicUploadImageItems.Add(filePath, viewModel);

            // Items added after apply-all was used get the stored game and tags straight away.
            if (_applyAllGame != null)
            {
                viewModel.CurrentGame = _applyAllGame;
            }

            if (_applyAllTagButtons != null)
            {
                viewModel.SetTags(_applyAllTagButtons);
            }
        }

        internal void RecoverSelectedGameTitle()
        {
            // Puts the search text back to the chosen game's title, or null when no game is
            // chosen.
            SelectedGameTitle = SelectedGame?.Title;
        }

        internal async Task HandleMultipleImages(string[] fileNames)
        {
            try
            {
                // The loader stays on through validation. The line after the catch turns it off
                // whether or not an exception occurred.
                BrowseLoaderVisible = true;
                // Validation is given the paths already listed, so they can be compared against.
                var validImages = await MultipleUploadHelper.IsValidImages(fileNames, UploadImageItems.Select(x => x.FilePath).ToArray());
                if (validImages.InvalidFileViewModels.Length > 0)
                {
                    // Rejected files are shown in one dialog, and the valid ones are still added
                    // below.
                    _dialogService.ShowDialog("MultipleUploadFailureShellDialog", new DialogParameters
                    {
                        { "DATA_CONTEXT", validImages.InvalidFileViewModels }
                    }, null);
                }

                if (validImages.ValidImagesPath.Length > 0)
                {
                    AddNewImages(validImages.ValidImagesPath);
                    // Showing the view also clears _isUploadAnyImage.
                    ShowMultipleUploadView();
                }
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            BrowseLoaderVisible = false;
        }

        private void CheckIsFinishedUploading()
        {
            if (_isUploadAnyImage)
            {
                // All() is true for an empty list, so deleting the last item after a successful
                // upload also shows the completion dialog. If some items are still not Uploaded,
                // nothing happens.
                if (UploadImageItems.All(x => x.CurrentStatus == ImageUploadStatus.Uploaded))
                {
                    _dialogService.ShowDialog("MutilpleImagesUploadedShellDialog", null, x =>
                    {
                        HideMultipleUploadView();
                    });
                    return;
                }
            }
            else if (UploadImageItems.Count == 0)
            {
                // Closes silently when the last item is removed before anything was uploaded.
                HideMultipleUploadView();
            }
        }

        private async Task SubmitImagesCore(UploadImageItemViewModel[] uploadItems)
        {
            try
            {
                // After three resubmissions every item in the whole list is marked failed and
                // nothing more is sent.
                if (_submitCount >= 3)
                {
                    UploadImageItems.ToList().ForEach(x =>
                    {
                        x.UpdateStatusError(null);
                    });
                }
                else
                {
                    var service = new ImageGalleryServiceControl();
                    var requestObj = new UserMultipleImageMetadataRequest();
                    // Only items with a non-empty FilePath go into the request, and each is
                    // switched to its batch-upload state first.
                    foreach (var item in uploadItems)
                    {
                        if (!string.IsNullOrEmpty(item.FilePath))
                        {
                            item.StartBatchUpload();
                            var uploadItemMetaData = MultipleUploadHelper.CreateRequestItem(item);
                            requestObj.Images.Add(uploadItemMetaData);
                        }
                    }

                    // The metadata call and the uploads run on a pool thread. The response is
                    // returned whatever the status code, so error handling happens after the
                    // await.
                    var responseObj = await Task.Run(async () =>
                    {
                        HttpStatusCode statusCode;
                        var responseResult = service.CreateUserMultipleImageMetadata(requestObj, out statusCode);
                        if (statusCode == HttpStatusCode.OK)
                        {
                            this.LogInfo("Start uploading batch images", "SubmitImagesCore");

                            var multipleImages =
                                responseResult as UserMultipleImageItemMetadataResponseItem[];

                            //save into db
                            MultipleUploadHelper.CreateWallpaperUploads(multipleImages, _wallpaperUploadsRepository);

                            foreach (var item in multipleImages)
                            {
                                _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.SubmitImageForUpload.ToString(), item.ImageId, DateTimeOffset.Now.ToUnixTimeSeconds(), false);
                            }

                            //do upload
                            var stopWatch = Stopwatch.StartNew();
                            // Uploads run one at a time. uploadItems[i] is paired with
                            // multipleImages[i], so the response must list images in request
                            // order.
                            for (int i = 0; i < uploadItems.Length; i++)
                            {
                                try
                                {

                                    stopWatch.Restart();
                                    var uploadResult =
                                        await uploadItems[i].UploadImageFileAsync(multipleImages[i].WallpaperUploads);
                                    stopWatch.Stop();
                                    if (uploadResult != null)
                                    {
                                        if (uploadResult.Error == null)
                                        {
                                            // Holds milliseconds. TimeSpan converts them to
                                            // seconds, and Convert.ToInt32 rounds half to even, so
                                            // 2500 ms is sent as 2 and 3500 ms as 4.
                                            var uploadTimeSeconds = stopWatch.ElapsedMilliseconds;
                                            _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                                                AnalyticsEventCategoryNames.Gallery.ToString(),
                                                AnalyticsEventActionNames.UploadSuccessful.ToString(),
                                                uploadItems[i].UploadImageData.ID,
                                                Convert.ToInt32(TimeSpan.FromMilliseconds(uploadTimeSeconds).TotalSeconds),
                                                false);
                                            _isUploadAnyImage = true;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // One failed file is logged and marked failed, and the loop
                                    // goes on with the next one.
                                    stopWatch.Stop();
                                    this.LogException(e);
                                    uploadItems[i].UpdateStatusError(null);
                                }
                            }
                        }

                        return responseResult;
                    });

                    if (responseObj is ErrorResponse err)
                    {
                        if (err._subError != null)
                        {
                            // Each sub-error is mapped to an item index. For example, with 5 items
                            // and errors at indices 1, 1 and 3, items 1 and 3 are marked failed
                            // (item 1 shows its first error), and items 0, 2 and 4 are
                            // resubmitted.
                            List<int> invalidIndexList = new List<int>();
                            Dictionary<int, UploadMetaDataErrorViewModel> errorDict = new Dictionary<int, UploadMetaDataErrorViewModel>();
                            foreach (var item in err._subError)
                            {
                                this.LogInfo("upload image error:" + item.Code + "-" + item.Field + "-" + item.RejectedValue, "SubmitImagesCore");
                                var viewModel = MultipleUploadHelper.ParseMetaDataError(item);
                                if (!errorDict.ContainsKey(viewModel.ItemIndex))
                                    errorDict.Add(viewModel.ItemIndex, viewModel);
                                invalidIndexList.Add(viewModel.ItemIndex);

                            }
                            // One item can have several sub-errors, so indices are de-duplicated
                            // before marking.
                            invalidIndexList = invalidIndexList.Distinct().ToList();
                            foreach (var index in invalidIndexList)
                            {
                                // Indices refer to the array passed to this call, which in a
                                // resubmission is the shortened array.
                                uploadItems[index].UpdateStatusError(errorDict[index]);
                            }

                            List<UploadImageItemViewModel> successItems = new List<UploadImageItemViewModel>();
                            for (int i = 0; i < uploadItems.Length; i++)
                            {
                                if (!invalidIndexList.Contains(i))
                                    successItems.Add(uploadItems[i]);
                            }
                            if (successItems.Count > 0)
                            {
                                // The retry sends only the items the server did not reject; failed
                                // items keep the error status set above and are not sent again.
                                // The counter rises before the nested call, so after three
                                // retries the whole list is marked failed instead of sending
                                // again.
                                _submitCount++;
                                await SubmitImagesCore(successItems.ToArray());
                            }
                        }
                    }
                    else if (responseObj == null)
                    {
                        // No response at all marks every item in the whole list as failed.
                        UploadImageItems.ToList().ForEach(x =>
                        {
                            x.UpdateStatusError(null);
                        });
                    }
                }
            }
            catch (Exception err)
            {
                this.LogError(err.Message);
                // Any exception marks the whole list failed instead of leaving items in their
                // upload state.
                UploadImageItems.ToList().ForEach(x =>
                {
                    x.UpdateStatusError(null);
                });
            }
            // Runs after every call, nested ones included, and on the whole list rather than only
            // the items passed in.
            UploadImageItems.ToList().ForEach(x =>
            {
                x.FinishBatchUpload();
            });
        }

        internal static List<TagButton> InitAllTags()
        {
            // Builds one TagButton per stored entry. The key becomes EnglishTagName and the value
            // becomes both the display text and TagName, which is what genre matching in
            // SelectedGame compares against.
            var dictTags = new ImageTagsUtils().GetImgTagsMetadataFromDB();
            var allTags = new List<TagButton>();
            foreach (var keyValuePair in dictTags)
            {
                allTags.Add(new TagButton()
                {
                    TagButtonContent = keyValuePair.Value,
                    IsSelected = false,
                    TagName = keyValuePair.Value,
                    EnglishTagName = keyValuePair.Key
                });
            }

            return allTags;
        }

        private void UpdateViewInfo()
        {
            // always add more button as the last option
            SelectedTags.Remove(_expandTagsButtonViewModel);
            // Removing before adding keeps exactly one expand button, always at the end.
            SelectedTags.Add(_expandTagsButtonViewModel);

            RaisePropertyChanged(nameof(SelectedTagsCount));
            // With the expand button counted, 2 means one real tag and more than 1 means at least
            // one.
            IsRequireMoreTag = SelectedTags.Count == 2;
            HasTags = SelectedTags.Count > 1;
        }

        private void SendUploadFailedGA(IEnumerable<UploadImageItemViewModel> items)
        {
            foreach (var x in items)
            {
                // Sends one event per failed item, identified by CurrentId.
                _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.UploadFailed.ToString(), x.CurrentId);
            }
        }

        private void SyncCurrentImageTags(IEnumerable<UploadImageItemViewModel> uploadImageItemViewModels)
        {
            if (uploadImageItemViewModels == null)
                return;

            foreach (var uploadImageItemViewModel in uploadImageItemViewModels)
            {
                // Every item receives the same stored array.
                uploadImageItemViewModel.SetTags(_applyAllTagButtons);
            }
        }

        private void SyncCurrentImageGame(IEnumerable<UploadImageItemViewModel> uploadImageItemViewModels)
        {
            if (uploadImageItemViewModels == null)
                return;

            foreach (var uploadImageItemViewModel in uploadImageItemViewModels)
            {
                if (uploadImageItemViewModel != null)
                    uploadImageItemViewModel.CurrentGame = _applyAllGame;
            }
        }

        private void ShowResizeDialog(UploadImageItemViewModel viewModel)
        {
            // Cropping always starts from the original image and path, so repeated crops do not
            // build on earlier ones.
            _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.CropClicked.ToString(), viewModel.CurrentId);
            OverlayVisibility = Visibility.Visible;
            // ShowDialog is modal, so the overlay stays visible until the dialog closes.
            ShowDialog("ImageCropShellDialog", new DialogParameters
            {
                { "image", viewModel.OriginalImage },
                { "filePath", viewModel.OriginalFilePath },
            }, result =>
            {
                // The file is replaced only when the user confirmed, a cropped path came back, and
                // that file exists. Otherwise the item is unchanged.
                if (result.Result == ButtonResult.Yes && result.Parameters.TryGetValue<string>("croppedFilePath", out var croppedFilePath) && !string.IsNullOrEmpty(croppedFilePath))
                {
                    if (File.Exists(croppedFilePath))
                        viewModel.UpdateFilePath(croppedFilePath);
                }
            });
            OverlayVisibility = Visibility.Collapsed;
        }

        private void UpdateSelectedTags()
        {
            // Clears every flag first, so tags left over from the previous item do not stay
            // highlighted.
            foreach (var tagButton in Tags)
            {
                tagButton.IsSelected = false;
            }

            foreach (var tagButton in SelectedTags)
            {
                tagButton.IsSelected = true;
            }
        }

        /// <summary>
        /// Returns true when the game changed or no game is chosen, telling the caller to reload
        /// tags. It returns false only when the same non-null game is already selected. Setting
        /// SelectedGame here runs its setter, including the genre defaults.
        /// </summary>
        private bool UpdateSelectedGame()
        {
            if (SelectedGame != SelectedUploadImageItem.CurrentGame)
            {
                SelectedGame = SelectedUploadImageItem.CurrentGame;

                if (SelectedGame != null)
                {
                    SelectedGameTitle = SelectedGame.Title;
                }
                else
                {
                    SelectedGameTitle = string.Empty;
                }

                return true;
            }
            else
            {
                if (SelectedGame == null)
                {
                    SelectedGameTitle = string.Empty;
                    return true;
                }
            }

            return false;
        }

        private void UpdateUploadStatus()
        {
            if (UploadImageItems.Count >= MAX_UPLOAD_COUNT)
            {
                // At the cap, the text states the maximum instead of the counts.
                CurrentUploadStatus = string.Format(Properties.Resources.UploadItemsMaxText, MAX_UPLOAD_COUNT);
            }
            else
            {
                CurrentUploadStatus = string.Format(Properties.Resources.SelectedImageCountText, UploadImageItems.Count, MAX_UPLOAD_COUNT, MAX_UPLOAD_COUNT - UploadImageItems.Count);
            }

            // The quota warning is skipped when no quota info is available.
            var userConsumedQuota = UserUploadInfo?.uploadConsumedQuota;
            if (userConsumedQuota != null)
            {
                var totalFileLength = UploadImageItems.Sum(x => x.FileLength);
                // Remaining space on a 0–10 scale, counting listed files as already used. With a
                // limit of 1000, 850 consumed and 80 listed, 930/1000×10 = 9.3, leaving 0.7. That
                // is below 1, so the warning shows.
                var spaceAvailable = 10 - ((Convert.ToDouble(userConsumedQuota) + totalFileLength) / MaxGalleryUploadLimit * 10);
                ConsumeQuotaWarningVisibility = spaceAvailable < 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void ValidateGameNameApplyAllEnabled()
        {
            // Enabled when either side has a game and they differ. For example, with stored A and
            // selected A it is off and shows as checked; with selected B it is on. When both are
            // null it is off.
            ApplyAllGameNamesEnabled = (SelectedGame != null
                || _applyAllGame != null) && _applyAllGame != SelectedGame;
        }

        private void ValidateTagsApplyAllEnabled()
        {
            // SequenceEqual compares order as well as content, so the same tags picked in a
            // different order enable the button again.
            if (SelectedTags != null && _applyAllTagButtons != null)
                ApplyAllTagsEnabled = !SelectedTags.Where(x => x is not ExpandTagsButtonViewModel).SequenceEqual(_applyAllTagButtons);
            else
                ApplyAllTagsEnabled = SelectedTags.Count > 1 || _applyAllTagButtons != null;
        }

        private void ShowDialog(string name, DialogParameters parameters, Action<IDialogResult> callback = null)
        {
            OverlayVisibility = Visibility.Visible;
            // The overlay covers the panel for as long as this modal call blocks.
            _dialogService.ShowDialog(name, parameters, callback);
            OverlayVisibility = Visibility.Collapsed;
        }

        public void ShowMultipleUploadView()
        {
            MultipleUploadViewVisibility = Visibility.Visible;
            // Called every time images are added, so the upload flag restarts with each batch
            // added.
            _isUploadAnyImage = false;
            OnShown?.Invoke();
        }

        public void HideMultipleUploadView()
        {
            // The reset changes bound collections, so it must run on the UI thread. Callers such
            // as the logout event may be on other threads, and Dispatcher.Invoke waits until the
            // reset is done.
            if (Thread.CurrentThread == Application.Current.Dispatcher.Thread)
            {
                HideMultipleUploadViewCore();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(HideMultipleUploadViewCore);
            }
        }

        private void HideMultipleUploadViewCore()
        {
            IsClickedSubmit = false;
            IsCheckedCertified = false;
            // Pushes false to the items before they are removed.
            IsCheckedContest = false;
            _applyAllGame = null;
            // Apply-all values are cleared before the list so a later batch starts without them.
            _applyAllTagButtons = null;
            _dicUploadImageItems.Clear();
            UploadImageItems.Clear();
            // Runs the selection setter with null, which clears SelectedGame and SelectedTags and
            // leaves only the expand button.
            SelectedUploadImageItem = null;
            SelectedGameTitle = string.Empty;
            MultipleUploadViewVisibility = Visibility.Collapsed;
            OnHidden?.Invoke();
        }

        #endregion
    }
}
