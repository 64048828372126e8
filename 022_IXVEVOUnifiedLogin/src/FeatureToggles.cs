/*
 * Maps two JSON fields onto public fields: a country string and an icon flag.
 */
using Newtonsoft.Json;

public class FeatureToggles
{
    [JsonProperty("Country")]
    public string Country;
    [JsonProperty("WeChatIcon")]
    public bool WeChatIcon;
}
