/*
 * Reads the reply to an upload URL request, with one item for each image that holds its id, code,
 * message and upload URL.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

public class UploadUrlResponse
{
    /// <summary>
    /// Without JsonProperty, Newtonsoft matches keys such as "images" or "message" to these names
    /// regardless of case.
    /// </summary>
    public List<UploadUrlResponseItem> Images { get; set; } = new List<UploadUrlResponseItem>();
}

public class UploadUrlResponseItem
{
    public string Message { get; set; }
    public string Code { get; set; }
    public string Id { get; set; }

    [JsonProperty("image_upload_url")]
    public string ImageUploadUrl { get; set; }
}
