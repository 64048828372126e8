/*
 * Models one wallpaper in two forms: a JSON shape read from the gallery service, and a flat
 * property map for the local repository. It extends WallpaperBase, and GetProperties merges the
 * inherited fields with its own into a single map. Three SetProperty overloads (int, long, string)
 * write values back by name, and the byte[] overload does nothing. Booleans are written back
 * through the int overload, so a repository that stores them as integers can restore them.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class Wallpaper : WallpaperBase, IEntry
{
    /// <summary>
    /// Plain string constants for sort direction and status codes. Status is a string, so it is
    /// compared against these values as text.
    /// </summary>
    public static readonly string SORT_ASC = "ASC";
    public static readonly string SORT_DESC = "DESC";
    public static readonly string WALLPAPER_STATUS_IN_PROGRESS = "1";
    public static readonly string WALLPAPER_STATUS_PAUSE = "2";
    public static readonly string WALLPAPER_APPLY_DOWNLOAD_STATUS_IN_PROGRESS = "3";

    #region Graphic Project Service 2.0

    [JsonProperty("id")] public string ID { get; set; } = string.Empty;

    [JsonProperty("author")] public string Author { get; set; } = string.Empty;

    /// <summary>
    /// The JSON key "thumbnail_key" fills ThumbnailUrl, and "image_hash" below fills
    /// WallpaperFileHash, so the JSON keys and the property names differ.
    /// </summary>
    [JsonProperty("thumbnail_key")] public string ThumbnailUrl { get; set; } = string.Empty;

    [JsonProperty("image_hash")] public string WallpaperFileHash { get; set; } = string.Empty;

    [JsonProperty("download_path")] public string DownloadPath { get; set; } = string.Empty;

    /// <summary>
    /// Section starts as "GLOBAL" when the JSON does not supply one.
    /// </summary>
    [JsonProperty("section")] public string Section { get; set; } = "GLOBAL";

    [JsonProperty("state")] public string Status { get; set; } = string.Empty;

    [JsonProperty("download_path_temp")] public string DownloadPathTemp { get; set; } = string.Empty;

    [JsonProperty("game_name")] public string GameNameKey { get; set; } = string.Empty;

    [JsonProperty("tags")] public List<string> Tags { get; set; } = new List<string>();

    [JsonProperty("avatar_name")] public string AvatarName { get; set; } = string.Empty;

    #endregion

    /// <summary>
    /// DataBase property
    /// </summary>
    public bool IsUserClicked { get; set; }
    
    /// <summary>
    /// JsonIgnore keeps this flag out of the service JSON, but GetProperties still includes it, so
    /// it survives only through the repository.
    /// </summary>
    [JsonIgnore]
    public bool IsAnonymousUserLike { get; set; }
    /// <summary>
    /// Works has no JsonProperty and is absent from GetProperties. Only the long SetProperty
    /// overload sets it.
    /// </summary>
    public long Works { get; set; }
    
    /// <summary>
    /// Builds a new dictionary on each call, keyed by nameof so that the keys match the names
    /// SetProperty switches on. Works and the inherited UserId are not part of the map.
    /// </summary>
    public Dictionary<string, object>
        GetProperties()
    {
        return new Dictionary<string, object>()
        {
            { nameof(ID), ID },
            { nameof(Name), Name },
            { nameof(Title), Title },
            { nameof(Description), Description },
            { nameof(Size), Size },
            { nameof(Width), Width },
            { nameof(Height), Height },
            { nameof(Author), Author },
            { nameof(Section), Section },
            { nameof(GlobalHost), GlobalHost },
            { nameof(ChinaHost), ChinaHost },
            { nameof(ThumbnailUrl), ThumbnailUrl },
            { nameof(ThumbnailFileHash), ThumbnailFileHash },
            { nameof(WallpaperUrl), WallpaperUrl },
            { nameof(WallpaperFileHash), WallpaperFileHash },
            { nameof(DownloadPath), DownloadPath },
            { nameof(ImageCollectionId), ImageCollectionId },
            { nameof(CreatedAt), CreatedAt },
            { nameof(UpdatedAt), UpdatedAt },
            { nameof(IsUserLiked), IsUserLiked },
            { nameof(LikeCount), LikeCount },
            { nameof(PreviewKey), PreviewKey },
            { nameof(Status), Status },
            { nameof(DownloadPathTemp), DownloadPathTemp },
            { nameof(GameNameKey), GameNameKey },
            { nameof(AvatarName), AvatarName },
            { nameof(IsUserClicked), IsUserClicked },
            { nameof(IsAnonymousUserLike), IsAnonymousUserLike },
            
        };
    }

    /// <summary>
    /// Receives the int-typed fields and the three flags, where any nonzero value becomes true: 1
    /// or -1 gives true and 0 gives false. Other names are ignored.
    /// </summary>
    public void SetProperty(string propertyName, int value)
    {
        switch (propertyName)
        {
            case nameof(Width):
                Width = value;
                break;
            case nameof(Height):
                Height = value;
                break;
            case nameof(IsUserLiked):
                IsUserLiked = value != 0;
                break;
            case nameof(IsUserClicked):
                IsUserClicked = value != 0;
                break;
            case nameof(IsAnonymousUserLike):
                IsAnonymousUserLike = value != 0;
                break;
        }
    }

    /// <summary>
    /// Receives the long-typed fields: Size, the two timestamps, LikeCount and Works. A name of
    /// another type, such as Width, is ignored here and must go through the int overload.
    /// </summary>
    public void SetProperty(string propertyName, long value)
    {
        
        switch (propertyName)
        {
            case nameof(Size):
                Size = value;
                break;
            case nameof(CreatedAt):
                CreatedAt = value;
                break;
            case nameof(UpdatedAt):
                UpdatedAt = value;
                break;
            case nameof(LikeCount):
                LikeCount = value;
                break;
            case nameof(Works):
                Works = value;
                break;
        }
    }

    /// <summary>
    /// Receives every string field from both this class and WallpaperBase. Names it does not list
    /// are ignored, and a null value replaces the empty-string default.
    /// </summary>
    public void SetProperty(string propertyName, string value)
    {
        switch (propertyName)
        {
            case nameof(ID):
                ID = value;
                break;
            case nameof(Name):
                Name = value;
                break;
            case nameof(Title):
                Title = value;
                break;
            case nameof(Description):
                Description = value;
                break;
            case nameof(Author):
                Author = value;
                break;
            case nameof(ThumbnailUrl):
                ThumbnailUrl = value;
                break;
            case nameof(ThumbnailFileHash):
                ThumbnailFileHash = value;
                break;
            case nameof(WallpaperUrl):
                WallpaperUrl = value;
                break;
            case nameof(WallpaperFileHash):
                WallpaperFileHash = value;
                break;
            case nameof(DownloadPath):
                DownloadPath = value;
                break;
            case nameof(GlobalHost):
                GlobalHost = value;
                break;
            case nameof(ChinaHost):
                ChinaHost = value;
                break;
            case nameof(ImageCollectionId):
                ImageCollectionId = value;
                break;
            case nameof(PreviewKey):
                PreviewKey = value;
                break;
            case nameof(Status):
                Status = value;
                break;
            case nameof(DownloadPathTemp):
                DownloadPathTemp = value;
                break;
            case nameof(Section):
                Section = value;
                break;
            case nameof(GameNameKey):
                GameNameKey = value;
                break;
            case nameof(AvatarName):
                AvatarName = value;
                break;
        }
    }

    /// <summary>
    /// This overload does nothing, because no field is a byte array.
    /// </summary>
    public void SetProperty(string propertyName, byte[] value)
    {
    }
}
