/*
 * Holds one field-level error entry from a JSON error body, with every string defaulting to empty
 * when its key is absent.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class SubErrorResponse
{
    [JsonProperty("field")] public string Field { get; set; } = string.Empty;

    [JsonProperty("code")] public string Code { get; set; } = string.Empty;

    [JsonProperty("rejectedValue")] public string RejectedValue { get; set; } = string.Empty;

    /// <summary>
    /// The JSON key "message" lands in SubMessage, not in a property named Message.
    /// </summary>
    [JsonProperty("message")] public string SubMessage { get; set; } = string.Empty;
}
