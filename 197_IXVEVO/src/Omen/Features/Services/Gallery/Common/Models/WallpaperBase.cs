/*
 * Holds the wallpaper fields shared with the service JSON: hosts, keys, hashes, timestamps,
 * dimensions, size, likes and the owner's id. Strings default to empty and numeric fields to -1,
 * so a field the JSON leaves out can be told apart from zero. Wallpaper derives from this class
 * and exposes these fields through its repository map.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class WallpaperBase
{
    [JsonProperty("china_host")]
    public string ChinaHost { get; set; } = string.Empty;
    [JsonProperty("created_at")]

    public long CreatedAt { get; set; } = -1;
    [JsonProperty("description")]

    public string Description { get; set; } = string.Empty;
    [JsonProperty("global_host")]

    public string GlobalHost { get; set; } = string.Empty;
    [JsonProperty("height")]

    public int Height { get; set; } = -1;

    [JsonProperty("image_collection_id")]
    public string ImageCollectionId { get; set; } = string.Empty;
    /// <summary>
    /// The JSON key "image_key" fills WallpaperUrl, and "thumbnail_hash" below fills
    /// ThumbnailFileHash.
    /// </summary>
    [JsonProperty("image_key")]

    public string WallpaperUrl { get; set; } = string.Empty;
    [JsonProperty("preview_key")]

    public string PreviewKey { get; set; } = string.Empty;
    [JsonProperty("size")]

    public long Size { get; set; } = -1;
    [JsonProperty("thumbnail_hash")]

    public string ThumbnailFileHash { get; set; } = string.Empty;
    [JsonProperty("title")]

    public string Title { get; set; } = string.Empty;
    [JsonProperty("updated_at")]

    public long UpdatedAt { get; set; } = -1;
    [JsonProperty("user_id")]

    public string UserId { get; set; } = string.Empty;
    [JsonProperty("width")]

    public int Width { get; set; } = -1;

    /// <summary>
    /// This key is camelCase ("likeCount"), unlike the snake_case keys around it. LikeCount and
    /// IsUserLiked default to 0 and false, not to -1.
    /// </summary>
    [JsonProperty("likeCount")]
    public long LikeCount { get; set; }

    [JsonProperty("is_user_liked")]
    public bool IsUserLiked { get; set; }

    /// <summary>
    /// Name is virtual and has no initializer, so it stays null when the JSON has no "name".
    /// </summary>
    [JsonProperty("name")]
    public virtual string Name { get; set; }
}
