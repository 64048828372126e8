/*
 * Holds the bindable view state for a game list screen: many Visibility flags, the game
 * collections and their filtered views, and sizes for cards, tile menu buttons, popups and a
 * rewards badge. Every setter except MyFavoriteList goes through Prism's SetProperty, which raises
 * PropertyChanged only when the new value differs from the stored one. MyFavoriteList instead
 * writes its field directly and publishes a view through FilteredFavorites. SliderValue drives
 * HandleResize, which recomputes every size property and TitleVisibility from one zoom percentage.
 * Setting TileVisibility to Visible builds a MyGamesDrax control bound to this instance and
 * exposes it through DraxControl.
 */
namespace IXVEVO.Omen.GameLauncher.Models
{
    using GameLauncher.Views;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using Prism.Mvvm;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Bindable Property
    /// </summary>
    public class BindableProperty : BindableBase
    {
        /// <summary>
        /// Starting slider value, read as a percentage; HandleResize turns it into a multiplier of
        /// 0.5.
        /// </summary>
        internal const int DEFAULT_SLIDER_VALUE = 50;

        /// <summary>
        /// Card height used unscaled at zoom 100; HandleResize multiplies it, so zoom 50 gives 175.
        /// </summary>
        private const int DEFAULT_HEIGHT = 350;

        private const int DEFAULT_WIDTH = 250;

        /// <summary>
        /// Tile menu button size at zoom 100; at zoom 50 the button becomes 23 by 22.
        /// </summary>
        private const int DEFAULT_TILEMENUBUTTONHEIGHT = 46;

        private const int DEFAULT_TILEMENUBUTTONWIDTH = 44;

        /// <summary>
        /// Floor for the popup scale: HandleResize never sets a scale below this, however small the
        /// zoom.
        /// </summary>
        private const int DEFAULT_TILEMENUXSCALE = 1;

        private const int DEFAULT_TILEMENUYSCALE = 1;

        /// <summary>
        /// Badge height at zoom 100, scaled linearly with zoom, so zoom 50 gives 37.
        /// </summary>
        private const int DEFAULT_BADGE_HEIGHT = 74;
        /// <summary>
        /// Zoom values below this collapse titles; exactly 50 keeps them visible.
        /// </summary>
        private const int TITLE_THRESHOLD = 50;

        /// <summary>
        /// Visibility fields without an initializer start as Visible, the zero value of the enum.
        /// </summary>
        private Visibility _filterNoItemsSelectedVisibility;
        private Visibility _filterItemsSelectedVisibility = Visibility.Hidden;
        private Visibility _groupNoItemsSelectedVisibility;
        private Visibility _groupItemsSelectedVisibility = Visibility.Hidden;
        private Visibility _loaderVisibility;
        private Visibility _emptyVisibility = Visibility.Collapsed;
        private Visibility _filterVisibility = Visibility.Collapsed;
        private Visibility _addButtonV2Visibility;
        private Visibility _releaseVisibility = Visibility.Collapsed;
        private Visibility _disclaimerVisibility = Visibility.Collapsed;
        private Visibility _rewards360Visibility = Visibility.Collapsed;
        private Visibility _dashboardVisibility;
        private Visibility _confirmVisibility = Visibility.Collapsed;
        private Visibility _addAppsVisiblity = Visibility.Collapsed;

        private bool _groupMenuVisiblity;
        private bool _isFilterMenuOpen;

        /// <summary>
        /// Internal, so code in the assembly can write the field directly, which skips the change
        /// notification that the MyGameList setter raises.
        /// </summary>
        internal ObservableCollection<MyGame> _myGameList;
        private ObservableCollection<MyGame> _myFavoriteList;
        private ObservableCollection<MyGame> _gfnFreeToPlay;
        private ObservableCollection<MyGame> _gfnFull;
        private Visibility _drxAddVisibility;
        private Visibility _allGamesVisibility;

        private Visibility _noResultsVisibility = Visibility.Hidden;
        private Visibility _tileVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts at 50 without calling HandleResize, so the size fields below keep their zoom-100
        /// values until SliderValue is set or HandleResize is called.
        /// </summary>
        private int _sliderValue = DEFAULT_SLIDER_VALUE;
        private ListCollectionView _filteredFavorites;
        private ListCollectionView _filteredGames;
        private ListCollectionView _gFNFreeGamesCollection;
        private ListCollectionView _gfnFullGameCollection;
        private List<MyGame> _cloudSearchDropdownResults;
        /// <summary>
        /// Starts as an empty list rather than null, unlike the other collections here.
        /// </summary>
        private List<string> _allMissingData = new List<string>();

