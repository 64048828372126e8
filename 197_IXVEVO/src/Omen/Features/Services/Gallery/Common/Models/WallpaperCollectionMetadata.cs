/*
 * Reads one page of image collections from the service, with a flag that says whether a further
 * page exists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class WallpaperCollectionMetadata : BaseMetadata
{
    /// <summary>
    /// The key here is snake_case "next_page", while WallpaperMetadata reads "nextPage".
    /// </summary>
    [JsonProperty("next_page")] public bool NextPage { get; set; }

    [JsonProperty("image_collections")]
    public List<WallpaperCollection> WallpaperCollections { get; set; } = new List<WallpaperCollection>();
}
