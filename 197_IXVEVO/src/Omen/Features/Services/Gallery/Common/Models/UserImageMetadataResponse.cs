/*
 * Reads the metadata the server returns for one image, and inherits from ErrorResponse so that a
 * single object carries either the image fields or the error.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class UserImageMetadataResponse : ErrorResponse
{
    [JsonProperty("tags")] public List<string> Tags { get; set; }

    /// <summary>
    /// The JSON key "id" fills ImageId.
    /// </summary>
    [JsonProperty("id")] public string ImageId { get; set; } = string.Empty;
    [JsonProperty("name")] public string Name { get; set; } = string.Empty;

    [JsonProperty("description")] public string Description { get; set; } = string.Empty;

    [JsonProperty("title")] public string Title { get; set; } = string.Empty;

    [JsonProperty("author")] public string Author { get; set; } = string.Empty;

    /// <summary>
    /// As in the request, -1 stays in size, width and height when the reply omits those keys.
    /// </summary>
    [JsonProperty("size")] public long Size { get; set; } = -1;

    [JsonProperty("width")] public int Width { get; set; } = -1;

    [JsonProperty("height")] public int Height { get; set; } = -1;

    [JsonProperty("image_hash")] public string ImageHash { get; set; } = string.Empty;

    [JsonProperty("image_upload_url")] public string ImageUploadUrl { get; set; } = string.Empty;
}