        /// <summary>
        /// Initial sizes equal the base constants, which are the sizes for zoom 100.
        /// </summary>
        private double _cardHeight = DEFAULT_HEIGHT;
        private double _cardWidth = DEFAULT_WIDTH;
        private double _tileMenuButtonHeight = DEFAULT_TILEMENUBUTTONHEIGHT;
        private double _tileMenuButtonWidth = DEFAULT_TILEMENUBUTTONWIDTH;
        private double _tilePopupXScale = DEFAULT_TILEMENUXSCALE;
        private double _tilePopupYScale = DEFAULT_TILEMENUYSCALE;
        private double _rewardsBadgeHeight = DEFAULT_BADGE_HEIGHT;
        /// <summary>
        /// Filled by the TileVisibility setter each time it is set to Visible.
        /// </summary>
        private UserControl _draxControl;
        private Visibility _titleVisibility;

        private int _filterCount;
        private int _groupCount;

        /// <summary>
        /// Filter No Items Selected
        /// </summary>
        public Visibility FilterNoItemsSelectedVisibility
        {
            get { return _filterNoItemsSelectedVisibility; }
            set { SetProperty(ref _filterNoItemsSelectedVisibility, value); }
        }

        /// <summary>
        /// FIlter Items Selected
        /// </summary>
        public Visibility FilterItemsSelectedVisibility
        {
            get { return _filterItemsSelectedVisibility; }
            set { SetProperty(ref _filterItemsSelectedVisibility, value); }
        }

        /// <summary>
        /// Group No Items Selected
        /// </summary>
        public Visibility GroupNoItemsSelectedVisibility
        {
            get { return _groupNoItemsSelectedVisibility; }
            set { SetProperty(ref _groupNoItemsSelectedVisibility, value); }
        }

        /// <summary>
        /// Group Items Selected
        /// </summary>
        public Visibility GroupItemsSelectedVisibility
        {
            get { return _groupItemsSelectedVisibility; }
            set { SetProperty(ref _groupItemsSelectedVisibility, value); }
        }

        /// <summary>
        /// Loader Visibility
        /// </summary>
        public Visibility LoaderVisibility
        {
            get { return _loaderVisibility; }
            set { SetProperty(ref _loaderVisibility, value); }
        }

        /// <summary>
        /// Empty Visibility
        /// </summary>
        public Visibility EmptyVisibility
        {
            get { return _emptyVisibility; }
            set { SetProperty(ref _emptyVisibility, value); }
        }

        /// <summary>
        /// Filter Visibility
        /// </summary>
        public Visibility NoFilterVisibility
        {
            // The property name differs from the field it wraps; bindings must use
            // NoFilterVisibility.
            get { return _filterVisibility; }
            set { SetProperty(ref _filterVisibility, value); }
        }

        /// <summary>
        /// AddButtonV2 Visibility
        /// </summary>
        public Visibility AddButtonV2Visibility
        {
            get { return _addButtonV2Visibility; }
            set { SetProperty(ref _addButtonV2Visibility, value); }
        }

        /// <summary>
        /// Release Visibility
        /// </summary>
        public Visibility ReleaseVisibility
        {
            get { return _releaseVisibility; }
            set { SetProperty(ref _releaseVisibility, value); }
        }

        /// <summary>
        /// Disclaimer Visibility
        /// </summary>
        public Visibility DisclaimerVisibility
        {
            get { return _disclaimerVisibility; }
            set { SetProperty(ref _disclaimerVisibility, value); }
        }

        /// <summary>
        /// Rewards360 Visibility
        /// </summary>
        public Visibility Rewards360Visibility
        {
            get { return _rewards360Visibility; }
            set { SetProperty(ref _rewards360Visibility, value); }
        }

        /// <summary>
        /// Dashboard Visibility
        /// </summary>
        public Visibility DashboardVisibility
        {
            get { return _dashboardVisibility; }
            set { SetProperty(ref _dashboardVisibility, value); }
        }

        /// <summary>
        /// Confirm Visibility
        /// </summary>
        public Visibility ConfirmVisibility
        {
            get { return _confirmVisibility; }
            set { SetProperty(ref _confirmVisibility, value); }
        }

        /// <summary>
        /// AddApps Visiblity
        /// </summary>
        public Visibility AddAppsVisiblity
        {
            get { return _addAppsVisiblity; }
            set { SetProperty(ref _addAppsVisiblity, value); }
        }

