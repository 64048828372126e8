/*
 * Describes one image in a reply that lists several images. Its JSON fields match the single-image
 * response, plus a WallpaperUploads link that lives only in memory.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class UserMultipleImageItemMetadataResponseItem
{
    [JsonProperty("tags")] public List<string> Tags { get; set; }
    
    /// <summary>
    /// JsonIgnore keeps this link out of serialization, so it must be set in code after the item is
    /// deserialized.
    /// </summary>
    [JsonIgnore]
    public WallpaperUploads WallpaperUploads { get; set; }
    /// <summary>
    /// The JSON key "id" fills ImageId.
    /// </summary>
    [JsonProperty("id")] public string ImageId { get; set; } = string.Empty;
    [JsonProperty("name")] public string Name { get; set; } = string.Empty;

    [JsonProperty("description")] public string Description { get; set; } = string.Empty;

    [JsonProperty("title")] public string Title { get; set; } = string.Empty;

    [JsonProperty("author")] public string Author { get; set; } = string.Empty;

    /// <summary>
    /// -1 remains when the reply leaves out size, width or height.
    /// </summary>
    [JsonProperty("size")] public long Size { get; set; } = -1;

    [JsonProperty("width")] public int Width { get; set; } = -1;

    [JsonProperty("height")] public int Height { get; set; } = -1;

    [JsonProperty("image_hash")] public string ImageHash { get; set; } = string.Empty;

    [JsonProperty("image_upload_url")] public string ImageUploadUrl { get; set; } = string.Empty;
}
