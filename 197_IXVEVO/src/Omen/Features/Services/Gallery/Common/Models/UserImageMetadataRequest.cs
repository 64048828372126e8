/*
 * Builds the JSON body that describes one image being uploaded: tags, contest flag, names, text
 * fields, size, dimensions, hash and upload URL. Every string defaults to empty and every number
 * to -1, so unset fields are still sent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class UserImageMetadataRequest
{
    /// <summary>
    /// Tags has no initializer, so it stays null until a caller assigns a list.
    /// </summary>
    [JsonProperty("tags")] public List<string> Tags { get; set; }

    [JsonProperty("is_contest")] public bool IsContest { get; set; }
    [JsonProperty("name")] public string Name { get; set; } = string.Empty;
    [JsonProperty("game_name")] public string GameName { get; set; } = string.Empty;

    [JsonProperty("description")] public string Description { get; set; } = string.Empty;

    [JsonProperty("title")] public string Title { get; set; } = string.Empty;

    [JsonProperty("author")] public string Author { get; set; } = string.Empty;

    /// <summary>
    /// -1 marks size, width and height as not yet known, which keeps them apart from a real zero.
    /// </summary>
    [JsonProperty("size")] public long Size { get; set; } = -1;

    [JsonProperty("width")] public int Width { get; set; } = -1;

    [JsonProperty("height")] public int Height { get; set; } = -1;

    [JsonProperty("image_hash")] public string ImageHash { get; set; } = string.Empty;

    [JsonProperty("image_upload_url")] public string ImageUploadUrl { get; set; } = string.Empty;
}