        /// <summary>
        /// DrxAdd Visibility
        /// </summary>
        public Visibility DrxAddVisibility
        {
            get { return _drxAddVisibility; }
            set { SetProperty(ref _drxAddVisibility, value); }
        }

        /// <summary>
        /// All Games Visibility
        /// </summary>
        public Visibility AllGamesVisibility
        {
            get { return _allGamesVisibility; }
            set { SetProperty(ref _allGamesVisibility, value); }
        }

        /// <summary>
        /// NoResults Visibility
        /// </summary>
        public Visibility NoResultsVisibility
        {
            get { return _noResultsVisibility; }
            set { SetProperty(ref _noResultsVisibility, value); }
        }

        /// <summary>
        /// Tile Visibility
        /// </summary>
        public Visibility TileVisibility
        {
            get { return _tileVisibility; }
            set
            {
                // Every assignment of Visible builds a new control, even when the tile view is
                // already Visible. This happens before the visibility notification, so DraxControl
                // is already set when bindings react to TileVisibility.
                if (value == Visibility.Visible)
                {
                    // The control binds back to this same instance, so it reads the same
                    // collections and sizes.
                    DraxControl = new MyGamesDrax
                    {
                        DataContext = this
                    };
                }
                SetProperty(ref _tileVisibility, value);
            }
        }

        /// <summary>
        /// Title Visibility
        /// </summary>
        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set { SetProperty(ref _titleVisibility, value); }
        }

        /// <summary>
        /// Slider Value
        /// </summary>
        public int SliderValue
        {
            get { return _sliderValue; }
            set
            {
                // Runs before SetProperty and whether or not the value changed, so setting the
                // same zoom again still reapplies every size.
                HandleResize(value);
                SetProperty(ref _sliderValue, value);
            }
        }



