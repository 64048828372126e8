/*
 * Wraps one launcher game entry (GameNode) as a WPF view model for a game library screen, exposing
 * its details, play-time figures and tile commands. Most getters rebuild their value from GameNode
 * and its GameData on every read, cache it in a backing field and, as a side effect, switch
 * matching Visibility flags to Visible. Commands change local state, write some of it back to
 * GameNode and publish Prism events through the shared event aggregator. Every instance also
 * subscribes to the per-game boost and boost-all events, so booster state spreads to all instances
 * that match a game. GameNode must be assigned before most getters are read, since they
 * dereference it, and equality and hashing both delegate to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GameLauncher.Events;
using IXVEVO.Omen.GameLauncher.Properties;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.Icons;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using GameApp = IXVEVO.Omen.GamesCommonLib.GameList.App;

namespace IXVEVO.Omen.GameLauncher.Models
{
    public class MyGame : BindableBase
    {
        /// <summary>
        /// Settings key read in SetIsBoostAllEnabled; the stored flag only counts when the feature
        /// toggle allows boost-all.
        /// </summary>
        private const string BOOST_ALL = "BoostAll";

        /// <summary>
        /// Separator for the joined lists, so ["Action", "RPG"] becomes "Action, RPG".
        /// </summary>
        private const string COMMA_DELIMITER = ", ";
        /// <summary>
        /// Launcher keys for _dictionary, matched exactly (the default comparer is case-sensitive)
        /// against GameNode.Launcher.ToString() in ConvertLibraryName.
        /// </summary>
        private const string STEAM = "steam";
        private const string EPIC = "epic";
        private const string GFN = "gfn";
        private const string ORIGIN = "origin";
        private const string UPLAY = "uplay";
        private const string BATTLENET = "battlenet";
        private const string WEGAME = "wegame";
        private const string NONE = "none";
        private const string UTOMIK = "utomik";
        private const string WILD_TANGENT = "wildtangent";
        private const string LEGACY_GAMES = "legacygames";
        private const string NETEASE_GAMES = "netease";
        /// <summary>
        /// Prefix for library badge paths; SetLibrary returns it + library + ".png", so a library
        /// value X gives "../Images/Libraries/X.png".
        /// </summary>
        private const string LIBRARY_IMAGE_LOCATION = "../Images/Libraries/";
        private const string PNG = ".png";
        private const string ROCKSTAR = "rockstar";

        /// <summary>
        /// Maps launcher keys to localized display names. It can use the static fields below
        /// because static initializers run before any instance initializer. Keys not listed resolve
        /// to an empty string in ConvertLibraryName.
        /// </summary>
        private readonly Dictionary<string, string> _dictionary = new Dictionary<string, string>
        {
            { STEAM, _steamDisplay },
            { EPIC, _epicDisplay },
            { ORIGIN, _originDisplay },
            { UPLAY, _uplayDisplay },
            { BATTLENET, _battlenetDisplay },
            { WEGAME, _wegameDisplay },
            { NONE, _noneDisplay },
            { UTOMIK, _utomikDisplay },
            { WILD_TANGENT, _wildTangentDisplay },
            { ROCKSTAR, _rockstarDisplay },
            { LEGACY_GAMES, _legacygamesDisplay },
            { NETEASE_GAMES, _neteaseDisplay },
            { GFN, _gfnDisplay }
        };

        /// <summary>
        /// Taken from Mediator.EventAggregator in the constructor; every publish and subscribe in
        /// this class goes through it.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Analytics action names chosen by SendAnalyticsBoosterEvent from the current booster
        /// state.
        /// </summary>
        private static readonly string _boosterDisabled = "BoosterDisabled";
        private static readonly string _boosterEnabled = "BoosterEnabled";

        /// <summary>
        /// Read once at type initialization, so each display name stays in the culture active at
        /// that moment for the life of the process.
        /// </summary>
        private static readonly string _steamDisplay = Resources.Steam;
        private static readonly string _epicDisplay = Resources.Epic;
        private static readonly string _gfnDisplay = Resources.GFN;
        private static readonly string _originDisplay = Resources.Origin;
        private static readonly string _uplayDisplay = Resources.Uplay;
        private static readonly string _battlenetDisplay = Resources.Battle_net;
        private static readonly string _wegameDisplay = Resources.WeGame;
        private static readonly string _noneDisplay = Resources.None;
        private static readonly string _utomikDisplay = Resources.Utomik;
        private static readonly string _wildTangentDisplay = Resources.WildTangent;
        private static readonly string _legacygamesDisplay = Resources.LegacyGames;
        private static readonly string _neteaseDisplay = Resources.NetEase;
        private static readonly string _rockstarDisplay = Resources.Rockstar;

        /// <summary>
        /// The null-conditional only covers a missing Application.Current; in that case the path is
        /// null, Uri.TryCreate fails and _defaultIconSource stays null.
        /// </summary>
        private static readonly string _appPlaceholderImgPath = Application.Current?.FindResource("AppPlaceholder").ToString();

        /// <summary>
        /// Most backing fields below are overwritten by their getters from GameNode on each read,
        /// so a value stored through a setter lasts only until the next read when GameNode has data
        /// for it.
        /// </summary>
        private GameData _gameData;
        private string _libraryImageLocation = string.Empty;
        private long _downloadTime;
        private bool _hasReward;
        private string _releaseDate = string.Empty;
        private string _coverArt = string.Empty;
        private string _websiteUrl = string.Empty;
        private string _facebookUrl = string.Empty;
        private string _twitterUrl = string.Empty;
        private string _wikipediaUrl = string.Empty;
        private string _youTubeUrl = string.Empty;
        private string _publisher = string.Empty;
        private string _developer = string.Empty;
        private string _lastPlayedDate = string.Empty;
        private bool _linksSet;
        private int _gameId, _releaseId;
        private string _gameTitle, _updated;
        private OS _platform;
        private Companies _companies;
        private List<string> _alternativeTitles;
        private ESRB _esrb;
        private Region _region;
        private List<GameLink> _links;
        private string _genres, _subGenres, _themes, _library, _appIcon;
        private string _lowerCaseName;
        /// <summary>
        /// Compared against Usage / 60 in CoverLength, so with Usage in seconds it acts as 360
        /// minutes, six hours.
        /// </summary>
        private readonly double _maxUsageTime = 360.0;
        /// <summary>
        /// Upper and lower clamps for CoverLength; _maxUsageBarWidth is the full bar width the
        /// cover is cut from.
        /// </summary>
        private readonly double _maxCoverWidth = 400.0;
        private readonly long _minCoverWidth = 40;
        private long _maxUsageBarWidth = 328;
        private long _totalPlayTime = 0;
        /// <summary>
        /// Nullable so LastUsedDateTimeStamp can tell "not loaded yet" from a stored value and
        /// fetch from GameNode only once.
        /// </summary>
        private long? _lastUsedDateTimeStamp;
        private long _usage;
        private bool _displayLoader = false;
        /// <summary>
        /// Getters in this class only ever switch these detail flags to Visible; only
        /// LibraryVisibility (in SetLibrary) and AddVisiblity (in GameAddExecute) are moved back.
        /// </summary>
        private Visibility _releaseDateVisibility = Visibility.Collapsed;
        private Visibility _genreVisibility = Visibility.Collapsed;
        private Visibility _subGenreVisibility = Visibility.Collapsed;
        private Visibility _themeVisibility = Visibility.Collapsed;
        private Visibility _publisherVisibility = Visibility.Collapsed;
        private Visibility _developerVisibility = Visibility.Collapsed;
        private Visibility _emptyGameDetailVisibility = Visibility.Hidden;
        private Visibility _gameDetailVisibility = Visibility.Hidden;
        private Visibility _libraryVisibility = Visibility.Collapsed;
        private Visibility _addVisiblity = Visibility.Hidden;
        private bool _favorite;
        /// <summary>
        /// Set once in the constructor from the placeholder resource; AppIcon falls back to it when
        /// no cached icon exists.
        /// </summary>
        private readonly Uri _defaultIconSource;
        private TypeOfFavorite _favoriteType = TypeOfFavorite.NOT_FAVORITE;
        private bool _tileMenuIsOpen;
        private bool _isGameBoosterEnabled;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IFeatureToggle _featureToggle;
        /// <summary>
        /// Snapshot of the test release version, compared in ReleaseVersionPlus2211.
        /// </summary>
        private readonly ReleaseVersion _testReleaseVersion = FeatureToggle.TestReleaseVersion;

        /// <summary>
        /// Runs the parameterless constructor first, so the copy gets its own commands and event
        /// subscriptions. Each value goes through a property setter and raises change notification.
        /// Getters that read from GameNode overwrite most copied fields on their next read anyway.
        /// </summary>
        public MyGame(MyGame game) : this()
        {
            AppIcon = game.AppIcon;
            Companies = game.Companies;
            CoverArt = game.CoverArt;
            YouTubeUrl = game.YouTubeUrl;
            WikipediaUrl = game.WikipediaUrl;
            WebsiteUrl = game.WebsiteUrl;
            TwitterUrl = game.TwitterUrl;
            TotalPlayTime = game.TotalPlayTime;
            Themes = game.Themes;
            SubGenres = game.SubGenres;
            ReleaseId = game.ReleaseId;
            ReleaseDate = game.ReleaseDate;
            Region = game.Region;
            Publisher = game.Publisher;
            Platform = game.Platform;
            LowerCaseName = game.LowerCaseName;
            Links = game.Links;
            LibraryImageLocation = game.LibraryImageLocation;
            Library = game.Library;
            LastUsedDateTimeStamp = game.LastUsedDateTimeStamp;
            LastPlayedLabel = game.LastPlayedLabel;
            LastPlayedDate = game.LastPlayedDate;
            HasReward = game.HasReward;
            Genres = game.Genres;
            GameTitle = game.GameTitle;
            // Shares the source's node object rather than cloning it, so later writes such as
            // IsGameBoosted or IsLauncherFavorite affect both instances.
            GameNode = game.GameNode;
            GameId = game.GameId;
            GameData = game.GameData;
            FavoriteType = game.FavoriteType;
            Favorite = game.Favorite;
            FacebookUrl = game.FacebookUrl;
            ESRB = game.ESRB;
            DownloadTime = game.DownloadTime;
            Developer = game.Developer;
            CoverArt = game.CoverArt;
            Companies = game.Companies;
            AppIcon = game.AppIcon;
            // Must stay after GameNode: when the value differs from the default false, the setter
            // writes GameNode.IsGameBoosted and publishes GameBoosterValueChangedEvent.
            IsGameBoosterEnabled = game.IsGameBoosterEnabled;
        }

        /// <summary>
        /// Production path that supplies a new registry and the shared toggle instance.
        /// </summary>
        public MyGame() : this(new OmenCommandCenterRegistry(), FeatureToggle.Instance)
        {
        }

        /// <summary>
        /// Takes the registry and toggle as parameters; commands, subscriptions and the icon
        /// fallback are all set up here.
        /// </summary>
        internal MyGame(
            IOmenCommandCenterRegistry omenCommandCenterRegistry, IFeatureToggle featureToggle)
        {
            _eventAggregator = Mediator.EventAggregator;
            _omenCommandCenterRegistry = omenCommandCenterRegistry;
            _featureToggle = featureToggle;

            GameAddCommand = new DelegateCommand(GameAddExecute);
            FavoriteCommand = new DelegateCommand(FavoriteExecute);
            DeleteCommand = new DelegateCommand(DeleteExecute);
            LaunchCommand = new DelegateCommand(LaunchExecute);
            RewardsCommand = new DelegateCommand(RewardsExecute);
            TileMenuCommand = new DelegateCommand(TileMenuExecute);
            DismissTileMenuCommand = new DelegateCommand(DismissTileMenuExecute);
            EnableBoosterCommand = new DelegateCommand<string>(EnableBoosterCommandExecute);
            PlayClickedByCommand = new DelegateCommand<string>(PlayClickedByExecute);
            LastPlayedLabel = Resources.LastPlayed;

            // Each instance subscribes, so a boost published by one tile reaches every instance,
            // including the publisher itself, whose handler then sees no change.
            _eventAggregator.GetEvent<MyGameBoostEvent>().Subscribe(MyGameBoostEventExecute);
            _eventAggregator.GetEvent<BoostAllEvent>().Subscribe(BoostAllEventExecute);

            // On failure the out argument is null, leaving AppIcon without a usable fallback.
            Uri.TryCreate(_appPlaceholderImgPath, UriKind.RelativeOrAbsolute, out _defaultIconSource);
            // Called last because it needs _featureToggle and _omenCommandCenterRegistry already
            // assigned.
            SetIsBoostAllEnabled();
        }

        private void SetIsBoostAllEnabled()
        {
            var isBoostAllEnabled = false;
            // The null-conditional makes a null toggle count as "disabled"; the registry is read
            // only when the toggle allows, so a stored true is ignored while the feature is off.
            if (_featureToggle?.ShouldEnableBoostAll() == true)
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(BOOST_ALL, out isBoostAllEnabled, false);
            }
            IsBoostAllEnabled = isBoostAllEnabled;
        }

        /// <summary>
        /// Mirrors the global flag only; per-game IsGameBoosterEnabled values stay as they are.
        /// </summary>
        private void BoostAllEventExecute(bool isBoostAllEnabled)
        {
            IsBoostAllEnabled = isBoostAllEnabled;
        }

        /// <summary>
        /// Matches on GameId and friendly name together. GameId is -1 for any game without
        /// GameData, so two such games are told apart by friendly name alone.
        /// </summary>
        private void MyGameBoostEventExecute(MyGame myGame)
        {
            if (GameId == myGame.GameId && GameNode.FriendlyName == myGame.GameNode.FriendlyName)
            {
                IsGameBoosterEnabled = myGame.IsGameBoosterEnabled;
            }
        }

        /// <summary>
        /// Toggles the booster value after the user performs a button click
        /// </summary>
        internal void EnableBoosterCommandExecute(string obj)
        {
            // While boost-all is active, a click does nothing: no value change, no analytics and
            // no event.
            if (!IsBoostAllEnabled)
            {
                // A parsable bool argument sets the value to the one requested. Any other
                // argument, including null, flips the value.
                IsGameBoosterEnabled = bool.TryParse(obj, out bool requested)
                    ? requested
                    : !IsGameBoosterEnabled;

                // Runs even if the parsed value matched the current one; in that case the setter
                // raised nothing but analytics and MyGameBoostEvent still go out.
                SendAnalyticsBoosterEvent();
                _eventAggregator.GetEvent<MyGameBoostEvent>().Publish(this);
            }
        }

        /// <summary>
        /// A null or unparsable argument gives Undefined; Enum.TryParse is case-sensitive here and
        /// also accepts numeric strings.
        /// </summary>
        internal void PlayClickedByExecute(string playClickedBy)
        {
            PlayClickedBy = Enum.TryParse(playClickedBy, out PlayButtonEntryPointTypes playButtonEntryPointType)
                ? playButtonEntryPointType
                : PlayButtonEntryPointTypes.Undefined;
        }

        /// <summary>
        /// A fresh GUID per event; the field is read after the setter has run, so the name reflects
        /// the new state.
        /// </summary>
        private void SendAnalyticsBoosterEvent()
        {
            var guid = Guid.NewGuid().ToString();
            var boosterEvent = _isGameBoosterEnabled ? _boosterEnabled : _boosterDisabled;
            Analytics.TrackEvent(guid, "MyGames", boosterEvent, GameTitle, 0, false);
        }

        /// <summary>
        /// Reading has side effects. With node data it sets GameDetailVisibility to Visible and
        /// caches the data. Without it, it sets EmptyGameDetailVisibility and returns whatever was
        /// last cached or assigned. GameNode itself is dereferenced without a null check.
        /// </summary>
        public GameData GameData
        {
            get
            {
                if (GameNode.GameData == null)
                {
                    EmptyGameDetailVisibility = Visibility.Visible;
                    return _gameData;
                }

                GameDetailVisibility = Visibility.Visible;
                _gameData = GameNode.GameData;
                return _gameData;
            }
            set => SetProperty(ref _gameData, value);
        }

        /// <summary>
        /// The image event is published on every assignment, even when SetProperty finds the value
        /// unchanged.
        /// </summary>
        public long DownloadTime
        {
            get => _downloadTime;
            set
            {
                SetProperty(ref _downloadTime, value);
                _eventAggregator.GetEvent<ImageDownloadedEvent>().Publish();
            }
        }

        public bool HasReward
        {
            get => _hasReward;
            set => SetProperty(ref _hasReward, value);
        }

        public bool LinksSet
        {
            get => _linksSet;
            set => SetProperty(ref _linksSet, value);
        }

        public string LibraryImageLocation
        {
            // Recomputed from Library on each read, so a value given to the setter is replaced;
            // the call also updates LibraryVisibility.
            get
            {
                _libraryImageLocation = SetLibrary(Library);
                return _libraryImageLocation;
            }
            set => SetProperty(ref _libraryImageLocation, value);
        }

        public int GameId
        {
            // -1 signals a game without GameData, a value MyGameBoostEventExecute also compares
            // on.
            get
            {
                _gameId = GameDataNotNull() ? GameData.GameId : -1;
                return _gameId;
            }
            set => SetProperty(ref _gameId, value);
        }

        public int ReleaseId
        {
            get
            {
                _releaseId = GameDataNotNull() ? GameData.ReleaseId : -1;
                return _releaseId;
            }
            set => SetProperty(ref _releaseId, value);
        }

        public string ReleaseDate
        {
            // Parses "dd-MM-yyyy" or "yyyy" and reformats as a short date in the current culture:
            // under en-US "25-12-2020" becomes "12/25/2020" and "2019" becomes "1/1/2019". An
            // unparsable string is returned as it is. Without data, the last stored value is
            // returned.
            get
            {
                if (GameDataNotNull() && !string.IsNullOrEmpty(GameData.ReleaseDate))
                {
                    ReleaseDateVisibility = Visibility.Visible;
                    var culture = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.ToString());
                    var DateTimeFormatInfo = culture.DateTimeFormat;
                    DateTime? parsedDate = ParseDate(GameData.ReleaseDate);
                    _releaseDate = parsedDate?.ToString("d", DateTimeFormatInfo) ?? GameData.ReleaseDate;
                }
                return _releaseDate;
            }
            set => SetProperty(ref _releaseDate, value);
        }

        public string GameTitle
        {
            // Both branches yield GameNode.FriendlyName, so the title comes from the node whether
            // or not GameData is present.
            get
            {
                _gameTitle = GameNode?.GameData?.GameTitle != null
                    ? GameNode.FriendlyName
                    : GameNode.FriendlyName;
                return _gameTitle;
            }
            set => SetProperty(ref _gameTitle, value);
        }

        public string CoverArt
        {
            // Uses the API asset URL for the cover image. Otherwise it falls back to _appIcon as
            // last cached by AppIcon's getter or setter, which is null until one of them has run.
            get
            {
                if (GameNode.GameData != null && !string.IsNullOrEmpty(GameNode.GameData.CoverImage))
                {
                    _coverArt = GamesApiConfig.GameAssetUrl(GameNode.GameData.CoverImage);
                }
                else
                {
                    _coverArt = string.Empty; // Image not present.
                    _coverArt = _appIcon; // Default it to the Application icon instead.
                }

                return _coverArt;
            }
            set => SetProperty(ref _coverArt, value);
        }

        public string Updated
        {
            // Empty string when data or the Updated value is missing, so bindings never get null
            // from here.
            get
            {
                _updated = GameDataNotNull() && !string.IsNullOrEmpty(GameData.Updated)
                    ? GameData.Updated
                    : string.Empty;
                return _updated;
            }
            set => SetProperty(ref _updated, value);
        }

        public OS Platform
        {
            // This and the getters below return a new empty object or list when the data lacks
            // one, so callers avoid null, but edits to that placeholder are lost on the next read.
            get
            {
                _platform = GameDataNotNull() && GameData.Platform != null
                    ? GameData.Platform
                    : new OS();
                return _platform;
            }
            set => SetProperty(ref _platform, value);
        }

        public Companies Companies
        {
            get
            {
                _companies = GameDataNotNull() && GameData.Companies != null
                    ? GameData.Companies
                    : new Companies();
                return _companies;
            }
            set => SetProperty(ref _companies, value);
        }

        private List<string> AlternativeTitles
        {
            get
            {
                _alternativeTitles =
                    GameDataNotNull() && GameData.AlternativeTitles != null
                        ? GameData.AlternativeTitles
                        : new List<string>();
                return _alternativeTitles;
            }
            set => SetProperty(ref _alternativeTitles, value);
        }

        public ESRB ESRB
        {
            get
            {
                _esrb = GameDataNotNull() && GameData.ESRB != null ? GameData.ESRB : new ESRB();
                return _esrb;
            }
            set => SetProperty(ref _esrb, value);
        }

        public Region Region
        {
            get
            {
                _region =
                    GameDataNotNull() && GameData.Region != null ? GameData.Region : new Region();
                return _region;
            }
            set => SetProperty(ref _region, value);
        }

        public List<GameLink> Links
        {
            get
            {
                _links =
                    GameDataNotNull() && GameData.Links != null ? GameData.Links : new List<GameLink>();
                return _links;
            }
            set => SetProperty(ref _links, value);
        }

        public string WebsiteUrl
        {
            // The link getters only mark LinksSet; each returns the value last assigned through
            // its setter, empty by default, because nothing here fills them from Links.
            get
            {
                CheckIfLinksSet();
                return _websiteUrl;
            }
            set => SetProperty(ref _websiteUrl, value);
        }

        public string FacebookUrl
        {
            get
            {
                CheckIfLinksSet();
                return _facebookUrl;
            }
            set => SetProperty(ref _facebookUrl, value);
        }

        public string TwitterUrl
        {
            get
            {
                CheckIfLinksSet();
                return _twitterUrl;
            }
            set => SetProperty(ref _twitterUrl, value);
        }

        public string WikipediaUrl
        {
            get
            {
                CheckIfLinksSet();
                return _wikipediaUrl;
            }
            set => SetProperty(ref _wikipediaUrl, value);
        }

        public string YouTubeUrl
        {
            get
            {
                CheckIfLinksSet();
                return _youTubeUrl;
            }
            set => SetProperty(ref _youTubeUrl, value);
        }

        public string Genres
        {
            // Joins the genre list, so ["Action", "Adventure"] becomes "Action, Adventure" and
            // GenreVisibility turns Visible. An empty list gives "" and leaves the visibility as
            // it was. SubGenres and Themes below follow the same path.
            get
            {
                List<string> genres = GameDataNotNull() && GameData.Genres != null
                    ? GameData.Genres
                    : new List<string>();
                _genres = string.Join(COMMA_DELIMITER, genres);

                if (!string.IsNullOrEmpty(_genres))
                {
                    GenreVisibility = Visibility.Visible;
                }

                return _genres;
            }
            set => SetProperty(ref _genres, value);
        }

        public string SubGenres
        {
            get
            {
                List<string> subGenres = GameDataNotNull() && GameData.SubGenres != null
                    ? GameData.SubGenres
                    : new List<string>();
                _subGenres = string.Join(COMMA_DELIMITER, subGenres);

                if (!string.IsNullOrEmpty(_subGenres))
                {
                    SubGenreVisibility = Visibility.Visible;
                }

                return _subGenres;
            }
            set => SetProperty(ref _subGenres, value);
        }

        public string Themes
        {
            get
            {
                List<string> themes = GameDataNotNull() && GameData.Themes != null
                    ? GameData.Themes
                    : new List<string>();
                _themes = string.Join(COMMA_DELIMITER, themes);

                if (!string.IsNullOrEmpty(_themes))
                {
                    ThemeVisibility = Visibility.Visible;
                }

                return _themes;
            }
            set => SetProperty(ref _themes, value);
        }

        public string Library
        {
            // Turns the launcher enum name into a localized display name, empty when unknown.
            // LibraryImageLocation then builds its image path from this display name, not from the
            // key.
            get
            {
                _library = ConvertLibraryName(GameNode.Launcher.ToString());
                return _library;
            }
            set => SetProperty(ref _library, value);
        }

        public string Publisher
        {
            get
            {
                // Reads Companies, which is never null here. A null Publishers list keeps the
                // previous _publisher; otherwise the names are joined and a non-empty result shows
                // the field.
                if (Companies.Publishers != null)
                {
                    List<string> publishers = new List<string>();
                    foreach (Company publisher in Companies.Publishers)
                    {
                        publishers.Add(publisher.Name);
                    }
                    _publisher = string.Join(COMMA_DELIMITER, publishers);

                    if (!string.IsNullOrEmpty(_publisher))
                    {
                        PublisherVisibility = Visibility.Visible;
                    }
                }
                return _publisher;
            }
            set => SetProperty(ref _publisher, value);
        }

        public string Developer
        {
            get
            {
                // Same scheme as Publisher, applied to the developer list and DeveloperVisibility.
                if (Companies.Developers != null)
                {
                    List<string> developers = new List<string>();
                    foreach (Company developer in Companies.Developers)
                    {
                        developers.Add(developer.Name);
                    }
                    _developer = string.Join(COMMA_DELIMITER, developers);

                    if (!string.IsNullOrEmpty(_developer))
                    {
                        DeveloperVisibility = Visibility.Visible;
                    }
                }
                return _developer;
            }
            set => SetProperty(ref _developer, value);
        }

        public string AppIcon
        {
            get
            {
                // A non-empty cached path for GameNode.ID wins; otherwise the placeholder URI
                // string is used. The value cached here is also the fallback for CoverArt.
                string guid = IconUtilities.GetCachedIconPathByAppId(GameNode.ID, true);
                _appIcon = string.IsNullOrEmpty(guid)
                    ? _defaultIconSource.ToString()
                    : guid;

                return _appIcon;
            }
            set => SetProperty(ref _appIcon, value);
        }

        public string LowerCaseName
        {
            get => _lowerCaseName;
            set => SetProperty(ref _lowerCaseName, value);
        }

        public long TotalPlayTime
        {
            get
            {
                // Written through the setter, so reading raises PropertyChanged when the node's
                // total has changed; without a node, the last stored total is returned.
                if (GameNode != null)
                {
                    TotalPlayTime = GameNode.TotalUsageEntirely;
                }
                return _totalPlayTime;
            }
            set => SetProperty(ref _totalPlayTime, value);
        }

        public string LastPlayedDate
        {
            get
            {
                if (GameNode != null)
                {
                    // A negative timestamp means no recorded play; it returns "" without touching
                    // the stored date.
                    if (GameNode.LastUsedDate < 0)
                    {
                        return string.Empty;
                    }
                    // Converted through DateTimeUtil and shown as a short date in the current
                    // culture, stored through the setter so bindings get notified.
                    LastPlayedDate = DateTimeUtil.TransformTimeStamp(GameNode.LastUsedDate).ToShortDateString();
                }

                return _lastPlayedDate;
            }
            set => SetProperty(ref _lastPlayedDate, value);
        }

        public long LastUsedDateTimeStamp
        {
            get
            {
                // Loaded from the node only on the first read; later changes to
                // GameNode.LastUsedDate, for example from LaunchExecute, do not reach this value
                // unless the setter is called.
                if (_lastUsedDateTimeStamp == null)
                {
                    LastUsedDateTimeStamp = GameNode.LastUsedDate;
                }

                return _lastUsedDateTimeStamp.Value;
            }
            set => SetProperty(ref _lastUsedDateTimeStamp, value);
        }

        /// <summary>
        /// Plain auto-property without change notification; the constructor fills it with the
        /// localized label.
        /// </summary>
        public string LastPlayedLabel { get; set; }

        public long MaxUsageBarWidth
        {
            get => _maxUsageBarWidth;
            set => SetProperty(ref _maxUsageBarWidth, value);
        }

        // get the remaining cover length based on usage time
        public long CoverLength
        {
            get
            {
                // Usage / 60 is integer division, so partial minutes drop. With Usage 10800 s: 180
                // / 360 = 0.5, length = 328 × 0.5 = 164, cover = 164. With Usage 0 the cover is
                // the full 328; at six hours or more it reaches 0 and is raised to 40. The 400 cap
                // only matters if MaxUsageBarWidth is set above 400.
                var usageTimePercentage = Usage / 60 / _maxUsageTime;
                usageTimePercentage = Math.Min(usageTimePercentage, 1);
                var length = MaxUsageBarWidth * usageTimePercentage;
                var coverLen = MaxUsageBarWidth - length;
                if (coverLen > _maxCoverWidth)
                {
                    coverLen = _maxCoverWidth;
                }
                if (coverLen < _minCoverWidth)
                {
                    coverLen = _minCoverWidth;
                }
                return (long)coverLen;
            }
        }

        public long Usage
        {
            get => _usage;
            set => SetProperty(ref _usage, value);
        }

        public bool DisplayLoader
        {
            get => _displayLoader;
            set => SetProperty(ref _displayLoader, value);
        }

        public bool Favorite
        {
            get => _favorite;
            set
            {
                // Change notification fires only when the value actually flips.
                if (_favorite != value)
                {
                    SetProperty(ref _favorite, value);
                }
            }
        }

        public TypeOfFavorite FavoriteType
        {
            get => _favoriteType;
            set => SetProperty(ref _favoriteType, value);
        }

        /// <summary>
        /// All commands are created in the constructor and point at the private handlers further
        /// down.
        /// </summary>
        public DelegateCommand GameAddCommand { get; set; }
        public DelegateCommand FavoriteCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand LaunchCommand { get; set; }
        public DelegateCommand RewardsCommand { get; set; }
        public DelegateCommand TileMenuCommand { get; }
        public DelegateCommand<string> EnableBoosterCommand { get; private set; }

        public DelegateCommand<string> PlayClickedByCommand { get; set; }

        public DelegateCommand DismissTileMenuCommand { get; }

        /// <summary>Visibility of the Release Date</summary>
        public Visibility ReleaseDateVisibility
        {
            get => _releaseDateVisibility;
            set => SetProperty(ref _releaseDateVisibility, value);
        }

        /// <summary> Visibility of the Genre</summary>
        public Visibility GenreVisibility
        {
            get => _genreVisibility;
            set => SetProperty(ref _genreVisibility, value);
        }

        /// <summary> Visibility of the SubGenre</summary>
        public Visibility SubGenreVisibility
        {
            get => _subGenreVisibility;
            set => SetProperty(ref _subGenreVisibility, value);
        }

        /// <summary> Visibility of the Theme</summary>
        public Visibility ThemeVisibility
        {
            get => _themeVisibility;
            set => SetProperty(ref _themeVisibility, value);
        }

        /// <summary> Visibility of the Publisher</summary>
        public Visibility PublisherVisibility
        {
            get => _publisherVisibility;
            set => SetProperty(ref _publisherVisibility, value);
        }

        /// <summary> Visibility of the Developer</summary>
        public Visibility DeveloperVisibility
        {
            get => _developerVisibility;
            set => SetProperty(ref _developerVisibility, value);
        }

        /// <summary> Visibility of the empty game details in the About Section</summary>
        public Visibility EmptyGameDetailVisibility
        {
            get
            {
                // Reading GameData here also runs its side effects, so a present GameData turns
                // GameDetailVisibility Visible before this value is returned.
                if (GameData == null)
                {
                    _emptyGameDetailVisibility = Visibility.Visible;
                }

                return _emptyGameDetailVisibility;
            }
            set => SetProperty(ref _emptyGameDetailVisibility, value);
        }

        /// <summary> Visibility of the Game Details in the About Section</summary>
        public Visibility GameDetailVisibility
        {
            get => _gameDetailVisibility;
            set => SetProperty(ref _gameDetailVisibility, value);
        }

        public Visibility LibraryVisibility
        {
            get => _libraryVisibility;
            set => SetProperty(ref _libraryVisibility, value);
        }

        public Visibility AddVisiblity
        {
            get => _addVisiblity;
            set => SetProperty(ref _addVisiblity, value);
        }

        public bool TileMenuIsOpen
        {
            get => _tileMenuIsOpen;
            set => SetProperty(ref _tileMenuIsOpen, value);
        }

        public bool IsGameBoosterEnabled
        {
            get => _isGameBoosterEnabled;
            set
            {
                // Only a real change goes on: the node's IsGameBoosted is updated and
                // GameBoosterValueChangedEvent is published. This needs GameNode to be non-null
                // whenever the value changes.
                if (_isGameBoosterEnabled != value)
                {
                    SetProperty(ref _isGameBoosterEnabled, value);
                    GameNode.IsGameBoosted = IsGameBoosterEnabled;
                    _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Publish(this);
                }
            }
        }

        public PlayButtonEntryPointTypes PlayClickedBy
        {
            // Set from PlayClickedByExecute; Undefined until a recognized entry point name
            // arrives.
            get => _playClickedBy;
            set => SetProperty(ref _playClickedBy, value);
        }

        public bool IsBoostAllEnabled
        {
            get => _isBoostAllEnabled;
            set => SetProperty(ref _isBoostAllEnabled, value);
        }

        private PlayButtonEntryPointTypes _playClickedBy = PlayButtonEntryPointTypes.Undefined;

        private bool _isBoostAllEnabled;

        /// <summary>
        /// True when the test release version is R2211 or later.
        /// </summary>
        public bool ReleaseVersionPlus2211 => _testReleaseVersion >= ReleaseVersion.R2211;

        /// <summary>
        /// Source for nearly every getter, for equality and for hashing; it must be assigned before
        /// most members are used.
        /// </summary>
        public GameApp GameNode { get; set; }

        private string ConvertLibraryName(string library)
        {
            // Unknown launcher names map to an empty string, which SetLibrary treats like "none".
            return !_dictionary.TryGetValue(library, out string displayName)
              ? string.Empty
              : displayName;
        }

        private void CheckIfLinksSet()
        {
            // Sets LinksSet once, so its change notification fires only on the first read of any
            // link URL.
            if (!LinksSet)
            {
                LinksSet = true;
            }
        }

        private string SetLibrary(string library)
        {
            // Compares the display name case-insensitively with "none"; a match or an empty name
            // collapses the badge and returns no path.
            if (string.IsNullOrEmpty(library) || library.Equals(NONE, StringComparison.OrdinalIgnoreCase))
            {
                LibraryVisibility = Visibility.Collapsed;
                return string.Empty;
            }

            LibraryVisibility = Visibility.Visible;
            return LIBRARY_IMAGE_LOCATION + library + PNG;
        }

        /// <summary>
        /// Day-month-year with dashes, or a bare year, which parses as 1 January of that year.
        /// </summary>
        private static readonly string[] _dateTimeFormats = { "dd-MM-yyyy", "yyyy" };

        private static DateTime? ParseDate(string input)
        {
            // DateTimeStyles.None rejects leading or trailing whitespace, so " 2019" falls back to
            // the raw string in ReleaseDate.
            if (!DateTime.TryParseExact(input, _dateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                return null;
            }
            return result;
        }

        private bool GameDataNotNull()
        {
            // Null-safe on GameNode as well as on its data, unlike several getters that read
            // GameNode directly.
            return GameNode?.GameData != null;
        }

        private void RewardsExecute()
        {
            // Closes the tile menu first, as every tile action here does, before tracking and
            // navigating.
            TileMenuIsOpen = false;

            // The action name is the identifier string of the ViewChallenges resource (nameof),
            // not its localized text.
            Analytics.TrackEvent(
                Guid.NewGuid().ToString(),
                "MyGames",
                nameof(Resources.ViewChallenges),
                GameNode.FriendlyName,
                0,
                false);
            // Navigate to Rewards > Challenges subview
            FeatureInitiatedNavigationEvent.Instance.Publish(
                new FeatureInitiatedNavigationEventArgs(nameof(IXVEVO.Omen.Core.Common.Source.RewardsV3), string.Empty));
        }

        private void ShowLoader(bool show)
        {
            DisplayLoader = show;
        }

        private void LaunchExecute()
        {
            // Only games whose FavoriteType is NOT_FAVORITE launch; for other types the click just
            // closes the menu.
            TileMenuIsOpen = false;
            if (FavoriteType == TypeOfFavorite.NOT_FAVORITE)
            {
                ShowLoader(true);
                // The loader stays up until the LoaderTimer callback hides it.
                LoaderTimer loaderTimer = new LoaderTimer((sender, e) => ShowLoader(false), 3);
                loaderTimer.Start();

                // Stamps the node with the current UTC epoch seconds and refreshes LastPlayedDate
                // before publishing, so launch subscribers see the updated date.
                GameNode.LastUsedDate = DateTimeUtil.GetCurrentSecondSinceEpochUtc();
                LastPlayedDate = DateTimeUtil.TransformTimeStamp(GameNode.LastUsedDate).ToShortDateString();
                _eventAggregator.GetEvent<MyGameLaunchEvent>().Publish(this);
            }
        }

        private void TileMenuExecute()
        {
            // Flips the tile menu state; DismissTileMenuExecute below always closes it.
            TileMenuIsOpen = !TileMenuIsOpen;
        }

        private void DismissTileMenuExecute()
        {
            TileMenuIsOpen = false;
        }

        public override string ToString()
        {
            // Falls back to the type name when no node is attached.
            if (GameNode != null)
            {
                return GameNode.FriendlyName;
            }

            return base.ToString();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stops the timer that raised the tick so the loader is hidden once; the cast assumes
            // a DispatcherTimer sender.
            DispatcherTimer dispatcherTimer = sender as DispatcherTimer;
            dispatcherTimer.Stop();
            ShowLoader(false);
        }

        private void DeleteExecute()
        {
            TileMenuIsOpen = false;
            // Reclassifies the node as "other" and records the favorite flag on it before
            // publishing, so delete subscribers get the updated node.
            GameNode.AppType = "other";
            GameNode.IsLauncherFavorite = Favorite;
            _eventAggregator.GetEvent<MyGameDeleteEvent>().Publish(this);
        }

        private void FavoriteExecute()
        {
            // GameId here is -1 when the game has no GameData.
            this.LogInfo($"{nameof(FavoriteExecute)}: for Game {GameNode.FriendlyName} GameId {GameId}");

            TileMenuIsOpen = false;
            // Flips the local flag and copies it to the node before publishing, so subscribers
            // read a consistent state from both.
            Favorite = !Favorite;
            GameNode.IsLauncherFavorite = Favorite;
            _eventAggregator.GetEvent<MyGameFavoriteEvent>().Publish(this);
        }

        private void GameAddExecute()
        {
            // Toggles between Visible and Hidden (a Collapsed value turns Visible) and publishes
            // the selection event on every click.
            AddVisiblity = AddVisiblity == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
            _eventAggregator.GetEvent<MyGameSelectionEvent>().Publish(this);
        }

        /// <summary>
        /// Formats the Usage in seconds to a visual friendly string (eg. 09:46)
        /// </summary>
        public string UsageString
        {
            // Recomputed on each read from Usage; no notification is raised for it when Usage
            // changes.
            get => GetUsageString(Usage);
        }

        /// <summary>
        /// Formats the input seconds to a visual friendly string (eg. 09:46)
        /// </summary>
        private string GetUsageString(long seconds)
        {
            // Seconds are cut to whole minutes and shown as hh:mm. 2700 s gives "00:45", 5860 s
            // (97 min) gives "01:37", 35160 s (586 min) gives "09:46". At 100 hours or more the
            // hour part grows to three digits, as in "100:00".
            var minutes = seconds / 60;
            string usageString;
            if (minutes < 60)
                usageString = string.Format("00:{0:00}", minutes);
            else
            {
                long hrs = minutes / 60;
                long mins = minutes % 60;
                usageString = string.Format("{0:00}:{1:00}", hrs, mins);
            }
            return usageString;
        }

        public override bool Equals(object obj)
        {
            // Equality follows GameNode, so a copy made through the copy constructor equals its
            // source.
            var that = obj as MyGame;
            if (that == null)
                return false;

            return this.GameNode.Equals(that.GameNode);
        }

        public override int GetHashCode()
        {
            // Kept consistent with Equals by hashing the same GameNode, which makes instances
            // usable as keys in hash-based collections.
            return GameNode.GetHashCode();
        }
    }
}
