/*
 * Backs an avatar picker: it turns the shared avatar metadata list into a category-sorted
 * collection of selectable images and a set of category filters with counts. When that list is
 * null or empty, it shows an error panel with a retry command instead. Navigation supplies the
 * saved avatar's file name, which is preselected. Clicks on images pass through
 * HandleImageSelection, which keeps one selected index and publishes the chosen name and whether
 * saving is allowed. The nested FilterName and AvatarImage items hold a reference back to this
 * view model, so checking a filter or clicking a tile calls back into it.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// OnNavigatedTo delivers the saved avatar name. The image collections are built in the
    /// constructor, so they already exist when preselection runs.
    /// </summary>
    internal class AvatarSelectUnifiedViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// The prism event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The prism region manager
        /// </summary>
        private IRegionManager _regionManager;

        /// <summary>
        /// The prism dialog service
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// The WelvaVel Client Config
        /// </summary>
        private WELVAVELClientConfig _clientConfig;

        /// <summary>
        /// The cancel button text
        /// </summary>
        private string _cancelText;

        /// <summary>
        /// The save button text
        /// </summary>
        private string _saveText;

        /// <summary>
        /// The filter combobox title text
        /// </summary>
        private string _filterTitleText;

        /// <summary>
        /// The avatar image error retry button text
        /// </summary>
        private string _retryButtonText;

        /// <summary>
        /// The error loading avatar image text
        /// </summary>
        private string _avatarLoadingError;

        /// <summary>
        /// The avatar name
        /// </summary>
        private string _avatarName;

        /// <summary>
        /// The visibility of the avatar image list
        /// </summary>
        private Visibility _avatarImageListVisibility;

        /// <summary>
        /// The visibility of the error message
        /// </summary>
        private Visibility _avatarErrorVisibility = Visibility.Collapsed;

        /// <summary>
        /// The index of the current image 
        /// </summary>
        public int CurrentImageSelection { get; set; } = -1;

        /// <summary>
        /// The common store
        /// </summary>
        private static CommonStore _store = new CommonStore();

        /// <summary>
        /// Holds previously set avatar name for change checks upon selection
        /// </summary>
        public string AvatarName
        {
            // Holds the file name passed in by navigation. HandleSetCurrentlySavedAvatarSelection
            // matches it against AvatarImage.FileName, and null means there is no saved avatar to
            // preselect.
            get { return _avatarName; }
            set { this.SetProperty(ref _avatarName, value); }
        }

        /// <summary>
        /// Visibility of the avatar image list
        /// </summary>
        public Visibility AvatarImageListVisibility
        {
            get
            {
                return _avatarImageListVisibility;
            }

            set
            {
                // Besides its own change, this setter raises notifications named "AvatarImages"
                // and "FiltersCollection". BuildImagesAndFilterCollections sets it only after
                // replacing both collections, or on its error path.
                this.SetProperty(ref _avatarImageListVisibility, value);
                RaisePropertyChanged("AvatarImages");
                RaisePropertyChanged("FiltersCollection");
            }
        }

        /// <summary>
        /// Visibility of Avatar Error Grid
        /// </summary>
        public Visibility AvatarErrorVisibility
        {
            get
            {
                return _avatarErrorVisibility;
            }

            set
            {
                // Always set opposite to AvatarImageListVisibility: Visible here goes with a
                // Collapsed list and the retry button.
                this.SetProperty(ref _avatarErrorVisibility, value);
                RaisePropertyChanged("AvatarImages");
                RaisePropertyChanged("FiltersCollection");
            }
        }

        /// <summary>
        /// This and the other label texts below are filled once in the constructor from resources.
        /// </summary>
        public string AvatarLoadingError
        {
            get { return _avatarLoadingError; }

            set { this.SetProperty(ref _avatarLoadingError, value); }
        }

        public string RetryButtonText
        {
            get { return _retryButtonText; }

            set { this.SetProperty(ref _retryButtonText, value); }
        }

        public string FilterTitleText
        {
            get { return _filterTitleText; }

            set { this.SetProperty(ref _filterTitleText, value); }
        }

        public string CancelText
        {
            get { return _cancelText; }

            set { this.SetProperty(ref _cancelText, value); }
        }

        public string SaveText
        {
            get { return _saveText; }

            set { this.SetProperty(ref _saveText, value); }
        }

        public bool CustomError { get; set; }

        public string CloseText { get; }

        /// <summary>
        /// File name of the saved avatar. It is set only by HandleSetCurrentlySavedAvatarSelection
        /// once that name is found in the list. It stays null when nothing was saved, which
        /// HandleImageSelection treats as having no original.
        /// </summary>
        public string OriginalProfileImage { get; set; }

        /// <summary>
        /// The filters for the Avatar image list
        /// </summary>
        public ObservableCollection<FilterName> _filtersCollection;

        /// <summary>
        /// Replaced as a whole by BuildImagesAndFilterCollections and never edited in place, so a
        /// rebuild after a retry swaps in fresh FilterName items.
        /// </summary>
        public ObservableCollection<FilterName> FiltersCollection
        {
            get { return _filtersCollection; }

            set
            {
                this.SetProperty(ref _filtersCollection, value);
            }
        }

        /// <summary>
        /// The avatar images for the avatar image list
        /// </summary>
        public ObservableCollection<AvatarImage> _avatarImagesCollection;

        /// <summary>
        /// CurrentImageSelection indexes positions in this category-sorted collection, not the
        /// metadata indexes stored in each AvatarImage.TabIndex.
        /// </summary>
        public ObservableCollection<AvatarImage> AvatarImagesCollection
        {
            get { return _avatarImagesCollection; }

            set
            {
                this.SetProperty(ref _avatarImagesCollection, value);
            }
        }

        /// <summary>
        /// The command closing the avatar modal
        /// </summary>
        public DelegateCommand CloseModal { get; set; }

        /// <summary>
        /// The command reloading the avatar image metadata
        /// </summary>
        public DelegateCommand ReloadImageMetaData { get; set; }

        /// <summary>
        /// The command selecting an avatar image
        /// </summary>
        public DelegateCommand<object> SelectImage { get; set; }

        /// <summary>
        /// Initializes the avatar selection view model.
        /// </summary>
        /// <param name="eventAggregator">parameter for prism event aggregator</param>
        /// <param name="regionManager">parameter for prism region manager</param>
        /// <param name="dialogService">parameter for prism dialog service</param>
        public AvatarSelectUnifiedViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService)
        {
            this._eventAggregator = eventAggregator;
            this._regionManager = regionManager;
            this._dialogService = dialogService;
            // The static CommonStore is shared by every instance, and its CurrentServerStack
            // selects the server for this config. The config is used only by HandleLibaryRetry to
            // fetch the metadata again.
            this._clientConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);
            this.CloseModal = new DelegateCommand(this.CloseModalAction);
            this.ReloadImageMetaData = new DelegateCommand(this.HandleLibaryRetry);
            this.SelectImage = new DelegateCommand<object>(HandleImageSelection);
            // Labels come from localized resources and are upper-cased with the current culture;
            // the error message is kept as written.
            this.FilterTitleText = Resources.Filter_By_Theme.ToUpper();
            this.CancelText = Resources.Text_Cancel.ToUpper();
            this.SaveText = Resources.Text_Save.ToUpper();
            this.RetryButtonText = Resources.Avatar_Retry.ToUpper();
            this.AvatarLoadingError = Resources.Avatar_Library_Load_Fail;
            // Building here means the lists exist before OnNavigatedTo triggers preselection. If
            // the shared metadata list is empty at this point, the error panel shows until a retry
            // succeeds.
            this.BuildImagesAndFilterCollections();
        }

        /// <summary>
        /// Passed parameter for the currently saved image of the user.
        /// </summary>
        /// <param name="avatarNamepassedIn">Passed in string value for the users currently saved Avatar Image</param>
        internal void SetCurrentAvatarName(string avatarNamepassedIn)
        {
            // The name is stored first because HandleSetCurrentlySavedAvatarSelection reads
            // AvatarName rather than taking a parameter.
            this.AvatarName = avatarNamepassedIn;
            this.HandleSetCurrentlySavedAvatarSelection();
        }

        /// <summary>
        /// Counts images per raw metadata category; for example, categories X, Y, X added in turn
        /// leave {X: 2, Y: 1}. These counts become the numbers in the filter labels.
        /// </summary>
        private void AddToFilter(ref Dictionary<string, int> FilterAndCount, string Category)
        {
            if (FilterAndCount.ContainsKey(Category))
            {
                FilterAndCount[Category] = FilterAndCount[Category] + 1;
            }
            else
            {
                FilterAndCount[Category] = 1;
            }
        }

        /// <summary>
        /// Populate the Avatar image list and filter lists
        /// </summary>
        internal void BuildImagesAndFilterCollections()
        {
            ObservableCollection<FilterName> filtersCollectionLocalWork = new ObservableCollection<FilterName>();
            ObservableCollection<AvatarImage> avatarImagesCollectionLocalWork = new ObservableCollection<AvatarImage>();

            Dictionary<string, int> FilterAndCount = new Dictionary<string, int>();

            // On a null or empty list only the two visibilities change. Collections from an
            // earlier successful build are left in place behind the error panel.
            if (AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas == null || AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas.Count == 0)
            {
                this.AvatarErrorVisibility = Visibility.Visible;
                this.AvatarImageListVisibility = Visibility.Collapsed;
                return;
            }

            FileUtils utils = new FileUtils();
            // The embedded resource names returned here are compared against lower-cased paths, so
            // an avatar is listed only when its path is among them.
            List<string> EmbeddedResources = utils.GetResourceSet("IXVEVO.UnifiedLogin");

            for (int i = 0; i < AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas.Count; ++i)
            {
                var metaData = AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas[i];

                // The displayed bitmap is loaded from the cached file under the store's
                // AvatarBasePath, not from the embedded resource. The resource list only decides
                // whether the avatar is included.
                string avatarImageCachedPath = Path.Combine(_store.AvatarBasePath, metaData.Name);
                // Spaces become %20 and the path is lower-cased before the lookup; for example, a
                // name "A b.png" is looked up as "images/avatar/a%20b.png".
                string inResource = "images/avatar/" + metaData.Name.Replace(" ", "%20");
                bool ResourceExists = EmbeddedResources.Contains(inResource.ToLowerInvariant());

                // Only entries whose SizeType is "L" become images, so the category counts cover
                // just those entries.
                if (ResourceExists && metaData.SizeType == "L")
                {
                    this.AddToFilter(ref FilterAndCount, AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas[i].Category);
                    var image = new BitmapImage(new Uri(avatarImageCachedPath));
                    // Each AvatarImage gets the converted category, which is the same form the
                    // filters use. It also gets the metadata index i as its TabIndex, and an
                    // AutoId made from the file name with its last 14 characters removed; a
                    // 20-character name yields a 6-character AutoId.
                    avatarImagesCollectionLocalWork.Add(new AvatarImage(AvatarFilterNameConverter.Convert(metaData.Category), image, metaData.Name, i, metaData.Name.Substring(0, metaData.Name.Length - 14), this));
                }
            }

            // LINQ OrderBy is stable, so images in the same category keep their metadata order.
            ObservableCollection<AvatarImage> sortedImagesCollection = new ObservableCollection<AvatarImage>(avatarImagesCollectionLocalWork.OrderBy(i => i.Category));

            int currentTabIndex = 0;

            // Tab indexes follow the dictionary's enumeration order and are assigned before the
            // sort by label, so they need not rise from top to bottom in the displayed list.
            foreach (var item in FilterAndCount)
            {
                string modifiedCategory = AvatarFilterNameConverter.Convert(item.Key);
                // The label is the converted category plus its count; a category converted to "C"
                // with 3 images gives "C (3)". The filters are sorted by this label.
                string FilterName = string.Format("{0} ({1})", modifiedCategory, item.Value);
                filtersCollectionLocalWork.Add(new FilterName(FilterName, modifiedCategory, currentTabIndex++, this));
            }

            ObservableCollection<FilterName> sortedFiltersCollection = new ObservableCollection<FilterName>(filtersCollectionLocalWork.OrderBy(i => i.Name));

            // Both collections are replaced before the visibility setters run, so the
            // notifications those setters raise come after the new lists are in place.
            this.AvatarImagesCollection = sortedImagesCollection;
            this.FiltersCollection = sortedFiltersCollection;

            this.AvatarErrorVisibility = Visibility.Collapsed;
            this.AvatarImageListVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Captures the calling thread's dispatcher, then invokes the body back onto it from a
        /// worker task. The lookup and selection therefore run on that dispatcher thread as a
        /// separate operation.
        /// </summary>
        public virtual void HandleSetCurrentlySavedAvatarSelection()
        {
            Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;

            Task.Run(() =>
            {
                currentDispatcher.Invoke(() =>
                {
                    if (AvatarName != null)
                    {
                        // If no image matches the name, IndexOf returns -1; nothing is preselected
                        // and saving stays disabled.
                        int NewImageIndex = this.AvatarImagesCollection.IndexOf(this.AvatarImagesCollection.Where(x => x.FileName == AvatarName).FirstOrDefault());
                        if (NewImageIndex < 0)
                        {
                            _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Publish(false);
                            return;
                        }
                        int OldImageIndex = this.FiltersCollection.IndexOf(this.FiltersCollection.Where(x => x.Category == AvatarImagesCollection[NewImageIndex].Category).FirstOrDefault());

                        // Setting OriginalProfileImage first makes HandleImageSelection find the
                        // same index for the previous and the new image. On a fresh instance, with
                        // the saved image at 4 and CurrentImageSelection at -1, it takes the
                        // change branch: it marks 4, publishes the name and disables saving.
                        this.OriginalProfileImage = this.AvatarName;
                        HandleImageSelection(this.AvatarName);
                    }
                });
            });
        }

        /// <summary>
        /// Close the modal dialog box
        /// </summary>
        private void CloseModalAction()
        {
            // Closing is left to subscribers of CloseAvatarModalUnified; this view model changes
            // no state here.
            _eventAggregator.GetEvent<CloseAvatarModalUnified>().Publish();
        }

        /// <summary>
        /// Shows the avatar images of the checked categories, or all of them when no category is checked.
        /// </summary>
        public void UpdateFilterSelection()
        {
            // On the first build both collections are still null while the FilterName constructors
            // set IsChecked, which calls back here, so this check skips that case.
            if (this.AvatarImagesCollection != null && this.FiltersCollection != null)
            {
                List<string> SelectedFilter = new List<string>();

                // Compile a list of checked categories
                for (int i = 0; i < this.FiltersCollection.Count; ++i)
                {
                    if (this.FiltersCollection[i].IsChecked)
                    {
                        SelectedFilter.Add(this.FiltersCollection[i].Category);
                    }
                }

                // Itterate on AvatarImages checking if they should be filtered out
                for (int i = 0; i < this.AvatarImagesCollection.Count; ++i)
                {
                    // Both sides hold categories already passed through AvatarFilterNameConverter,
                    // so they compare directly. With only "C" checked, images in "C" stay Visible
                    // and all others collapse; with nothing checked, every image is shown.
                    if (SelectedFilter.Count == 0 || SelectedFilter.Contains(this.AvatarImagesCollection[i].Category))
                    {
                        this.AvatarImagesCollection[i].IsFilteredOut = Visibility.Visible;
                    }
                    else
                    {
                        this.AvatarImagesCollection[i].IsFilteredOut = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// The metadata fetch runs on a worker thread. The rebuild goes back to the captured
        /// dispatcher because it creates BitmapImage objects and replaces bound collections. If the
        /// list is still empty after the fetch, nothing changes and the error panel stays up.
        /// </summary>
        public void HandleLibaryRetry()
        {
            var currentDispatcher = Dispatcher.CurrentDispatcher;

            Task.Run(async () =>
            {
                await _clientConfig.GetAvatarImageMetadata();

                if (AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas != null && AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas.Count > 0)
                {
                    currentDispatcher.Invoke(() =>
                    {
                        this.BuildImagesAndFilterCollections();
                    });
                }
            });
        }

        /// <summary>
        /// CurrentImageSelection is the index of the image currently marked Selected, or -1 when
        /// none is. PreviousSelectedImage is the index of the saved avatar, or -1 when there is
        /// none.
        /// </summary>
        public void HandleImageSelection(object imageFileName)
        {
            int PreviousSelectedImage = this.AvatarImagesCollection.IndexOf(this.AvatarImagesCollection.Where(x => x.FileName == this.OriginalProfileImage).FirstOrDefault());
            int NewSelectedImage = this.AvatarImagesCollection.IndexOf(this.AvatarImagesCollection.Where(x => x.FileName == (string)imageFileName).FirstOrDefault());

            // Hitting cancel, reselecting the same should give us the original behavior for that image
            if (NewSelectedImage == this.CurrentImageSelection)
            {
                // Reselecting the original makes it 'currently saved', disable save CTA and populate the activeAvatarName from OriginalProfileImage
                if (this.OriginalProfileImage != null)
                {
                    // With the saved avatar at 3 and 5 currently chosen, choosing 5 again unmarks
                    // 5, marks 3 and sets CurrentImageSelection back to 3.
                    this.AvatarImagesCollection[this.CurrentImageSelection].Selected = false;
                    this.AvatarImagesCollection[PreviousSelectedImage].Selected = true;
                    this.CurrentImageSelection = PreviousSelectedImage;

                    _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Publish(false);
                    _eventAggregator.GetEvent<SelectedAvatarImageChangedEventUnified>().Publish(this.OriginalProfileImage);
                }
                else
                {
                    // No original, reselection means display default image and disable save CTA
                    this.AvatarImagesCollection[this.CurrentImageSelection].Selected = false;
                    // After this reset, the next pick takes the change branch with nothing to
                    // unmark.
                    this.CurrentImageSelection = -1;
                    _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Publish(false);
                    _eventAggregator.GetEvent<SelectedAvatarImageChangedEventUnified>().Publish("AvatarDefaultImage");
                }
            }
            else
            {
                // A value of -1 means nothing is marked yet, so there is no earlier tile to
                // unmark.
                if (this.CurrentImageSelection > -1)
                {
                    this.AvatarImagesCollection[this.CurrentImageSelection].Selected = false;
                }

                this.CurrentImageSelection = NewSelectedImage;
                this.AvatarImagesCollection[this.CurrentImageSelection].Selected = true;

                // The new name is published before the save state, so subscribers learn the choice
                // first and then whether saving is allowed.
                _eventAggregator.GetEvent<SelectedAvatarImageChangedEventUnified>().Publish((string)imageFileName);

                // Prev selected image exists (Original or not)
                if (this.OriginalProfileImage != null)
                {
                    // Saving is enabled only when the choice differs from the saved avatar. With
                    // the saved avatar at 3, picking 5 enables saving, and moving back from 5 to 3
                    // disables it again.
                    if (PreviousSelectedImage != NewSelectedImage)
                    {
                        _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Publish(true);
                    }
                    else
                    {
                        _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Publish(false);
                    }

                }
                else
                {
                    // With no saved avatar, any pick counts as a change, so saving is enabled.
                    _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Publish(true);
                }
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The "AvatarName" navigation parameter carries the saved file name; a null value
            // leaves nothing preselected.
            string avatarName = navigationContext.Parameters.GetValue<string>("AvatarName");
            this.SetCurrentAvatarName(avatarName);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for navigation to the view, so
            // CurrentImageSelection and OriginalProfileImage carry over between visits.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// One category filter. Name is the display label with its count, and Category is the
        /// converted name that UpdateFilterSelection matches against AvatarImage.Category.
        /// </summary>
        public class FilterName : BindableBase
        {
            private AvatarSelectUnifiedViewModel _vm;
            private int _tabIndex;
            private bool _checked;

            public DelegateCommand ToggleCheckCommand { get; }

            public FilterName(string name, string category, int curTabIndex, AvatarSelectUnifiedViewModel vm)
            {
                this._vm = vm;
                this.Name = name;
                this.Category = category;
                this.IsChecked = false;

                this.ToggleCheckCommand = new DelegateCommand(ToggleCheckCommandHandler);
                this.TabIndex = curTabIndex;
            }

            public string Name { get; set; }

            public string Category { get; set; }

            public int TabIndex
            {
                get
                {
                    return this._tabIndex;
                }

                set
                {
                    this.SetProperty(ref _tabIndex, value);
                    RaisePropertyChanged("AvatarImages");
                }
            }

            public bool IsChecked
            {
                get
                {
                    return this._checked;
                }

                set
                {
                    // Every assignment calls back into UpdateFilterSelection, including the false
                    // set in the constructor and assignments that keep the same value, so visible
                    // images follow the checked filters immediately.
                    this.SetProperty(ref _checked, value);

                    _vm.UpdateFilterSelection();

                    RaisePropertyChanged("IsChecked");
                    RaisePropertyChanged("FiltersCollection");
                }
            }

            private void ToggleCheckCommandHandler()
            {
                // The bound command only flips the flag; the IsChecked setter does the filtering.
                this.IsChecked = !this.IsChecked;
            }
        }

        /// <summary>
        /// One avatar tile. IsFilteredOut is Visible when the image passes the current filters, and
        /// after construction Selected is set by the view model's HandleImageSelection.
        /// </summary>
        public class AvatarImage : BindableBase
        {
            private AvatarSelectUnifiedViewModel _vm;
            private int _tabIndex;
            private bool _selected;
            private bool _currentProfileImage;
            private Visibility _isFilteredOut;

            public DelegateCommand ToggleImageSelected { get; }

            public AvatarImage(string category, ImageSource path, string fileName, int curTabIndex, string autoId, AvatarSelectUnifiedViewModel vm)
            {
                this._vm = vm;

                this.Category = category;
                this.ToggleImageSelected = new DelegateCommand(HandleToggleImageSelected);
                this.FileName = fileName;

                this.Path = path;
                this.Selected = false;

                this.TabIndex = curTabIndex;
                this.AutoId = autoId;

                // New tiles start visible, which matches the state where no filter is checked.
                this.IsFilteredOut = Visibility.Visible;
            }

            public string FileName { get; set; }

            public string AutoId { get; set; }

            public ImageSource Path { get; set; }

            public string Category { get; set; }

            public Visibility IsFilteredOut
            {
                get
                {
                    return this._isFilteredOut;
                }

                set
                {
                    this.SetProperty(ref _isFilteredOut, value);
                    RaisePropertyChanged("AvatarImages");
                }
            }

            public int TabIndex
            {
                get
                {
                    return this._tabIndex;
                }

                set
                {
                    this.SetProperty(ref _tabIndex, value);
                    RaisePropertyChanged("AvatarImages");
                }
            }

            public bool Selected
            {
                get
                {
                    return this._selected;
                }

                set
                {
                    this.SetProperty(ref _selected, value);
                    RaisePropertyChanged("AvatarImages");
                }
            }

            public bool CurrentProfileImage
            {
                get
                {
                    return this._currentProfileImage;
                }

                set
                {
                    this.SetProperty(ref _currentProfileImage, value);
                    RaisePropertyChanged("AvatarImages");
                }
            }

            private void HandleToggleImageSelected()
            {
                // A click passes this tile's file name to the view model, so it goes through the
                // single-selection logic rather than toggling Selected here.
                this._vm.HandleImageSelection(this.FileName);
            }
        }
    }
}