        /// <summary>
        /// Turns a zoom percentage into sizes by multiplying every base dimension by zoomLevel /
        /// 100; each size setter raises its own notification. For example, zoom 80 gives a
        /// multiplier of 0.8, cards of 280 by 200, buttons of 36.8 by 35.2, a popup scale of 1.2
        /// and a badge of 59.2. Only the popup scale has a lower bound, so zoom 0 gives zero sizes.
        /// </summary>
        internal void HandleResize(int zoomLevel)
        {
            double multiplier = 0.01 * zoomLevel;
            //Handles game box card resizes
            CardHeight = DEFAULT_HEIGHT * multiplier;
            CardWidth = DEFAULT_WIDTH * multiplier;

            // Handles popup button card resizes
            TileMenuButtonHeight = DEFAULT_TILEMENUBUTTONHEIGHT * multiplier;
            TileMenuButtonWidth = DEFAULT_TILEMENUBUTTONWIDTH * multiplier;

            // Handles popup card resizes
            double tileMenuScale = (1.5 * multiplier > DEFAULT_TILEMENUXSCALE) ? 1.5 * multiplier : DEFAULT_TILEMENUXSCALE;
            TilePopupXScale = tileMenuScale;
            TilePopupYScale = tileMenuScale;

            //Handle rewards Badge Height
            RewardsBadgeHeight = DEFAULT_BADGE_HEIGHT * multiplier;

            // Handle Titles
            TitleVisibility = (zoomLevel < TITLE_THRESHOLD ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// Group Menu Visiblity
        /// </summary>
        public bool GroupMenuVisiblity
        {
            get { return _groupMenuVisiblity; }
            set { SetProperty(ref _groupMenuVisiblity, value); }
        }

        /// <summary>
        /// Filter Menu Open
        /// </summary>
        public bool IsFilterMenuOpen
        {
            get { return _isFilterMenuOpen; }
            set { SetProperty(ref _isFilterMenuOpen, value); }
        }

        /// <summary>
        /// List MyGames
        /// </summary>
        public ObservableCollection<MyGame> MyGameList
        {
            get { return _myGameList; }
            // Assigning here raises a change notification, so bindings show the new list.
            set { SetProperty(ref _myGameList, value); }
        }

        /// <summary>
        /// MyFavorite List
        /// </summary>
        public ObservableCollection<MyGame> MyFavoriteList
        {
            get { return _myFavoriteList; }
            set
            {
                // Because the field is written directly, no notification is raised for
                // MyFavoriteList itself; bindings see the change only through FilteredFavorites.
                _myFavoriteList = value;
                // Uses the default view WPF keeps for this collection, so anyone else who gets the
                // default view of the same list shares its filter and sort state.
                FilteredFavorites = CollectionViewSource.GetDefaultView(_myFavoriteList) as ListCollectionView;
            }
        }

        /// <summary>
        /// GFN Free To Play
        /// </summary>
        public ObservableCollection<MyGame> GfnFreeToPlay
        {
            get { return _gfnFreeToPlay; }
            set { SetProperty(ref _gfnFreeToPlay, value); }
        }

        /// <summary>
        /// GFN Full
        /// </summary>
        public ObservableCollection<MyGame> GfnFull
        {
            get { return _gfnFull; }
            set { SetProperty(ref _gfnFull, value); }
        }

        /// <summary>
        /// FilteredFavorites
        /// </summary>
        public ListCollectionView FilteredFavorites
        {
            get { return _filteredFavorites; }
            set { SetProperty(ref _filteredFavorites, value); }
        }

        /// <summary>
        /// FilteredGames
        /// </summary>
        public ListCollectionView FilteredGames
        {
            get { return _filteredGames; }
            set { SetProperty(ref _filteredGames, value); }
        }

        /// <summary>
        /// GFNFreeGamesCollection
        /// </summary>
        public ListCollectionView GFNFreeGamesCollection
        {
            get { return _gFNFreeGamesCollection; }
            set { SetProperty(ref _gFNFreeGamesCollection, value); }
        }

        /// <summary>
        /// GFNFullGameCollection
        /// </summary>
        public ListCollectionView GFNFullGameCollection
        {
            get { return _gfnFullGameCollection; }
            set { SetProperty(ref _gfnFullGameCollection, value); }
        }

        /// <summary>
        /// Cloud Search Dropdown Results
        /// </summary>
        public List<MyGame> CloudSearchDropdownResults
        {
            // This is a plain List, so adding or removing items inside it raises no notification;
            // assign a new list to update bindings.
            get { return _cloudSearchDropdownResults; }
            set { SetProperty(ref _cloudSearchDropdownResults, value); }
        }

        /// <summary>
        /// Drax Control
        /// </summary>
        public UserControl DraxControl
        {
            get { return _draxControl; }
            set { SetProperty(ref _draxControl, value); }
        }

        /// <summary>
        /// All Missing Data
        /// </summary>
        public List<string> AllMissingData
        {
            // SetProperty compares list references, so assigning the same instance again raises
            // nothing, and edits made inside the list are never announced.
            get { return _allMissingData; }
            set { SetProperty(ref _allMissingData, value); }
        }

        /// <summary>
        /// Card Height
        /// </summary>
        public double CardHeight
        {
            get { return _cardHeight; }
            set { SetProperty(ref _cardHeight, value); }
        }

        /// <summary>
        /// Card Width
        /// </summary>
        public double CardWidth
        {
            get { return _cardWidth; }
            set
            {
                SetProperty(ref _cardWidth, value);
            }
        }

        /// <summary>
        /// TileMenuButton Height
        /// </summary>
        public double TileMenuButtonHeight
        {
            get { return _tileMenuButtonHeight; }
            set { SetProperty(ref _tileMenuButtonHeight, value); }
        }

        /// <summary>
        /// TileMenuButton Width
        /// </summary>
        public double TileMenuButtonWidth
        {
            get { return _tileMenuButtonWidth; }
            set { SetProperty(ref _tileMenuButtonWidth, value); }
        }

        /// <summary>
        /// Title Popup XScale
        /// </summary>
        public double TilePopupXScale
        {
            get { return _tilePopupXScale; }
            set { SetProperty(ref _tilePopupXScale, value); }
        }

        /// <summary>
        /// Title Popup YScale
        /// </summary>
        public double TilePopupYScale
        {
            get { return _tilePopupYScale; }
            set { SetProperty(ref _tilePopupYScale, value); }
        }

        /// <summary>
        /// Rewards Badge Height
        /// </summary>
        public double RewardsBadgeHeight
        {
            get { return _rewardsBadgeHeight; }
            set { SetProperty(ref _rewardsBadgeHeight, value); }
        }

        /// <summary>
        /// Filter Count
        /// </summary>
        public int FilterCount
        {
            get { return _filterCount; }
            set { SetProperty(ref _filterCount, value); }
        }

        /// <summary>
        /// Group Count
        /// </summary>
        public int GroupCount
        {
            get { return _groupCount; }
            set { SetProperty(ref _groupCount, value); }
        }
    }
}
