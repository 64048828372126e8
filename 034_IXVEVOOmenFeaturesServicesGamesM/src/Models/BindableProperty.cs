/*
 * Holds the state that the games page binds to: which panels, loaders and messages are shown, the
 * sizes of game cards and tile menus, and the game collections with their filtered views. Nearly
 * every property stores its value through Prism's SetProperty, which raises PropertyChanged only
 * when the new value differs from the stored one. HandleResize derives all card, button and popup
 * sizes from one zoom percentage. Two setters do more than store a value: setting MyFavoriteList
 * rebuilds FilteredFavorites, and setting TileVisibility to Visible first builds a MyGamesDrax
 * control whose DataContext is this same object.
 */
using System.Windows;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Views;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class BindableProperty : BindableBase
    {
        /// <summary>
        /// These sizes apply at 100% zoom. HandleResize multiplies each of them by the zoom factor,
        /// so changing one here changes every zoom level in proportion.
        /// </summary>
        private const int DEFAULT_HEIGHT = 350;
        private const int DEFAULT_TILEMENUBUTTONHEIGHT = 46;
        private const int DEFAULT_TILEMENUBUTTONWIDTH = 44;
        private const int DEFAULT_TILEMENUXSCALE = 1;
        private const int DEFAULT_TILEMENUYSCALE = 1;
        private const int DEFAULT_WIDTH = 250;
        /// <summary>
        /// This is a zoom percentage, not a pixel size. HandleResize hides titles for any zoom
        /// below it.
        /// </summary>
        private const int TITLE_THRESHOLD = 50;

        private Visibility _addAppsVisiblity = Visibility.Collapsed;
        /// <summary>
        /// Fields without an initializer start as default(Visibility), which is Visible. So all
        /// games, dashboard, DrxAdd, no-items-selected, loader and title start shown, while the
        /// fields set to Collapsed or Hidden start hidden.
        /// </summary>
        private Visibility _allGamesVisibility;
        private Visibility _seeAllVisibility = Visibility.Collapsed;
        private double _cardHeight = DEFAULT_HEIGHT;
        private double _cardWidth = DEFAULT_WIDTH;
        private Visibility _confirmVisibility = Visibility.Collapsed;
        private Visibility _dashboardVisibility;
        private UserControl _draxControl;
        private Visibility _drxAddVisibility;
        private Visibility _emptyVisibility = Visibility.Collapsed;
        private Visibility _errorVisibility = Visibility.Collapsed;
        private int _filterCount;
        private ListCollectionView _filteredFavorites;
        private ListCollectionView _filteredNonGfnGamesCollection;
        /// <summary>
        /// Hidden keeps its layout space, unlike Collapsed. This field starts Hidden while its
        /// partner _filterNoItemsSelectedVisibility starts Visible, so the "nothing selected" state
        /// shows first.
        /// </summary>
        private Visibility _filterItemsSelectedVisibility = Visibility.Hidden;
        private Visibility _filterNoItemsSelectedVisibility;
        private ListCollectionView _gFNFreeGamesCollection;
        private ObservableCollection<MyGame> _gfnFreeToPlay;
        private ObservableCollection<MyGame> _gfnFull;
        private ListCollectionView _gfnFullGameCollection;
        private ListCollectionView _ownedAndOnGeForceNowCollection;
        private Visibility _filterVisibility = Visibility.Collapsed;
        private bool _isFilterMenuOpen;
        private bool _isSortAndGroupByMenuOpen;
        private bool _isSortEnabled = true;
        private bool _isGroupEnabled = true;
        private Visibility _loaderVisibility;
        private ObservableCollection<MyGame> _myFavoriteList;
        private Visibility _noResultsVisibility = Visibility.Hidden;
        private double _tileMenuButtonHeight = DEFAULT_TILEMENUBUTTONHEIGHT;
        private double _tileMenuButtonWidth = DEFAULT_TILEMENUBUTTONWIDTH;
        private double _tilePopupXScale = DEFAULT_TILEMENUXSCALE;
        private double _tilePopupYScale = DEFAULT_TILEMENUYSCALE;
        private Visibility _tileVisibility = Visibility.Collapsed;
        private Visibility _titleVisibility;
        private ObservableCollection<MyGame> _topGooglePlayGames;
        private ListCollectionView _topGooglePlayGamesCollection;
        private ListCollectionView _installedGamesCollection;
        private ListCollectionView _omenAIGamesCollection;
        private bool _isAddGamesButtonEnabled = true;
        /// <summary>
        /// This is the only collection created here, so GamesFilteringChips is never null until a
        /// caller assigns null. All other collections and views start null.
        /// </summary>
        private ObservableCollection<GameFilteringChip> _gamesFilteringChips = new ObservableCollection<GameFilteringChip>();
        /// <summary>
        /// For IEnumerable fields, SetProperty compares with default equality, which is reference
        /// equality. Assigning a new sequence with the same items still raises the notification,
        /// and reassigning the same instance raises nothing.
        /// </summary>
        private IEnumerable<MyGame> _installedGames;
        private IEnumerable<MyGame> _omenAIGames;

        public Visibility AddAppsVisiblity
        {
            get
            {
                return _addAppsVisiblity;
            }

            set
            {
                SetProperty(ref _addAppsVisiblity, value);
            }
        }

        public Visibility AllGamesVisibility
        {
            get
            {
                return _allGamesVisibility;
            }

            set
            {
                SetProperty(ref _allGamesVisibility, value);
            }
        }

        public Visibility SeeAllVisibility
        {
            get
            {
                return _seeAllVisibility;
            }

            set
            {
                SetProperty(ref _seeAllVisibility, value);
            }
        }

        public double CardHeight
        {
            get
            {
                return _cardHeight;
            }

            set
            {
                SetProperty(ref _cardHeight, value);
            }
        }

        public double CardWidth
        {
            get
            {
                return _cardWidth;
            }

            set
            {
                SetProperty(ref _cardWidth, value);
            }
        }

        public Visibility ConfirmVisibility
        {
            get
            {
                return _confirmVisibility;
            }

            set
            {
                SetProperty(ref _confirmVisibility, value);
            }
        }
        public Visibility DashboardVisibility
        {
            get
            {
                return _dashboardVisibility;
            }

            set
            {
                SetProperty(ref _dashboardVisibility, value);
            }
        }

        public UserControl DraxControl
        {
            get
            {
                return _draxControl;
            }

            set
            {
                SetProperty(ref _draxControl, value);
            }
        }

        public Visibility DrxAddVisibility
        {
            get
            {
                return _drxAddVisibility;
            }
            set
            {
                SetProperty(ref _drxAddVisibility, value);
            }
        }

        public Visibility EmptyVisibility
        {
            get
            {
                return _emptyVisibility;
            }
            set
            {
                SetProperty(ref _emptyVisibility, value);
            }
        }

        public Visibility ErrorVisibility
        {
            get
            {
                return _errorVisibility;
            }

            set
            {
                SetProperty(ref _errorVisibility, value);
            }
        }

        public int FilterCount
        {
            get
            {
                return _filterCount;
            }

            set
            {
                SetProperty(ref _filterCount, value);
            }
        }

        /// <summary>
        /// This view is normally produced by the MyFavoriteList setter. Assigning it directly
        /// replaces that view without touching MyFavoriteList.
        /// </summary>
        public ListCollectionView FilteredFavorites
        {
            get
            {
                return _filteredFavorites;
            }

            set
            {
                SetProperty(ref _filteredFavorites, value);
            }
        }

        public ListCollectionView FilteredNonGfnGamesCollection
        {
            get
            {
                return _filteredNonGfnGamesCollection;
            }

            set
            {
                SetProperty(ref _filteredNonGfnGamesCollection, value);
            }
        }

        /// <summary>
        /// Setting this collection does not touch TopGooglePlayGamesCollection. The source
        /// collection and its view are stored independently.
        /// </summary>
        public ObservableCollection<MyGame> TopGooglePlayGames
        {
            get
            {
                return _topGooglePlayGames;
            }
            set
            {
                SetProperty(ref _topGooglePlayGames, value);
            }
        }

        public ListCollectionView TopGooglePlayGamesCollection
        {
            get
            {
                return _topGooglePlayGamesCollection;
            }
            set
            {
                SetProperty(ref _topGooglePlayGamesCollection, value);
            }
        }

        public IEnumerable<MyGame> InstalledGames
        {
            get
            {
                return _installedGames;
            }
            set
            {
                SetProperty(ref _installedGames, value);
            }
        }

        public IEnumerable<MyGame> OmenAIGames
        {
            get
            {
                return _omenAIGames;
            }
            set
            {
                SetProperty(ref _omenAIGames, value);
            }
        }

        public ListCollectionView InstalledGamesCollection
        {
            get
            {
                return _installedGamesCollection;
            }
            set
            {
                SetProperty(ref _installedGamesCollection, value);
            }
        }

        public ListCollectionView OmenAIGamesCollection
        {
            get
            {
                return _omenAIGamesCollection;
            }
            set
            {
                SetProperty(ref _omenAIGamesCollection, value);
            }
        }
               
        public Visibility FilterItemsSelectedVisibility
        {
            get { return _filterItemsSelectedVisibility; }
            set
            {
                SetProperty(ref _filterItemsSelectedVisibility, value);
            }
        }

        public Visibility FilterNoItemsSelectedVisibility
        {
            get
            {
                return _filterNoItemsSelectedVisibility;
            }
            set
            {
                SetProperty(ref _filterNoItemsSelectedVisibility, value);
            }
        }

        public ListCollectionView GFNFreeGamesCollection
        {
            get
            {
                return _gFNFreeGamesCollection;
            }
            set
            {
                SetProperty(ref _gFNFreeGamesCollection, value);
            }
        }

        /// <summary>
        /// Setting GfnFreeToPlay leaves GFNFreeGamesCollection as it is. Likewise, GfnFull and
        /// GFNFullGameCollection are stored separately.
        /// </summary>
        public ObservableCollection<MyGame> GfnFreeToPlay
        {
            get
            {
                return _gfnFreeToPlay;
            }
            set
            {
                SetProperty(ref _gfnFreeToPlay, value);
            }
        }

        public ObservableCollection<MyGame> GfnFull
        {
            get
            {
                return _gfnFull;
            }
            set
            {
                SetProperty(ref _gfnFull, value);
            }
        }

        public ListCollectionView GFNFullGameCollection
        {
            get
            {
                return _gfnFullGameCollection;
            }
            set
            {
                SetProperty(ref _gfnFullGameCollection, value);
            }
        }

        public ListCollectionView OwnedAndOnGeforceNowCollection
        {
            get
            {
                return _ownedAndOnGeForceNowCollection;
            }
            set
            {
                SetProperty(ref _ownedAndOnGeForceNowCollection, value);
            }
        }

        public bool IsFilterMenuOpen
        {
            get
            {
                return _isFilterMenuOpen;
            }
            set
            {
                SetProperty(ref _isFilterMenuOpen, value);
            }
        }

        public bool IsSortAndGroupByMenuOpen
        {
            get
            {
                return _isSortAndGroupByMenuOpen;
            }
            set
            {
                SetProperty(ref _isSortAndGroupByMenuOpen, value);
            }
        }

        public bool IsSortEnabled
        {
            get
            {
                return _isSortEnabled;
            }
            set
            {
                SetProperty(ref _isSortEnabled, value);
            }
        }

        public bool IsGroupEnabled
        {
            get
            {
                return _isGroupEnabled;
            }
            set
            {
                SetProperty(ref _isGroupEnabled, value);
            }
        }

        public Visibility LoaderVisibility
        {
            get
            {
                return _loaderVisibility;
            }
            set
            {
                SetProperty(ref _loaderVisibility, value);
            }
        }

        public ObservableCollection<MyGame> MyFavoriteList
        {
            get
            {
                return _myFavoriteList;
            }

            // Assigns the field directly, so no PropertyChanged is raised for MyFavoriteList
            // itself. Binding to FilteredFavorites is what reacts to a new list.
            set
            {
                _myFavoriteList = value;
                // GetDefaultView returns the default view WPF shares for this collection instance.
                // Any sort or filter set on FilteredFavorites therefore affects every binding that
                // uses the default view of the same list. For an ObservableCollection, that view
                // is a ListCollectionView.
                FilteredFavorites = CollectionViewSource.GetDefaultView(_myFavoriteList) as ListCollectionView;
            }
        }

        /// <summary>
        /// Both auto-properties start null and raise no change notification when set. A binding
        /// only sees a newly assigned list if something else refreshes it.
        /// </summary>
        public ObservableCollection<MyGame> MyGameList { get; set; }

        public ObservableCollection<MyGame> OwnedAndOnGeForceNow { get; set; }

        /// <summary>
        /// The public name and the backing field _filterVisibility differ. Both refer to the same
        /// value, which starts Collapsed.
        /// </summary>
        public Visibility NoFilterVisibility
        {
            get
            {
                return _filterVisibility;
            }

            set
            {
                SetProperty(ref _filterVisibility, value);
            }
        }

        public Visibility NoResultsVisibility
        {
            get
            {
                return _noResultsVisibility;
            }

            set
            {
                SetProperty(ref _noResultsVisibility, value);
            }
        }

        public double TileMenuButtonHeight
        {
            get
            {
                return _tileMenuButtonHeight;
            }

            set
            {
                SetProperty(ref _tileMenuButtonHeight, value);
            }
        }

        public double TileMenuButtonWidth
        {
            get
            {
                return _tileMenuButtonWidth;
            }

            set
            {
                SetProperty(ref _tileMenuButtonWidth, value);
            }
        }

        public double TilePopupXScale
        {
            get
            {
                return _tilePopupXScale;
            }

            set
            {
                SetProperty(ref _tilePopupXScale, value);
            }
        }

        public double TilePopupYScale
        {
            get
            {
                return _tilePopupYScale;
            }

            set
            {
                SetProperty(ref _tilePopupYScale, value);
            }
        }
        public Visibility TileVisibility
        {
            get
            {
                return _tileVisibility;
            }

            // Becoming Visible creates a new MyGamesDrax bound to this object. This happens on
            // every assignment of Visible, even if TileVisibility is already Visible. DraxControl
            // is assigned before TileVisibility changes, so anything reacting to TileVisibility
            // already finds the new control.
            set
            {
                if (value == Visibility.Visible)
                {
                    DraxControl = new MyGamesDrax
                    {
                        DataContext = this,
                    };
                }

                SetProperty(ref _tileVisibility, value);
            }
        }
        public Visibility TitleVisibility
        {
            get
            {
                return _titleVisibility;
            }

            set
            {
                SetProperty(ref _titleVisibility, value);
            }
        }

        public bool IsAddGamesButtonEnabled
        {
            get
            {
                return _isAddGamesButtonEnabled;
            }

            set
            {
                SetProperty(ref _isAddGamesButtonEnabled, value);
            }
        }

        public ObservableCollection<GameFilteringChip> GamesFilteringChips
        {
            get 
            {
                return _gamesFilteringChips; 
            }

            set
            {
                SetProperty(ref _gamesFilteringChips, value);
            }
        }

        /// <summary>
        /// zoomLevel is a percentage. For example, 80 gives a factor of 0.8: card 280 x 200, tile
        /// button 36.8 x 35.2, popup scale 1.2, and titles visible.
        /// </summary>
        internal void HandleResize(int zoomLevel)
        {
            double percentZoom = zoomLevel * .01;
            CardHeight = DEFAULT_HEIGHT * percentZoom;
            CardWidth = DEFAULT_WIDTH * percentZoom;
            TileMenuButtonHeight = DEFAULT_TILEMENUBUTTONHEIGHT * percentZoom;
            TileMenuButtonWidth = DEFAULT_TILEMENUBUTTONWIDTH * percentZoom;
            // The popup scale never drops below 1. It only grows once 1.5 x factor exceeds 1,
            // which happens above roughly 67% zoom. At 50% zoom, 0.75 is raised to 1; at 100%
            // zoom, the scale is 1.5.
            double multiplier = 1.5 * percentZoom > 1 ? 1.5 * percentZoom : 1;
            TilePopupXScale = multiplier;
            TilePopupYScale = multiplier;
            // At zoom 40 titles collapse; at 50 and above they are shown.
            TitleVisibility = zoomLevel < TITLE_THRESHOLD ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
