/*
 * Builds the JSON body that requests upload URLs, as an "images" array of objects that each carry
 * only an "id".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

public class UploadUrlRequest
{
    [JsonProperty("images")]
    public List<UploadUrlRequestItem> Images { get; set; } = new List<UploadUrlRequestItem>();
}

public class UploadUrlRequestItem
{
    [JsonProperty("id")]
    public string Id { get; set; }
}
