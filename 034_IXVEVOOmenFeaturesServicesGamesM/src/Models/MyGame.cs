/*
 * Presents one game to the games library UI as a Prism bindable view model built around an App
 * node (GameNode) and the optional GameData attached to it. Many getters recompute their value
 * from GameNode on every read. They store it straight into the backing field without change
 * notification and, as a side effect, switch a matching Visibility property to Visible; the
 * setters mostly serve CreateShallowCopy and bindings. UI commands for launching, installing,
 * favoriting, deleting, boosting and the tile menu change flags on GameNode and then publish Prism
 * events on the shared event aggregator. Each instance also listens to boost, Boost All and global
 * OmenAI toggle events, which keeps separate MyGame objects for the same game in step. GameNode is
 * assigned after construction and has to be set before most getters, commands, Equals or
 * GetHashCode are used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Icons;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Services;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.UnifiedLogin;
using Prism.Commands;
using Prism.Container.Extensions;
using Prism.Events;
using Prism.Mvvm;

using CommonLibStatics = IXVEVO.Omen.Features.Services.Games.Common.Utils.GamesCommonLibStatics;
using GameLauncherStatics = IXVEVO.Omen.Features.Services.Games.Common.Utils.GameLauncherStatics;
using LauncherPlatform = IXVEVO.Omen.Core.Model.AppIndexer.Models.Platform;
using Resources = IXVEVO.Omen.Features.Services.Games.Module.Properties.Resources;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models {
    public class MyGame : BindableBase {
        /// <summary>
        /// Placeholder icon URI parsed once in the constructor; AppIcon returns its text whenever
        /// the icon cache has no path for the game, and GetCoverImageAsync inherits that fallback
        /// through AppIcon.
        /// </summary>
        private readonly Uri _defaultIconSource;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFeatureToggle _featureToggle;

        private IReadOnlyList<string> _alternativeTitles;
        private string _appIcon;
        private Companies _companies;
        private bool _displayLoader;
        private long _downloadTime;
        private ESRB _esrb;
        private bool _favorite;
        private TypeOfFavorite _favoriteType;
        private GameData _gameData;
        private int _gameId;
        private string _gameTitle;
        private string _genres;
        /// <summary>
        /// Null until IsBoostAllEnabled is first read or BoostAllEvent arrives; once non-null it is
        /// never cleared, so GetBoostAllSetting consults the feature toggle and BoostService at
        /// most once per instance.
        /// </summary>
        private bool? _isBoostAllEnabled;
        private bool _isGameBoosterEnabled;
        private bool _isOmenAIGlobalToggleEnabled;
        private bool _isOmenAIActive;
        /// <summary>
        /// Null means the timestamp has not been loaded from GameNode yet; LastUsedDateTimeStamp
        /// fills it on first read and keeps it afterwards.
        /// </summary>
        private long? _lastUsedDateTimeStamp;
        private string _library;
        private IReadOnlyList<GameLink> _links;
        private bool _linksSet;
        private OS _platform;
        private PlayButtonEntryPointTypes _playClickedBy;
        private Region _region;
        private int _releaseId;
        private string _subGenres;
        private string _themes;
        private bool _tileMenuIsOpen;
        private long _totalPlayTime;
        private string _updated;
        private long _usage;
        /// <summary>
        /// Delay timer for clearing the recently added mark; System.Timers.Timer raises Elapsed on
        /// a thread-pool thread, so OnTileTimerElapsed and the event it publishes run off the UI
        /// thread.
        /// </summary>
        private readonly System.Timers.Timer _tileTimer;

        /// <summary>
        /// Set to false to change IsGameBoosterEnabled without publishing
        /// GameBoosterValueChangedEvent; the setter still writes the new value through to
        /// GameNode.IsGameBoosted.
        /// </summary>
        public bool ShouldPublishGameBoosterValueChangedEvent { get; set; } = true;

        public MyGame(IEventAggregator eventAggregator, IRegistryService registryService, IFeatureToggle featureToggle,
            IImageCacheService imageCacheService, IPlatformInstallerService steamInstallerService,
            IBoostService boostService, IOmenAIToggleHelper omenAIToggleHelper) {
            _eventAggregator = eventAggregator;
            RegistryService = registryService;
            _featureToggle = featureToggle;
            ImageCacheService = imageCacheService;
            SteamInstallerService = steamInstallerService;
            BoostService = boostService;
            OmenAIToggleHelper = omenAIToggleHelper;
            GameAddCommand = new DelegateCommand(GameAddExecute);
            FavoriteCommand = new DelegateCommand(FavoriteExecute);
            DeleteCommand = new DelegateCommand(DeleteExecute);
            LaunchCommand = new DelegateCommand(LaunchExecute);
            TileMenuCommand = new DelegateCommand(TileMenuExecute);
            TileEnterCommand = new DelegateCommand(TileEnterExecute);
            DismissTileMenuCommand = new DelegateCommand(DismissTileMenuExecute);
            EnableBoosterCommand = new DelegateCommand<string>(EnableBoosterCommandExecute);
            PlayClickedByCommand = new DelegateCommand<string>(PlayClickedByExecute);
            LastPlayedLabel = Resources.LastPlayed;

            // Every instance subscribes, copies included, so a MyGameBoostEvent published by one
            // MyGame reaches itself and every other MyGame; MyGameBoostEventExecute filters for
            // the same game.
            _eventAggregator.GetEvent<MyGameBoostEvent>().Subscribe(MyGameBoostEventExecute);
            _eventAggregator.GetEvent<BoostAllEvent>().Subscribe(BoostAllEventExecute);
            _eventAggregator.GetEvent<OmenAIGlobalToggleEvent>().Subscribe(OmenAIGlobalToggleEventExecute);
            Uri.TryCreate(GamesCommonLibStatics.AppPlaceholderImagePath, UriKind.RelativeOrAbsolute,
                out _defaultIconSource);

            _tileTimer = new System.Timers.Timer(200);
            _tileTimer.Elapsed += OnTileTimerElapsed;

            // The async lambda is wrapped in a plain DelegateCommand, so executing the command
            // does not wait for the download; CoverArt's change notification is the only signal
            // that it finished.
            LoadCoverArtCommand = new DelegateCommand(async () => await GetCoverImageAsync());
            // Overrides the empty-string initializer of _coverArt, so CoverArt stays null until
            // GetCoverImageAsync assigns it.
            CoverArt = null;
            // Read through OmenAIToggleHelper once here; after that only OmenAIGlobalToggleEvent
            // changes it, and only for games with an OmenAIIteration.
            IsOmenAIGlobalToggleEnabled = GetOmenAIGlobalToggleSetting();
        }

        /// <summary>
        /// Getter pattern shared by many properties below: recompute from GameNode.GameData on each
        /// read and assign the backing field directly, which raises no PropertyChanged. When the
        /// node, its data or the member is missing, the getter falls back to an empty value instead
        /// of null.
        /// </summary>
        private IReadOnlyList<string> AlternativeTitles {
            get => _alternativeTitles = GameDataNotNull() && GameData.AlternativeTitles != null
                ? GameData.AlternativeTitles
                : new List<string>();
            set => SetProperty(ref _alternativeTitles, value);
        }

        private IImageCacheService ImageCacheService { get; }
        private IPlatformInstallerService SteamInstallerService { get; }
        private IRegistryService RegistryService { get; }
        private IBoostService BoostService { get; }
        private IOmenAIToggleHelper OmenAIToggleHelper { get; }

        public Visibility AddVisiblity {
            get => _addVisiblity;
            set => SetProperty(ref _addVisiblity, value);
        }

        private Visibility _addVisiblity = Visibility.Hidden;

        /// <summary>
        /// Each read asks the icon cache for GameNode.ID and falls back to the placeholder URI
        /// text. A value written through the setter therefore only raises change notification and
        /// is replaced on the next read; GameNode must already be set.
        /// </summary>
        public string AppIcon {
            get {
                var imagePath = IconUtilities.GetCachedIconPathByAppId(GameNode.ID, true);
                _appIcon = string.IsNullOrEmpty(imagePath) ? _defaultIconSource.ToString() : imagePath;
                return _appIcon;
            }
            set => SetProperty(ref _appIcon, value);
        }

        public Companies Companies {
            get => _companies = GameDataNotNull() && GameData.Companies != null ? GameData.Companies : new Companies();
            set => SetProperty(ref _companies, value);
        }

        public string CoverArt {
            get => _coverArt;
            set => SetProperty(ref _coverArt, value);
        }

        /// <summary>
        /// Width left for the cover beside a usage bar of MaxUsageBarWidth. Usage is treated as
        /// seconds and cut to whole minutes, divided by 360 minutes and capped at 1; the rest of
        /// the bar is clamped to 40..400. With width 328 and Usage 10800: 10800/60 = 180, 180/360 =
        /// 0.5, length 164, result 164. Usage 0 gives 328; 21600 or more gives 0, raised to 40.
        /// </summary>
        public long CoverLength {
            get {
                var time = Usage / 60 / _maxUsageTime;
                time = Math.Min(time, 1);
                var length = MaxUsageBarWidth * time;
                var max = MaxUsageBarWidth - length;
                if (max > _maxCoverWidth) {
                    max = _maxCoverWidth;
                }

                if (max < _minCoverWidth) {
                    max = _minCoverWidth;
                }

                return (long) max;
            }
        }

        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Joins developer names with ", " when Companies.Developers is non-null; otherwise the
        /// last stored text, initially empty, is returned. This getter only switches
        /// DeveloperVisibility to Visible, never back, so it stays visible once a non-empty list
        /// has been seen; Publisher works the same way.
        /// </summary>
        public string Developer {
            get {
                if (Companies.Developers != null) {
                    var developers = new List<string>();
                    foreach (var developer in Companies.Developers) {
                        developers.Add(developer.Name);
                    }

                    _developer = string.Join(COMMA_DELIMITER, developers);
                    if (!string.IsNullOrEmpty(_developer)) {
                        DeveloperVisibility = Visibility.Visible;
                    }
                }

                return _developer;
            }
            set => SetProperty(ref _developer, value);
        }

        public Visibility DeveloperVisibility {
            get => _developerVisibility;
            set => SetProperty(ref _developerVisibility, value);
        }

        public ICommand DismissTileMenuCommand { get; }

        public bool DisplayLoader {
            get => _displayLoader;
            set => SetProperty(ref _displayLoader, value);
        }

        public long DownloadTime {
            get => _downloadTime;
            set => SetProperty(ref _downloadTime, value);
        }

        /// <summary>
        /// Reading this getter or GameData turns the panel Visible when no GameData exists; this
        /// getter never resets it to Hidden.
        /// </summary>
        public Visibility EmptyGameDetailVisibility {
            get {
                if (GameData == null) {
                    _emptyGameDetailVisibility = Visibility.Visible;
                }

                return _emptyGameDetailVisibility;
            }
            set => SetProperty(ref _emptyGameDetailVisibility, value);
        }

        public ICommand EnableBoosterCommand { get; }

        public ESRB ESRB {
            get => _esrb = GameDataNotNull() && GameData.ESRB != null ? GameData.ESRB : new ESRB();
            set => SetProperty(ref _esrb, value);
        }

        public string FacebookUrl {
            get {
                CheckIfLinksSet();
                return _facebookUrl;
            }
            set => SetProperty(ref _facebookUrl, value);
        }

        public bool Favorite {
            get => _favorite;
            set => SetProperty(ref _favorite, value);
        }

        public ICommand FavoriteCommand { get; }

        public TypeOfFavorite FavoriteType {
            get => _favoriteType;
            set => SetProperty(ref _favoriteType, value);
        }

        public ICommand GameAddCommand { get; }

        /// <summary>
        /// Returns GameNode's data, caches it and marks GameDetailVisibility Visible. When the node
        /// has no data it returns the cached _gameData instead, which may hold data from an earlier
        /// read or from the setter, and marks EmptyGameDetailVisibility Visible. Getters guarded by
        /// GameDataNotNull test the node directly, so they never see that cached value.
        /// </summary>
        public GameData GameData {
            get {
                if (GameNode.GameData == null) {
                    EmptyGameDetailVisibility = Visibility.Visible;
                    return _gameData;
                }

                GameDetailVisibility = Visibility.Visible;
                _gameData = GameNode.GameData;
                return _gameData;
            }
            set => SetProperty(ref _gameData, value);
        }

        public Visibility GameDetailVisibility {
            get => _gameDetailVisibility;
            set => SetProperty(ref _gameDetailVisibility, value);
        }

        /// <summary>
        /// -1 stands for a game without GameData; because every such game has the same id,
        /// MyGameBoostEventExecute also compares titles.
        /// </summary>
        public int GameId {
            get => _gameId = GameDataNotNull() ? GameData.GameId : -1;
            set => SetProperty(ref _gameId, value);
        }

        public App GameNode { get; set; }

        /// <summary>
        /// Always the node's FriendlyName; a value set here is overwritten on the next read.
        /// </summary>
        public string GameTitle {
            get => _gameTitle = GameNode.FriendlyName;
            set => SetProperty(ref _gameTitle, value);
        }

        /// <summary>
        /// Joins the genre list with ", ", e.g. ["Action", "RPG"] gives "Action, RPG". An empty or
        /// missing list yields an empty string and leaves GenreVisibility as it was; SubGenres and
        /// Themes follow the same steps.
        /// </summary>
        public string Genres {
            get {
                var genres = GameDataNotNull() && GameData.Genres != null
                    ? GameData.Genres
                    : new List<string>();
                _genres = string.Join(COMMA_DELIMITER, genres);
                if (!string.IsNullOrEmpty(_genres)) {
                    GenreVisibility = Visibility.Visible;
                }

                return _genres;
            }
            set => SetProperty(ref _genres, value);
        }

        public Visibility GenreVisibility {
            get => _genreVisibility;
            set => SetProperty(ref _genreVisibility, value);
        }

        /// <summary>
        /// Reads go through GetBoostAllSetting and its cache; writes replace the cache, which is
        /// how BoostAllEvent updates every instance.
        /// </summary>
        public bool IsBoostAllEnabled {
            get => GetBoostAllSetting();
            set => SetProperty(ref _isBoostAllEnabled, value);
        }

        public bool IsOmenAIGlobalToggleEnabled {
            get => _isOmenAIGlobalToggleEnabled;
            private set => SetProperty(ref _isOmenAIGlobalToggleEnabled, value);
        }

        /// <summary>
        /// Writes are applied only when the value changes and IsGfnGame is false. Any other write
        /// is dropped silently, together with the write-through to GameNode and the event.
        /// </summary>
        public bool IsGameBoosterEnabled {
            get => _isGameBoosterEnabled;
            set {
                if (_isGameBoosterEnabled != value && !IsGfnGame()) {
                    SetProperty(ref _isGameBoosterEnabled, value);
                    // Updated before publishing, so the node already holds the new value when
                    // GameBoosterValueChangedEvent goes out.
                    GameNode.IsGameBoosted = IsGameBoosterEnabled;

                    if (ShouldPublishGameBoosterValueChangedEvent) {
                        _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Publish(this);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike IsGameBoosterEnabled, this writes through to GameNode on every set, even when the
        /// value is unchanged, and requires GameNode to be set.
        /// </summary>
        public bool IsOmenAIActive {
            get => _isOmenAIActive;
            set {
                SetProperty(ref _isOmenAIActive, value);
                GameNode.IsOmenAIActive = value;
            }
        }

        /// <summary>
        /// Returns an empty string without touching the stored text when the node's LastUsedDate is
        /// negative; with no GameNode the last stored text, initially empty, comes back.
        /// </summary>
        public string LastPlayedDate {
            get {
                if (GameNode != null) {
                    if (GameNode.LastUsedDate < 0) {
                        return string.Empty;
                    }

                    // Going through the setter raises PropertyChanged from inside the getter, but
                    // only when the formatted date differs, so repeated reads do not loop.
                    LastPlayedDate = DateTimeUtil.TransformTimeStamp(GameNode.LastUsedDate).ToShortDateString();
                }

                return _lastPlayedDate;
            }
            set => SetProperty(ref _lastPlayedDate, value);
        }

        public string LastPlayedLabel { get; set; }

        /// <summary>
        /// Loaded from GameNode.LastUsedDate on first read and then kept; LaunchExecute updates
        /// GameNode.LastUsedDate but not this cache, so the value only changes when it is assigned.
        /// </summary>
        public long LastUsedDateTimeStamp {
            get {
                if (_lastUsedDateTimeStamp == null) {
                    LastUsedDateTimeStamp = GameNode.LastUsedDate;
                }

                return _lastUsedDateTimeStamp.Value;
            }
            set => SetProperty(ref _lastUsedDateTimeStamp, value);
        }

        public ICommand LaunchCommand { get; }

        /// <summary>
        /// Lower-cases the launcher enum name and maps it to its localized display text through
        /// _dictionary, e.g. the key "steam" yields Resources.Steam; GameNode must be set.
        /// </summary>
        public string Library {
            get => _library = ConvertLibraryName(GameNode.Launcher.ToString().ToLowerInvariant());
            set => SetProperty(ref _library, value);
        }

        /// <summary>
        /// Builds the image path from the display text rather than the enum key, so display text T
        /// gives "../Images/Libraries/T.png"; SetLibrary also sets LibraryVisibility on each read.
        /// </summary>
        public string LibraryImageLocation {
            get => _libraryImageLocation = SetLibrary(Library);
            set => SetProperty(ref _libraryImageLocation, value);
        }

        public Visibility LibraryVisibility {
            get => _libraryVisibility;
            set => SetProperty(ref _libraryVisibility, value);
        }

        /// <summary>
        /// Only this property exposes GameData.Links; the URL properties further down do not read
        /// it.
        /// </summary>
        public IReadOnlyList<GameLink> Links {
            get => _links = GameDataNotNull() && GameData.Links != null
                ? GameData.Links
                : new List<GameLink>();
            set => SetProperty(ref _links, value);
        }

        /// <summary>
        /// Becomes true the first time any URL property is read, through CheckIfLinksSet, and
        /// nothing in the getters resets it.
        /// </summary>
        public bool LinksSet {
            get => _linksSet;
            set => SetProperty(ref _linksSet, value);
        }

        public ICommand LoadCoverArtCommand { get; }

        public long MaxUsageBarWidth {
            get => _maxUsageBarWidth;
            set => SetProperty(ref _maxUsageBarWidth, value);
        }

        public MultiPlatformGame MultiPlatform { get; set; }
        public MyGamesWidgetType MyGamesWidgetType { get; set; }

        /// <summary>
        /// Missing platform data becomes an OS with id 0 and an empty name rather than null; Region
        /// does the same.
        /// </summary>
        public OS Platform {
            get => _platform = GameDataNotNull() && GameData.Platform != null ? GameData.Platform : new OS(0, string.Empty);
            set => SetProperty(ref _platform, value);
        }

        public PlayButtonEntryPointTypes PlayClickedBy {
            get => _playClickedBy;
            set => SetProperty(ref _playClickedBy, value);
        }

        public ICommand PlayClickedByCommand { get; }

        public string Publisher {
            get {
                if (Companies.Publishers != null) {
                    var publishers = new List<string>();
                    foreach (var publisher in Companies.Publishers) {
                        publishers.Add(publisher.Name);
                    }

                    _publisher = string.Join(COMMA_DELIMITER, publishers);
                    if (!string.IsNullOrEmpty(_publisher)) {
                        PublisherVisibility = Visibility.Visible;
                    }
                }

                return _publisher;
            }
            set => SetProperty(ref _publisher, value);
        }

        public Visibility PublisherVisibility {
            get => _publisherVisibility;
            set => SetProperty(ref _publisherVisibility, value);
        }

        public Region Region {
            get => _region = GameDataNotNull() && GameData.Region != null ? GameData.Region : new Region(0, string.Empty);
            set => SetProperty(ref _region, value);
        }

        /// <summary>
        /// When GameData has a release date, this getter shows the panel and reformats the text as
        /// the current culture's short date; otherwise it returns the last stored text, initially
        /// empty.
        /// </summary>
        public string ReleaseDate {
            get {
                if (GameDataNotNull() && !string.IsNullOrEmpty(GameData.ReleaseDate)) {
                    ReleaseDateVisibility = Visibility.Visible;
                    // CreateSpecificCulture turns a neutral current culture into a specific one,
                    // so the "d" pattern has a concrete short-date format.
                    var dateTimeFormats = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.ToString()).DateTimeFormat;

                    DateTime? releaseDate = ParseDate(GameData.ReleaseDate);
                    // Parsed dates use the "d" pattern: "07-03-2015" becomes 7 March 2015 and
                    // shows as 3/7/2015 under en-US, and "2015" parses to 1 January 2015. Text
                    // matching neither format is shown unchanged.
                    _releaseDate = releaseDate?.ToString("d", dateTimeFormats) ?? GameData.ReleaseDate;
                }

                return _releaseDate;
            }
            set => SetProperty(ref _releaseDate, value);
        }

        public Visibility ReleaseDateVisibility {
            get => _releaseDateVisibility;
            set => SetProperty(ref _releaseDateVisibility, value);
        }

        public int ReleaseId {
            get => _releaseId = GameDataNotNull() ? GameData.ReleaseId : -1;
            set => SetProperty(ref _releaseId, value);
        }

        public string SubGenres {
            get {
                var subGenres = GameDataNotNull() && GameData.SubGenres != null
                    ? GameData.SubGenres
                    : new List<string>();
                _subGenres = string.Join(COMMA_DELIMITER, subGenres);
                if (!string.IsNullOrEmpty(_subGenres)) {
                    SubGenreVisibility = Visibility.Visible;
                }

                return _subGenres;
            }
            set => SetProperty(ref _subGenres, value);
        }

        public Visibility SubGenreVisibility {
            get => _subGenreVisibility;
            set => SetProperty(ref _subGenreVisibility, value);
        }

        public string Themes {
            get {
                var themes = GameDataNotNull() && GameData.Themes != null
                    ? GameData.Themes
                    : new List<string>();
                _themes = string.Join(COMMA_DELIMITER, themes);
                if (!string.IsNullOrEmpty(_themes)) {
                    ThemeVisibility = Visibility.Visible;
                }

                return _themes;
            }
            set => SetProperty(ref _themes, value);
        }

        public Visibility ThemeVisibility {
            get => _themeVisibility;
            set => SetProperty(ref _themeVisibility, value);
        }

        public ICommand TileMenuCommand { get; }

        public ICommand TileEnterCommand { get; }

        public bool TileMenuIsOpen {
            get => _tileMenuIsOpen;
            set => SetProperty(ref _tileMenuIsOpen, value);
        }

        /// <summary>
        /// Refreshed from GameNode.TotalUsageEntirely on every read through the setter, so reads
        /// may raise PropertyChanged; without a node the last stored value is kept.
        /// </summary>
        public long TotalPlayTime {
            get {
                if (GameNode != null) {
                    TotalPlayTime = GameNode.TotalUsageEntirely;
                }

                return _totalPlayTime;
            }
            set => SetProperty(ref _totalPlayTime, value);
        }

        /// <summary>
        /// CheckIfLinksSet only marks LinksSet; the URL returned is whatever was last assigned
        /// through the setter, initially empty. The other URL properties behave the same.
        /// </summary>
        public string TwitterUrl {
            get {
                CheckIfLinksSet();
                return _twitterUrl;
            }
            set => SetProperty(ref _twitterUrl, value);
        }

        public string Updated {
            get => _updated = GameDataNotNull() && !string.IsNullOrEmpty(GameData.Updated)
                ? GameData.Updated
                : string.Empty;
            set => SetProperty(ref _updated, value);
        }

        /// <summary>
        /// Seconds, going by GetUsageString. UsageString and CoverLength are computed from it, but
        /// neither raises its own change notification when Usage changes.
        /// </summary>
        public long Usage {
            get => _usage;
            set => SetProperty(ref _usage, value);
        }

        public string UsageString => GetUsageString(Usage);

        public string WebsiteUrl {
            get {
                CheckIfLinksSet();
                return _websiteUrl;
            }
            set => SetProperty(ref _websiteUrl, value);
        }

        public string WikipediaUrl {
            get {
                CheckIfLinksSet();
                return _wikipediaUrl;
            }
            set => SetProperty(ref _wikipediaUrl, value);
        }

        public string YouTubeUrl {
            get {
                CheckIfLinksSet();
                return _youTubeUrl;
            }
            set => SetProperty(ref _youTubeUrl, value);
        }

        /// <summary>
        /// Runs every listed getter on the source, with all their side effects, and hands the
        /// results to the new instance's setters; GameNode, GameData, Companies and Links are
        /// shared, not cloned. Initializers run in the order written, so GameNode is set before
        /// IsGameBoosterEnabled and IsOmenAIActive, whose setters write to the node. Copying a
        /// boosted game makes the copy's setter publish GameBoosterValueChangedEvent for the copy,
        /// unless IsGfnGame is true.
        /// </summary>
        public MyGame CreateShallowCopy() {
            return new MyGame(_eventAggregator, RegistryService, _featureToggle, ImageCacheService,
                SteamInstallerService, BoostService, OmenAIToggleHelper) {
                AppIcon = AppIcon,
                Companies = Companies,
                CoverArt = CoverArt,
                YouTubeUrl = YouTubeUrl,
                WikipediaUrl = WikipediaUrl,
                WebsiteUrl = WebsiteUrl,
                TwitterUrl = TwitterUrl,
                TotalPlayTime = TotalPlayTime,
                Themes = Themes,
                SubGenres = SubGenres,
                ReleaseId = ReleaseId,
                ReleaseDate = ReleaseDate,
                Region = Region,
                Publisher = Publisher,
                Platform = Platform,
                Links = Links,
                LibraryImageLocation = LibraryImageLocation,
                Library = Library,
                LastUsedDateTimeStamp = LastUsedDateTimeStamp,
                LastPlayedLabel = LastPlayedLabel,
                LastPlayedDate = LastPlayedDate,
                Genres = Genres,
                GameTitle = GameTitle,
                GameNode = GameNode,
                GameId = GameId,
                GameData = GameData,
                FavoriteType = FavoriteType,
                Favorite = Favorite,
                FacebookUrl = FacebookUrl,
                ESRB = ESRB,
                DownloadTime = DownloadTime,
                Developer = Developer,
                IsGameBoosterEnabled = IsGameBoosterEnabled,
                MultiPlatform = MultiPlatform,
                IsOmenAIActive = IsOmenAIActive
            };
        }

        /// <summary>
        /// Identity is GameNode's identity, so a copy from CreateShallowCopy equals its source and
        /// shares its hash code; both methods need GameNode to be set.
        /// </summary>
        public override bool Equals(object obj) {
            return obj is MyGame gme && GameNode.Equals(gme.GameNode);
        }

        /// <summary>
        /// Picks the downloaded cover when GameData names one and the cache returns a non-blank
        /// path, and AppIcon otherwise; AppIcon in turn falls back to the placeholder.
        /// </summary>
        public async Task GetCoverImageAsync() {
            // Cleared first so the previous image disappears while the download is pending.
            CoverArt = null;
            if (GameNode?.GameData != null && !string.IsNullOrWhiteSpace(GameNode.GameData.CoverImage)) {
                var coverImageUrl = GamesApiConfig.GameAssetUrl(GameNode.GameData.CoverImage);
                var coverArt = await ImageCacheService.DownloadImageAsync(coverImageUrl);

                if (!string.IsNullOrWhiteSpace(coverArt)) {
                    CoverArt = coverArt;
                } else {
                    CoverArt = AppIcon;
                }
            } else {
                CoverArt = AppIcon;
            }
        }

        public override int GetHashCode() {
            return GameNode.GetHashCode();
        }

        /// <summary>
        /// The IsGameBoosterEnabled setter uses this to ignore boost changes for these games.
        /// </summary>
        public bool IsGfnGame() => GameNode?.Launcher == LauncherPlatform.geforcenow;

        public override string ToString() {
            return GameNode != null ? GameNode.FriendlyName : base.ToString();
        }

        /// <summary>
        /// Nothing happens while Boost All is on, for uninstalled games, or for Google Play Games.
        /// With a null parameter the flag is toggled. A true or false parameter sets the flag to
        /// that value; with any other parameter the flag is left as it is, but analytics and
        /// MyGameBoostEvent still go out.
        /// </summary>
        internal void EnableBoosterCommandExecute(string obj) {
            // Reading IsBoostAllEnabled first may trigger the one-time lookup in
            // GetBoostAllSetting.
            if (!IsBoostAllEnabled && !IsGameUninstalled() && ShouldExecuteCommand()) {
                if (obj == null) {
                    IsGameBoosterEnabled = !IsGameBoosterEnabled;
                } else if (bool.TryParse(obj, out bool requested)) {
                    IsGameBoosterEnabled = requested;
                }

                // Both analytics paths run after the flag change above and report the resulting
                // state, including when the parameter left it unchanged.
                if (MyGamesWidgetType == MyGamesWidgetType.NoWidget) {
                    SendAnalyticsBoosterEvent();
                } else {
                    // Any widget type other than RecentGames is reported as Favorite; enabling
                    // from the recent widget sends WidgetEnableBoost, Recent and Widget
                    // concatenated.
                    var widgetTypeString = MyGamesWidgetType == MyGamesWidgetType.RecentGames
                        ? GameLauncherStatics.Recent
                        : GameLauncherStatics.Favorite;
                    var enableOrDisableBoostString = IsGameBoosterEnabled
                        ? GameLauncherStatics.WidgetEnableBoost
                        : GameLauncherStatics.WidgetDisableBoost;
                    GameLauncherAnalytics.TrackMyGamesWidgetEvent(
                        enableOrDisableBoostString + widgetTypeString + GameLauncherStatics.Widget,
                        GameNode.GetMetaDataId());
                }

                // Every MyGame, this one included, receives this. MyGameBoostEventExecute copies
                // the flag to other instances of the same game; for this instance the value is
                // already equal, so its setter does nothing.
                _eventAggregator.GetEvent<MyGameBoostEvent>().Publish(this);
            }
        }
        /// <summary>
        /// Names are matched case-sensitively, and Enum.TryParse also accepts numeric text, so a
        /// number parses even when no member has that value. Null or unknown text gives Unknown.
        /// </summary>
        internal void PlayClickedByExecute(string playClickedBy) {
            var result = Enum.TryParse(playClickedBy, out PlayButtonEntryPointTypes parsedEnum);
            PlayClickedBy = result ? parsedEnum : PlayButtonEntryPointTypes.Unknown;
        }

        /// <summary>
        /// Accepts only "dd-MM-yyyy" and "yyyy" in the invariant culture; any other text, including
        /// null or empty, gives null.
        /// </summary>
        private static DateTime? ParseDate(string input) {
            return DateTime.TryParseExact(
                input,
                _dateTimeFormats,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var releaseDate) ? releaseDate : default(DateTime?);
        }

        /// <summary>
        /// Writing the property replaces the cached Boost All value, so GetBoostAllSetting no
        /// longer consults BoostService afterwards.
        /// </summary>
        private void BoostAllEventExecute(bool isBoostAllEnabled) {
            IsBoostAllEnabled = isBoostAllEnabled;
        }

        /// <summary>
        /// Games without an OmenAIIteration ignore the toggle and keep the value read in the
        /// constructor.
        /// </summary>
        private void OmenAIGlobalToggleEventExecute(bool isOmenAIGlobalToggleEnabled)
        {
            if (string.IsNullOrEmpty(GameNode.OmenAIIteration))
            {
                return;
            }
            IsOmenAIGlobalToggleEnabled = isOmenAIGlobalToggleEnabled;
        }

        /// <summary>
        /// Only flips LinksSet to true on the first call; it does not fill the URL fields.
        /// </summary>
        private void CheckIfLinksSet() {
            if (!LinksSet) {
                LinksSet = true;
            }
        }

        /// <summary>
        /// This is a case-sensitive lookup on the lower-cased launcher enum text against the lower-case keys.
        /// A name without an entry becomes an empty string, which hides the library icon.
        /// </summary>
        private string ConvertLibraryName(string library) {
            return !_dictionary.TryGetValue(library, out var libName) ? string.Empty : libName;
        }

        /// <summary>
        /// Sets the node's AppType to APPTYPE_OTHER and carries the current Favorite into
        /// IsLauncherFavorite before publishing, so subscribers receive the node already updated.
        /// Skipped for googleplaygames launcher games.
        /// </summary>
        private void DeleteExecute() {
            if (ShouldExecuteCommand()) {
                TileMenuIsOpen = false;
                GameNode.AppType = App.APPTYPE_OTHER;
                GameNode.IsLauncherFavorite = Favorite;
                _eventAggregator.GetEvent<MyGameDeleteEvent>().Publish(this);
            }
        }

        /// <summary>
        /// False only for the googleplaygames launcher; the delete, favorite and boost commands
        /// check it.
        /// </summary>
        private bool ShouldExecuteCommand() {
            return GameNode.Launcher != LauncherPlatform.googleplaygames;
        }

        /// <summary>
        /// Stops the tile timer as well, so a pending recently-added clear started by
        /// TileEnterExecute is cancelled if it has not fired yet.
        /// </summary>
        private void DismissTileMenuExecute() {
            _tileTimer.Stop();
            TileMenuIsOpen = false;
        }
         
        /// <summary>
        /// The node's IsLauncherFavorite is the source: it is inverted and then copied into
        /// Favorite, so a Favorite that differs from the node is overwritten rather than toggled.
        /// </summary>
        private void FavoriteExecute() {
            if (ShouldExecuteCommand()) {
                this.LogInfo($"Game: {GameNode.FriendlyName}, GameId: {GameId}");
                TileMenuIsOpen = false;
                GameNode.IsLauncherFavorite = !GameNode.IsLauncherFavorite;
                Favorite = GameNode.IsLauncherFavorite;
                _eventAggregator.GetEvent<MyGameFavoriteEvent>().Publish(this);
            }
        }

        private bool IsGameUninstalled() {
            return GameNode.IsUninstalled;
        }

        /// <summary>
        /// Toggles AddVisiblity between Visible and Hidden; any other value, such as Collapsed,
        /// becomes Visible. The selection event is published on every call.
        /// </summary>
        private void GameAddExecute() {
            AddVisiblity = AddVisiblity == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
            _eventAggregator.GetEvent<MyGameSelectionEvent>().Publish(this);
        }

        /// <summary>
        /// Tests the node's data directly, not the cached GameData property, and yields false when
        /// GameNode itself is null.
        /// </summary>
        private bool GameDataNotNull() {
            return GameNode?.GameData != null;
        }

        /// <summary>
        /// Formats seconds as hours:minutes with at least two digits each, dropping leftover
        /// seconds: 3725 gives 62 minutes, shown as "01:02". Hours are not capped, so 360000 gives
        /// "100:00".
        /// </summary>
        private string GetUsageString(long seconds) {
            var minutes = seconds / 60;
            var hours = minutes / 60;
            var remainingMin = minutes % 60;
            return $"{hours:00}:{remainingMin:00}";
        }

        /// <summary>
        /// The service calls take no game argument; LaunchExecute sets PlatformId through
        /// SetSteamIdForService just before calling this. Unknown statuses are only logged.
        /// </summary>
        private void HandleSteamGameUninstalled() {
            var steamInstallStatus = SteamInstallerService.GetGameInstallStatus();
            switch (steamInstallStatus) {
                case GameInstallStatus.Uninstalled:
                    this.LogInfo($"{GameTitle} is uninstalled");
                    SteamInstallerService.StartOrResumeGameDownload();
                    break;
                case GameInstallStatus.InstallingInProgress:
                    this.LogInfo($"{GameTitle} is being installed");
                    SteamInstallerService.StartTimerAndStopwatch();
                    break;
                case GameInstallStatus.PausedOrInstalled:
                    this.LogInfo($"{GameTitle} is paused or installed");
                    SteamInstallerService.HandleGameMightBeInstalled();
                    break;
                default:
                    this.LogInfo($"{GameTitle} install status unknown");
                    break;
            }
        }
        private void SendInstallButtonClickedEvent(UninstalledGameLibrary uninstalledGameLibrary)
        {
            GameLauncherAnalytics.InstallButtonClicked(GameNode.GetMetaDataId(), uninstalledGameLibrary);
        }
        internal void SetSteamIdForService(string gameId) {
            SteamInstallerService.PlatformId = gameId;
        }


        /// <summary>
        /// Shows the loader at once and starts a LoaderTimer with 3 to hide it again, whatever
        /// happens next. Uninstalled games take an install path only for googleplaygames or steam
        /// launchers. Installed games are stamped and the launch event published only when
        /// FavoriteType is None; otherwise only the log lines run.
        /// </summary>
        private void LaunchExecute() {
            this.LogInfo($"{GameTitle} launch clicked");
            ShowLoader(true);
            new LoaderTimer(delegate {
                ShowLoader(false);
            }, 3).Start();
            TileMenuIsOpen = false;
            if (GameNode.IsUninstalled) {
                this.LogInfo($"{GameTitle} is not installed");
                switch (GameNode.Launcher) {
                    case LauncherPlatform.googleplaygames:
                        {
                            SendInstallButtonClickedEvent(UninstalledGameLibrary.GooglePlayGames);
                            _eventAggregator.Publish<GooglePlayGamesLaunchEvent>();
                            break;
                        }
                    case LauncherPlatform.steam:
                    {
                        SetSteamIdForService(GameNode.LauncherGameId);
                        HandleSteamGameUninstalled();
                        break;
                    }
                }
            }
            else if (FavoriteType == TypeOfFavorite.None) {
                // The node's last-used time is set to the current UTC seconds and LastPlayedDate
                // refreshed before publishing, so subscribers see the new date.
                this.LogInfo($"{GameTitle} is installed");
                GameNode.LastUsedDate = DateTimeUtil.GetCurrentSecondSinceEpochUtc();
                LastPlayedDate = DateTimeUtil.TransformTimeStamp(GameNode.LastUsedDate).ToShortDateString();
                _eventAggregator.GetEvent<MyGameLaunchEvent>().Publish(this);
                switch (MyGamesWidgetType) {
                    case MyGamesWidgetType.NoWidget:
                        break;
                    case MyGamesWidgetType.RecentGames:
                        GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.LaunchGameRecentWidget,
                            GameNode.GetMetaDataId());
                        break;
                    case MyGamesWidgetType.FavoriteGames:
                        GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.LaunchGameFavoriteWidget,
                            GameNode.GetMetaDataId());
                        break;
                }
            }

            this.LogInfo($"{GameTitle} launch finished");
        }
        
        /// <summary>
        /// Matches by GameId and FriendlyName; games without GameData share GameId -1, so for them
        /// the title alone decides. Copying the flag goes through the setter, which may publish
        /// GameBoosterValueChangedEvent for this instance.
        /// </summary>
        private void MyGameBoostEventExecute(MyGame myGame) {
            if (GameId == myGame.GameId && GameNode.FriendlyName == myGame.GameNode.FriendlyName) {
                IsGameBoosterEnabled = myGame.IsGameBoosterEnabled;
            }
        }

        /// <summary>
        /// Reads the backing field, so it reports the state after EnableBoosterCommandExecute
        /// applied its parameter; each event gets a new correlation GUID.
        /// </summary>
        private void SendAnalyticsBoosterEvent() {
            var eventCorrelationId = Guid.NewGuid().ToString();
            var boosterEventLabel = _isGameBoosterEnabled ? _boosterEnabled : _boosterDisabled;

            AnalyticsLocator.AnalyticsService.TrackEvent(eventCorrelationId, CommonLibStatics.MyGamesModule,
                boosterEventLabel, GameNode.GetMetaDataId(), 0L, false);
        }

        /// <summary>
        /// Starts from false and asks BoostService only when the feature toggle allows Boost All; a
        /// null feature toggle counts as disabled.
        /// </summary>
        private bool GetBoostAllSetting() {
            if (_isBoostAllEnabled == null) {
                _isBoostAllEnabled = false;

                if (_featureToggle?.ShouldEnableBoostAll() ?? false) {
                    _isBoostAllEnabled = BoostService.GetOrCreateBoostAllRegistryKeyValue();
                }
            }

            return _isBoostAllEnabled.Value;
        }

        private bool GetOmenAIGlobalToggleSetting()
        {
            return OmenAIToggleHelper.GetOrCreateOmenAIGlobalToggleRegistryKeyValue();
        }

        /// <summary>
        /// Collapses the library icon for empty text or text equal to NONE ignoring case; otherwise
        /// it shows the icon and returns the relative image path.
        /// </summary>
        private string SetLibrary(string library) {
            if (string.IsNullOrEmpty(library) || library.Equals(NONE, StringComparison.OrdinalIgnoreCase)) {
                LibraryVisibility = Visibility.Collapsed;
                return string.Empty;
            }

            LibraryVisibility = Visibility.Visible;
            return LIBRARY_IMAGE_LOCATION + library + PNG;
        }

        private void ShowLoader(bool show) {
            DisplayLoader = show;
        }

        /// <summary>
        /// Only recently added games start the 200 ms timer; for other games entering the tile does
        /// nothing.
        /// </summary>
        private void TileEnterExecute() {
            if (GameNode.IsRecentlyAdded) {
                _tileTimer.Start();
            }
        }

        /// <summary>
        /// Stop is needed because the timer auto-resets and would otherwise fire every 200 ms. The
        /// flag is cleared on the node before the event, so subscribers already see it cleared.
        /// </summary>
        private void OnTileTimerElapsed(object source, System.Timers.ElapsedEventArgs e) {
            _tileTimer.Stop();
            GameNode.IsRecentlyAdded = false;
            _eventAggregator.Publish<GameTileRecentlyAddedEvent, MyGame>(this);
        }

        private void TileMenuExecute() {
            TileMenuIsOpen = !TileMenuIsOpen;
        }

        private string _coverArt = string.Empty;

        private string _developer = string.Empty;

        private Visibility _developerVisibility = Visibility.Collapsed;

        private Visibility _emptyGameDetailVisibility = Visibility.Hidden;

        private string _facebookUrl = string.Empty;

        private Visibility _gameDetailVisibility = Visibility.Hidden;

        private Visibility _genreVisibility = Visibility.Collapsed;

        private string _lastPlayedDate = string.Empty;

        private string _libraryImageLocation = string.Empty;

        private Visibility _libraryVisibility = Visibility.Collapsed;

        /// <summary>
        /// Default bar width for CoverLength; with it, zero usage leaves a cover width of 328.
        /// </summary>
        private long _maxUsageBarWidth = 328;

        private string _publisher = string.Empty;

        private Visibility _publisherVisibility = Visibility.Collapsed;

        private string _releaseDate = string.Empty;

        private Visibility _releaseDateVisibility = Visibility.Collapsed;

        private Visibility _subGenreVisibility = Visibility.Collapsed;

        private Visibility _themeVisibility = Visibility.Collapsed;

        private string _twitterUrl = string.Empty;

        private string _websiteUrl = string.Empty;

        private string _wikipediaUrl = string.Empty;

        private string _youTubeUrl = string.Empty;

        private static readonly string _steamDisplay = Resources.Steam;
        private static readonly string _epicDisplay = Resources.Epic;
        private static readonly string _originDisplay = Resources.Origin;
        private static readonly string _electronicArtsDisplay = Resources.ElectronicArts;
        private static readonly string _uplayDisplay = Resources.Uplay;
        private static readonly string _noneDisplay = Resources.None;
        private static readonly string _battlenetDisplay = Resources.Battle_net;
        private static readonly string _wegameDisplay = Resources.WeGame;
        private static readonly string _utomikDisplay = Resources.Utomik;
        private static readonly string _wildTangentDisplay = Resources.WildTangent;
        private static readonly string _rockstarDisplay = Resources.Rockstar;
        private static readonly string _legacygamesDisplay = Resources.LegacyGames;
        private static readonly string _neteaseDisplay = Resources.NetEase;
        private static readonly string _gfnDisplay = Resources.GFN;
        private static readonly string _androidDisplay = Resources.Android;
        private static readonly string _googlePlayGamesDisplay = Resources.GooglePlayGames;

        /// <summary>
        /// Keys are lower-case to match the ToLowerInvariant launcher name in Library. Values are
        /// localized display text, which SetLibrary also uses as the image file name.
        /// </summary>
        private readonly Dictionary<string, string> _dictionary = new Dictionary<string, string> {
            { STEAM, _steamDisplay },
            { EPIC, _epicDisplay },
            { ORIGIN, _originDisplay },
            { ELECTRONICARTS, _electronicArtsDisplay },
            { UPLAY, _uplayDisplay },
            { BATTLENET, _battlenetDisplay },
            { WEGAME, _wegameDisplay },
            { NONE, _noneDisplay },
            { UTOMIK, _utomikDisplay },
            { WILD_TANGENT, _wildTangentDisplay },
            { ROCKSTAR, _rockstarDisplay },
            { LEGACY_GAMES, _legacygamesDisplay },
            { NETEASE_GAMES, _neteaseDisplay },
            { GFN, _gfnDisplay },
            { ANDROID, _androidDisplay },
            { GOOGLE_PLAY_GAMES, _googlePlayGamesDisplay }
        };
        private static readonly string _boosterDisabled = "BoosterDisabled";
        private static readonly string _boosterEnabled = "BoosterEnabled";

        /// <summary>
        /// The only layouts ParseDate accepts, tried in the invariant culture.
        /// </summary>
        private static readonly string[] _dateTimeFormats = new[]
        {
            "dd-MM-yyyy",
            "yyyy"
        };

        private const string COMMA_DELIMITER = ", ";

        /// <summary>
        /// Prefix and suffix of the library icon path that SetLibrary builds around the display
        /// text.
        /// </summary>
        private const string LIBRARY_IMAGE_LOCATION = "../Images/Libraries/";
        private const string PNG = ".png";

        private const string STEAM = "steam";
        private const string EPIC = "epic";
        private const string ORIGIN = "origin";
        private const string ELECTRONICARTS = "ea";
        private const string UPLAY = "uplay";
        private const string NONE = "none";
        private const string BATTLENET = "battlenet";
        private const string WEGAME = "wegame";
        private const string UTOMIK = "utomik";
        private const string WILD_TANGENT = "wildtangent";
        private const string ROCKSTAR = "rockstar";
        private const string LEGACY_GAMES = "legacygames";
        private const string NETEASE_GAMES = "netease";
        private const string GFN = "gfn";
        private const string ANDROID = "android";
        private const string BOOST_ALL = "BoostAll";
        private const string GOOGLE_PLAY_GAMES = "googleplaygames";

        /// <summary>
        /// Cover width bounds and the usage span in minutes used by CoverLength; usage of 360
        /// minutes or more fills the bar.
        /// </summary>
        private readonly double _maxCoverWidth = 400;
        private readonly double _maxUsageTime = 360;
        private readonly long _minCoverWidth = 40;

        private readonly ReleaseVersion _testReleaseVersion =
            FeatureToggle.TestReleaseVersion;
    }
}
