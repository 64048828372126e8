/*
 * Defines App, the bindable record for one game or program, whose JSON form goes through
 * AppConverter, plus GameAdditionalInformation, which carries a single free-to-play flag. An App
 * is filled either from an indexer AppInfo by its third constructor or set field by field. Its
 * tracked process names live in one comma-separated string, which AddExecutableName appends to and
 * GetExecutableNames splits. Several flags keep nullable backing values that read as false until
 * they are set. Identity rests on ID: hashing uses ID alone, while Equals also compares name,
 * executable and game id.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using global::IXVEVO.Omen.Core.Common.Extensions;
using global::IXVEVO.Omen.Core.Model.AppIndexer.Models;
using global::IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using global::IXVEVO.Omen.Features.Services.Games.Common.Utils;
using Newtonsoft.Json;
using Prism.Mvvm;

/// <summary>
/// Object to maintain a full app list
/// </summary>
[Serializable]
[JsonConverter(typeof(AppConverter))]
public sealed class App : BindableBase, IEquatable<App>
{
    [JsonProperty("friendlyName")]
    public string FriendlyName { get; set; }

    /// <summary>
    /// DefaultValueHandling.Include writes the enum even when it holds its default value, and
    /// StringEnumConverter writes it by name rather than by number.
    /// </summary>
    [JsonProperty("nodeType", DefaultValueHandling = DefaultValueHandling.Include)]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public NodeType NodeType { get; set; }

    [JsonProperty("launcher", DefaultValueHandling = DefaultValueHandling.Include)]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public Platform Launcher { get; set; }

    // favorite launchers
    [JsonProperty("favoriteClientList")]
    public List<string> FavoriteClientList { get; set; }

    [JsonProperty("launcherGameId")]
    public string LauncherGameId { get; set; } = string.Empty;

    private bool _notPresentOnSystem = false;
    /// <summary>
    /// SyncAppLists sets this to true on stored non-GeForce NOW apps that were not found in the
    /// freshly collected list.
    /// </summary>
    public bool NotPresentOnSystem
    {
        get => this._notPresentOnSystem;
        set => _notPresentOnSystem = value;
    }

    /// <summary>
    /// Public nullable backing value; null means unknown and reads through IsLauncherFavorite as
    /// false.
    /// </summary>
    public bool? _isLauncherFavorite { get; set; }
    
    public bool IsLauncherFavorite
    {
        get
        {
            if (_isLauncherFavorite == null)
                return false;
            else
                return _isLauncherFavorite.Value;
        }
        set
        {
            _isLauncherFavorite = value;
        }
    }
    //Null if not known, indicates that user added the entry manually to list
    public bool? _isUserAdded { get; set; }

    /// <summary>
    /// Null reads as false. GetAppFromPath sets it to true, and SyncAppLists keeps a user-added app
    /// out of the sync while its LaunchString file exists.
    /// </summary>
    public bool IsUserAdded
    {
        get
        {
            if (_isUserAdded == null)
                return false;
            else
                return _isUserAdded.Value;
        }
        set
        {
            _isUserAdded = value;
        }
    }

    private bool? _isGameBoosted { get; set; }
    public bool IsGameBoosted
    {
        get
        {
            if (_isGameBoosted == null)
                return false;
            else
                return _isGameBoosted.Value;
        }
        set
        {
            _isGameBoosted = value;
        }
    }

    private bool _isFreeToPlay { get; set; }
    public bool IsFreeToPlay
    {
        get => _isFreeToPlay;
        set => _isFreeToPlay = value;
    }

    /// <summary>
    /// Starts at 999 until an index is assigned.
    /// </summary>
    private int _popularGameIndex { get; set; } = 999;
    public int PopularGameIndex
    {
        get => this._popularGameIndex;
        set => this._popularGameIndex = value;
    }

    private string _appInstallPath = string.Empty;
    public string AppInstallPath
    {
        get => _appInstallPath;
        set => _appInstallPath = value?.Replace("//", "\\\\");
    }

    public bool IsUninstalled { get; set; }
    public string AppPlatformId { get; set; } = string.Empty;
    public string AppPlatform { get; set; } = string.Empty;

    /// <summary>
    /// Data used to display user data
    /// </summary>
    [JsonProperty("totalUsageLast24Hrs", DefaultValueHandling = DefaultValueHandling.Include)]
    public long TotalUsageLast24Hrs { get; set; }

    [JsonProperty("totalUsageLast7Days", DefaultValueHandling = DefaultValueHandling.Include)]
    public long TotalUsageLast7Days { get; set; }

    [JsonProperty("totalUsageEntirely", DefaultValueHandling = DefaultValueHandling.Include)]
    public long TotalUsageEntirely { get; set; }

    public string WorkingDir { get; set; } = string.Empty;

    /// <summary>
    /// Metadata on the usage of this game per-day basis
    /// </summary>
    [JsonProperty("usageHistory")]
    public List<GameUsageHistory> UsageHistory { get; set; }
    /// <summary>
    /// Defaults to -1 until set; the third constructor copies the indexer's icon last-modified
    /// value into it.
    /// </summary>
    public long LastModifiedDate { get; set; } = -1;

    /// <summary>
    /// -1 means no date is recorded; SyncAppLists keeps the larger of the local and stored values,
    /// so any real date replaces -1.
    /// </summary>
    [JsonProperty("lastUsedDate")]
    public long LastUsedDate { get; set; } = -1;

    //hash of process path
    [JsonProperty("id")]
    public string ID { get; set; } = string.Empty;

    //user suppled path to exe
    [JsonProperty("executable")]
    public string Executable { get; set; }

    //comma separated processes
    [JsonProperty("processNameToTrack")]
    public string ProcessNameToTrack { get; set; } = string.Empty;

    [JsonProperty("gameProcessName")]
    public string GameProcessName { get; set; } = string.Empty;

    [JsonProperty("blacklisted")]
    public bool Blacklisted { get; set; }

    [JsonProperty("metadataId", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string MetadataId { get; set; } = string.Empty;

    // when we last updated this guy
    [JsonProperty("updated")]
    public string DataUpdated { get; set; } = string.Empty;

    [JsonProperty("extendedData")]
    public List<GameExtendedData> ExtendedData { get; set; }
    /// <summary>
    /// Appends a process name to the comma-separated list, so "a.exe" followed by "b.exe" gives
    /// "a.exe,b.exe". When the list is empty, the argument is stored as given, even if it is null
    /// or empty. Otherwise empty names are ignored, and the duplicate check is a substring match
    /// over the whole string, so a name already contained in an existing entry is not appended.
    /// </summary>
    public void AddExecutableName(string exName)
    {
        if (string.IsNullOrEmpty(this.ProcessNameToTrack))
        {
            this.ProcessNameToTrack = exName;
        }
        else
        {
            if (!string.IsNullOrEmpty(exName) && !this.ProcessNameToTrack.Contains(exName))
            {
                this.ProcessNameToTrack = this.ProcessNameToTrack + "," + exName;
            }
        }
    }

    /// <summary>
    /// Splits on commas without trimming; a null or empty list gives a new empty list, so callers
    /// never receive null.
    /// </summary>
    public List<string> GetExecutableNames()
    {
        if (!string.IsNullOrEmpty(this.ProcessNameToTrack))
        {
            return this.ProcessNameToTrack.Split(',').ToList();
        }
        else
        {
            return new List<string>();
        }
    }

    /// <summary>
    /// Null values are left out when writing; the property starts as an empty array, so it is
    /// non-null unless something assigns null.
    /// </summary>
    [JsonProperty("game_config_path", NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<string> ConfigFilePaths { get; set; } = Array.Empty<string>();

    [JsonProperty("omen_iteration_times", NullValueHandling = NullValueHandling.Ignore)]
    public IDictionary<string, DateTime> OmenIterationTimes { get; set; } = new Dictionary<string, DateTime>();

    [JsonProperty("omen_ai_iteration", NullValueHandling = NullValueHandling.Ignore)]
    public string OmenAIIteration
    {
        get;
        set;
    }

    public GameData GameData { get; set; }

    private DateTime _addedDate = new();
    public DateTime AddedDate
    {
        get => _addedDate;
        set => _addedDate = value;
    }

    private bool _isRecentlyAdded;
    public bool IsRecentlyAdded
    {
        get => _isRecentlyAdded;
        // SetProperty stores the value and raises a change notification only when it differs, so
        // bindings see this flag change, unlike the plain setters above.
        set => SetProperty(ref _isRecentlyAdded, value);
    }

    private bool _isOmenAIActive;
    public bool IsOmenAIActive
    {
        get => _isOmenAIActive;
        set => SetProperty(ref _isOmenAIActive, value);
    }

    /// <summary>
    /// With DefaultValue("") and DefaultValueHandling.Ignore, an empty AppType is left out of the
    /// written JSON.
    /// </summary>
    [DefaultValue("")]
    [JsonProperty("appType", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string AppType { get; set; } = string.Empty;

    public string ExecutablePath { get; set; } = string.Empty;

    public string LaunchString { get; set; } = string.Empty;
    public string FullIconPath { get; set; } = string.Empty;

    /// <summary>
    /// Values stored in AppType: the third constructor sets "game" for non-custom sources, and
    /// GameListService fills "other" for any app still lacking a type.
    /// </summary>
    public static readonly string APPTYPE_GAME = "game";
    public static readonly string APPTYPE_OTHER = "other";

    private string _averageFPS;
    private string _calculatedAverageFPS;
    private int _targetFPS;
    /// <summary>
    /// Keeps the raw text and exposes a cached, rounded-up whole number, so "59.2" reads as "60".
    /// The cache is built lazily on the first read and cleared only when SetProperty reports a
    /// changed value. Text that fails double.TryParse reads as empty and is parsed again on each
    /// read.
    /// </summary>
    public string AverageFPS
    {
        get
        {
            if (string.IsNullOrEmpty(_calculatedAverageFPS) && !string.IsNullOrEmpty(_averageFPS))
            {
                if (double.TryParse(_averageFPS, out var avgFps))
                {
                    _calculatedAverageFPS = Math.Ceiling(avgFps).ToString();
                }
            }

            return _calculatedAverageFPS ?? string.Empty;
        }
        set
        {
            if (SetProperty(ref _averageFPS, value))
            {
                _calculatedAverageFPS = null;
            }
        }
    }

    public int TargetFPS
    {
        get => _targetFPS;
        set => SetProperty(ref _targetFPS, value);
    }

    public App() { }

    public App(string id) { ID = id; }

    /// <summary>
    /// Copies the indexer's fields, passing the install path through the AppInstallPath setter.
    /// AppType is set to "game" only for non-custom sources, which leaves custom entries empty so
    /// later steps can fill them.
    /// </summary>
    public App(string id, AppInfo appInfo)
    {
        ID = id;
        FriendlyName = appInfo.FriendlyName;
        AppInstallPath = appInfo.InstallationPath;
        NodeType = appInfo.AppType;
        Launcher = appInfo.Source;
        AppPlatformId = appInfo.AppPlatformId;
        ProcessNameToTrack = appInfo.ProcessNames;
        LaunchString = appInfo.LaunchString;
        WorkingDir = appInfo.WorkingDir;
        LastModifiedDate = appInfo.IconLastModified;
        FullIconPath = appInfo.IconPath;
        ExecutablePath = appInfo.ExecutablePath;
        IsFreeToPlay = appInfo.IsFreeToPlay;

        if (appInfo.Source != Platform.custom)
        {
            AppType = APPTYPE_GAME;
        }
    }

    /// <summary>
    /// Hashes ID alone; apps that are equal always share an ID, so this agrees with Equals.
    /// </summary>
    public override int GetHashCode() { return ID.GetHashCode(); }

    /// <summary>
    /// Apps match when ID, FriendlyName and Executable agree and both GameData game ids are equal;
    /// a missing GameData on both sides counts as equal.
    /// </summary>
    public bool Equals(App other)
    {
        return ID.Equals(other.ID) 
               && FriendlyName == other.FriendlyName 
               && Executable == other.Executable
               && GameData?.GameId == other.GameData?.GameId;
    }

    /// <summary>
    /// Falls back to FriendlyName, and logs an error, when no MetadataId is stored.
    /// </summary>
    public string GetMetaDataId()
    {
        if (string.IsNullOrEmpty(MetadataId))
        {
            this.LogError($"game {FriendlyName} metadataId is null or empty");
            return FriendlyName;
        }
        return MetadataId;
    }

    /// <summary>
    /// A GeForce NOW app gets GFNGameTag appended to its metadata id, and a Google Play Games app
    /// gets its own tag; any other launcher leaves the id unchanged.
    /// </summary>
    public string GetMetaDataIdAndLauncherTag()
    {
        var launcher = string.Empty;
        switch (Launcher)
        {
            case Platform.geforcenow:
                launcher = GamesCommonLibStatics.GFNGameTag;
                break;
            case Platform.googleplaygames:
                launcher = GamesCommonLibStatics.GooglePlayGamesGameTag;
                break;
        }
        return GetMetaDataId() + launcher;
    }
}

/// <summary>
/// Holds the freeToPlay JSON flag.
/// </summary>
[Serializable]
public class GameAdditionalInformation
{
    [JsonProperty("freeToPlay")]
    public bool FreeToPlay { get; set; }
}
