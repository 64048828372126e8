/*
 * Carries the two editable fields of an image, its contest flag and title, as a JSON body.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class UserImageEditMetadataRequest
{
    [JsonProperty("is_contest")] public bool IsContest { get; set; }

    [JsonProperty("title")] public string Title { get; set; } = string.Empty;
}
