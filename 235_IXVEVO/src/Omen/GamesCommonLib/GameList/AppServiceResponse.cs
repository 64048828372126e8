/*
 * Defines the app and game-metadata model that is exchanged as JSON through Json.NET attributes
 * and, for App, a custom converter. An App is built empty, from just an ID, or from an indexer
 * AppInfo record. Its identity for Equals and GetHashCode is the ID alone, so sets and lookups
 * treat two App objects with the same ID as one. Tracked process names live in a single
 * comma-joined string, which AddExecutableName extends and GetExecutableNames splits back into a
 * list. GameData and its small companion types mirror a nested metadata payload, GamesResponse
 * wraps a list of apps, and GfnGameData is an immutable record of name, ID, free-to-play flag and
 * ranking index.
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    /// <summary>
    /// Class that respresent the App
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(GamesCommonLib.Utils.AppConverter))]
    public sealed class App : IEquatable<App>
    {
        /// <summary>
        /// These are the two values AppType is expected to hold; the AppInfo constructor writes the
        /// same "game" text as a literal, so changing this constant alone would not change what
        /// that constructor stores.
        /// </summary>
        public static readonly string APPTYPE_GAME = "game";
        public static readonly string APPTYPE_OTHER = "other";

        /// <summary>
        /// GUID made of settings+appInfo
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// App friendly name
        /// </summary>
        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }

        /// <summary>
        /// Kind of node this app is
        /// </summary>
        [JsonProperty("nodeType", DefaultValueHandling = DefaultValueHandling.Include)]
        [JsonConverter(typeof(StringEnumConverter))]
        public NodeType NodeType { get; set; }

        /// <summary>
        /// Last launched date
        /// </summary>
        [JsonProperty("lastUsedDate")]
        public long LastUsedDate { get; set; } = -1;
        
        /// <summary>
        /// App belongs to which platform?
        /// Platform.Steam, Platform.Origin .... Platform.PC, Platform.Shortcut
        /// </summary>
        [JsonProperty("launcher", DefaultValueHandling = DefaultValueHandling.Include)]
        [JsonConverter(typeof(StringEnumConverter))]
        public Platform Launcher { get; set; }

        /// <summary>
        /// A list of the clients where this game has been favorited        
        /// </summary>
        [JsonProperty("favoriteClientList")]
        public List<string> FavoriteClientList { get; set; }

        /// <summary>
        /// Nullable backing value, kept public; null means never set and reads through
        /// IsLauncherFavorite as false.
        /// </summary>
        public bool? _isLauncherFavorite { get; set; }
        public bool IsLauncherFavorite
        {
            get { return _isLauncherFavorite ?? false; }
            set { _isLauncherFavorite = value; }
        }

        /// <summary>
        /// Same pattern as the launcher favourite: a null here reads through HasReward as false.
        /// </summary>
        public bool? _hasReward { get; set; }
        public bool HasReward
        {
            get { return _hasReward ?? false; }
            set { _hasReward = value; }
        }

        /// <summary>
        /// app type. If managed game, then App.APPTYPE_GAME . Otherwise  App.APPTYPE_OTHER
        /// </summary>
        [JsonProperty("appType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public string AppType { get; set; } = string.Empty;

        /// <summary>
        /// Same nullable pattern; GetAppFromPath sets IsUserAdded to true, so null or false marks
        /// an app that came from another source.
        /// </summary>
        public bool? _isUserAdded { get; set; }

        public bool IsUserAdded       
        {
            get { return _isUserAdded ?? false; }
            set { _isUserAdded = value; }
        }

        /// <summary>
        /// Unlike the other nullable backing values this one is private, so only IsGameBoosted can
        /// set it; null reads as false.
        /// </summary>
        private bool? _isGameBoosted { get; set; }
        public bool IsGameBoosted
        {
            get { return _isGameBoosted ?? false; }
            set { _isGameBoosted = value; }
        }

        /// <summary>
        /// Path to the executable
        /// </summary>
        public string ExecutablePath { get; set; } = string.Empty;

        /// <summary>
        /// Plain bool backing value, so unlike the nullable ones above it has no unset state and
        /// starts as false.
        /// </summary>
        private bool _isFreeToPlay { get; set; }

        public bool IsFreeToPlay
        {
            get { return _isFreeToPlay; }
            set { _isFreeToPlay = value; }
        }

        /// <summary>
        /// Dynamic value set at runtime. 
        /// </summary>
        [JsonProperty("totalUsageLast24Hrs", DefaultValueHandling = DefaultValueHandling.Include)]
        public long TotalUsageLast24Hrs { get; set; }

        /// <summary>
        /// Dynamic value set at runtime. 
        /// </summary>
        [JsonProperty("totalUsageLast7Days", DefaultValueHandling = DefaultValueHandling.Include)]
        public long TotalUsageLast7Days { get; set; }

        /// <summary>
        /// Dynamic value set at runtime. 
        /// </summary>
        [JsonProperty("totalUsageEntirely", DefaultValueHandling = DefaultValueHandling.Include)]
        public long TotalUsageEntirely { get; set; }

        /// <summary>
        /// Dynamic value set at runtime. 
        /// </summary>        
        [JsonProperty("usageHistory")]
        public List<GameUsageHistory> UsageHistory { get; set; }


        /// <summary>
        /// Is this just an executable from a launcher? (Non-BF4 game in Battle.net for instance)
        /// </summary>
        [JsonProperty("executable")]
        public string Executable { get; set; }
        

        /// <summary>
        /// Can this game be boosted? This is set at runtime. 
        /// </summary>
        [JsonProperty("blacklisted")]
        public bool Blacklisted { get; set; }

        /// <summary>
        /// Holds whatever the creator uses to start the app: the indexer's launch string, the
        /// executable path for user-added apps, or a web URL carrying the game ID for the mocked
        /// cloud games.
        /// </summary>
        public string LaunchString { get; set; } = string.Empty;

        /// <summary>
        /// Comma-separated list of process names; change it through AddExecutableName and read it
        /// through GetExecutableNames so the separator stays consistent.
        /// </summary>
        [JsonProperty("processNameToTrack")]
        public string ProcessNameToTrack { get; set; } = string.Empty;

        /// <summary>
        /// Copied from the indexer's icon path, or set to the executable path itself for apps added
        /// from a path.
        /// </summary>
        public string FullIconPath { get; set; } = string.Empty;
        /// <summary>
        /// Path to where the app is installed
        /// </summary>
        public string AppInstallPath { get; set; } = string.Empty;

        /// <summary>
        /// Id of the game from the platform it belongs to. For instance 570 if it was a Steam game
        /// </summary>
        public string AppPlatformId { get; set; } = string.Empty;

        /// <summary>
        /// Name of this app from the platform its in
        /// </summary>
        public string AppPlatform { get; set; } = string.Empty;

        /// <summary>
        /// Working dir of the app
        /// </summary>
        public string WorkingDir { get; set; } = string.Empty;

        /// <summary>
        /// Is this a popular game? This is set at runtime. 
        /// </summary>
        public int PopularGameIndex { get; set; } = 999;

        /// <summary>
        /// Stays -1 until the AppInfo constructor copies the indexer's icon modification value into
        /// it.
        /// </summary>
        public long LastModifiedDate { get; set; } = -1;

        /// <summary>
        /// Optional metadata; it is null unless something assigns it, since no constructor here
        /// sets it.
        /// </summary>
        public GameData GameData { get; set; }
        
        /// <summary>
        /// With no DefaultValue attribute, Json.NET's default handling compares against null, the
        /// string type's default, so the initial empty string is still written and only a null is
        /// left out.
        /// </summary>
        [JsonProperty("metadataId", DefaultValueHandling = DefaultValueHandling.Ignore)]

        public string MetadataId { get; set; } = string.Empty;

        /// <summary>
        /// Maps to the same "updated" key name that GameData.Updated uses.
        /// </summary>
        [JsonProperty("updated")]
        public string DataUpdated { get; set; } = string.Empty;


        /// <summary>
        /// Leaves ID empty and LastUsedDate and LastModifiedDate at -1; the object initializers in
        /// the mock provider and the collector rely on this constructor.
        /// </summary>
        public App()
        {
        }

        /// <summary>
        /// Sets only the ID, which is everything Equals and GetHashCode look at.
        /// </summary>
        public App(string id)
        {
            this.ID = id;
        }

        /// <summary>
        /// Copies indexer fields onto the app, so appInfo must not be null because its members are
        /// read unconditionally. NodeType comes from AppInfo.AppType and Launcher from
        /// AppInfo.Source, so the member names do not match one to one.
        /// </summary>
        public App(string id, AppInfo appInfo)
        {
            this.ID = id;
            this.FriendlyName = appInfo.FriendlyName;
            this.AppInstallPath = appInfo.InstallationPath;
            this.NodeType = appInfo.AppType;
            this.Launcher = appInfo.Source;
            this.AppPlatformId = appInfo.AppPlatformId;
            this.ProcessNameToTrack = appInfo.ProcessNames;
            this.LaunchString = appInfo.LaunchString;
            this.WorkingDir = appInfo.WorkingDir;
            this.LastModifiedDate = appInfo.IconLastModified;
            this.FullIconPath = appInfo.IconPath;
            this.ExecutablePath = appInfo.ExecutablePath;
            this.IsFreeToPlay = appInfo.IsFreeToPlay;
            // Only apps whose source is not custom are marked as games here; a custom-source app
            // keeps the empty AppType, while GetAppFromPath sets it explicitly.
            if (appInfo.Source != Platform.custom)
            {
                this.AppType = "game";
            }
        }

        public override bool Equals(object obj)
        {
            // The pattern match rejects null and non-App objects; anything else is compared on ID
            // only, so two apps with different names but the same ID are equal.
            return obj is App other && other.ID == this.ID;
        }

        public override int GetHashCode()
        {
            // Hashes only ID to agree with Equals; changing ID after an App is stored in a HashSet
            // or used as a dictionary key leaves it in the wrong bucket.
            return this.ID.GetHashCode();
        }

        /// <summary>
        /// Appends a process name to the comma-joined list, and the order of the checks matters.
        /// When the list is empty, exName is stored as given, even if it is null or empty, before
        /// the empty-input check is reached. Example: with the list "a", adding "b" gives "a,b",
        /// and adding "a" again leaves it unchanged.
        /// </summary>
        public void AddExecutableName(string exName)
        {
            if (string.IsNullOrEmpty(this.ProcessNameToTrack))
            {
                this.ProcessNameToTrack = exName;
                return;
            }

            if (string.IsNullOrEmpty(exName))
            {
                return;
            }

            // The test is a substring match on the whole joined string, so with "game.exe" already
            // listed, adding "game" changes nothing.
            if (!this.ProcessNameToTrack.Contains(exName))
            {
                this.ProcessNameToTrack = this.ProcessNameToTrack + "," + exName;
            }
        }


        /// <summary>
        /// Splits on commas without trimming, so "a, b" yields "a" and " b"; a null or empty list
        /// returns a new empty list, not a list holding one empty entry.
        /// </summary>
        public List<string> GetExecutableNames()
        {
            if (string.IsNullOrEmpty(this.ProcessNameToTrack))
            {
                return new List<string>();
            }

            return this.ProcessNameToTrack.Split(',').ToList();
        }

        /// <summary>
        /// This typed overload agrees with Equals(object) and compares only ID. It returns false
        /// when other is null.
        /// </summary>
        public bool Equals(App other)
        {
            return other != null && other.ID == this.ID;
        }
    }

    /// <summary>
    /// Metadata record whose snake-case JSON keys map onto PascalCase properties; the ESRB key
    /// keeps its upper case.
    /// </summary>
    [Serializable]
    public class GameData
    {
        [JsonProperty("metadataId")]
        public string MetadataId { get; set; }
        
        [JsonProperty("game_id")]
        public int GameId { get; set; }
        
        [JsonProperty("release_id")]
        public int ReleaseId { get; set; }
        
        [JsonProperty("release_date")]
        public string ReleaseDate { get; set; }
        
        [JsonProperty("title")]
        public string GameTitle { get; set; }
        
        [JsonProperty("cover_image_url")]
        public string CoverImage { get; set; }
        
        [JsonProperty("updated")]
        public string Updated { get; set; }
        
        [JsonProperty("platform")]
        public OS Platform { get; set; }
        
        [JsonProperty("companies")]
        public Companies Companies { get; set; }
        
        [JsonProperty("alternative_titles")]
        public List<string> AlternativeTitles { get; set; }
        
        [JsonProperty("ESRB")]
        public ESRB ESRB { get; set; }
        
        [JsonProperty("region")]
        public Region Region { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore means a null list is left out on write, and a JSON null leaves
        /// the property unchanged on read; the same holds for the lists below.
        /// </summary>
        [JsonProperty("screen_shots", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Screenshots { get; set; }

        [JsonProperty("screen_shots_1080", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Screenshots1080 { get; set; }

        [JsonProperty("links", NullValueHandling = NullValueHandling.Ignore)]
        public List<GameLink> Links { get; set; }
        
        [JsonProperty("reviews", NullValueHandling = NullValueHandling.Ignore)]
        public List<GameReview> Reviews { get; set; }
        
        [JsonProperty("videos", NullValueHandling = NullValueHandling.Ignore)]
        public List<GameVideo> Videos { get; set; }
        
        [JsonProperty("genre", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Genres { get; set; }
        
        [JsonProperty("sub_genre", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> SubGenres { get; set; }
        
        [JsonProperty("theme", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Themes { get; set; }
    }

    /// <summary>
    /// This class and the small classes after it are nested parts of GameData, and each one only
    /// maps JSON keys to properties.
    /// </summary>
    [Serializable]
    public class GameVideo
    {
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("info")]
        public string Info { get; set; }
    }

    /// <summary>
    /// Implementing IGameLink lets links be handled through that interface as well as through this
    /// class.
    /// </summary>
    [Serializable]
    public class GameLink : GamesCommonLib.GameList.Interfaces.IGameLink
    {
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
    }

    [Serializable]
    public class GameReview
    {
        [JsonProperty("reviewer")]
        public string Reviewer { get; set; }
        [JsonProperty("reviewer_id")]
        public string ReviewerId { get; set; }
        [JsonProperty("locality_id")]
        public string LocalityId { get; set; }
        [JsonProperty("rating")]
        public string Rating { get; set; }
        [JsonProperty("link")]
        public string Link { get; set; }
        [JsonProperty("quote")]
        public string Quote { get; set; }
    }

    [Serializable]
    public class ESRB
    {
        [JsonProperty("ratings")]
        public List<string> Ratings { get; set; }
        [JsonProperty("descriptions")]
        public List<string> Descriptions { get; set; }
    }
    
    [Serializable]
    public class Companies
    {
        [JsonProperty("publishers")]
        public List<Company> Publishers { get; set; }
        [JsonProperty("developers")]
        public List<Company> Developers { get; set; }
    }

    [Serializable]
    public class Company
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
    
    [Serializable]
    public class OS
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
    
    [Serializable]
    public class Region
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Because of the field initializers, a response without "games" deserializes to an empty list
    /// rather than null, and a response without a base URL gives an empty string.
    /// </summary>
    [Serializable]
    public class GamesResponse
    {
        [JsonProperty("gameInfoBaseUrl")]
        public string BaseUrl { get; set; } = string.Empty;

        [JsonProperty("games")]
        public List<App> GamesList { get; set; } = new List<App>();
    }

    /// <summary>
    /// One usage interval, with start and end kept as raw long timestamps.
    /// </summary>
    [Serializable]
    public class GameUsageHistory
    {
        [JsonProperty("startTimestamp")]
        public long StartTimestamp { get; set; }
        [JsonProperty("endTimestamp")]
        public long EndTimestamp { get; set; }
    }


    /// <summary>
    /// Usage figures kept as ready-made strings rather than numbers, so nothing here does
    /// arithmetic on them.
    /// </summary>
    public class GameUsageStats
    {
        public string PercentageChangeLastWeek { get; set; }
        public string TotalUsageLast24Hrs { get; set; }
        public string TotalUsageLast7Days { get; set; }
    }

    public class GfnGameData
    {
        /// <summary>
        /// Immutable once built; isFreeToPlay defaults to false and popularGameIndex to 999, the
        /// same default that App.PopularGameIndex uses.
        /// </summary>
        public GfnGameData(string gameName, string gfnGameId, bool isFreeToPlay = false, int popularGameIndex = 999)
        {
            GameName = gameName;
            GfnGameId = gfnGameId;
            PopularGameIndex = popularGameIndex;
            IsFreeToPlay = isFreeToPlay;
        }

        public string GameName { get; }

        public string GfnGameId { get;}

        public bool IsFreeToPlay { get; }

        public int PopularGameIndex { get; }
    }
}
