/*
 * Reads one page of wallpapers from the service, with a "nextPage" flag for paging.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class WallpaperMetadata : BaseMetadata
{
    [JsonProperty("nextPage")] public bool NextPage { get; set; }

    [JsonProperty("wallpapers")] public List<Wallpaper> Wallpapers { get; set; } = new List<Wallpaper>();
}
