/*
 * JSON model for content metadata; the Newtonsoft attributes map the expire_time and codename
 * fields.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.Models;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

public class ContentMetadata
{

    [JsonProperty("expire_time")]
    public int ExpireTime { get; set; }

    [JsonProperty("codename")]
    public string CodeName { get; set; }
}
