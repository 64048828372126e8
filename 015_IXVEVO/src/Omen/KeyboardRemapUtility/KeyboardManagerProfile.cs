using System.Text.Json.Serialization;

namespace IXVEVO.Omen.KeyboardRemapUtility
{
    /// <summary>
    /// A remap profile: single-key remaps and key-to-macro remaps, sent as JSON to the remap helper.
    /// </summary>
    public class KeyboardManagerProfile
    {
        [JsonPropertyName("remapKeys")]
        public RemapKeysDataModel RemapKeys { get; set; }

        [JsonPropertyName("remapMacros")]
        public RemapToMacros RemapMacros { get; set; }

        public KeyboardManagerProfile()
        {
            RemapKeys = new RemapKeysDataModel();
            RemapMacros = new RemapToMacros();
        }

        public string ToJsonString()
        {
            return System.Text.Json.JsonSerializer.Serialize(this);
        }

        /// <summary>
        /// Rebuilds the macro action lists, which are not part of the JSON.
        /// </summary>
        public void UpdateSpec()
        {
            RemapMacros.UpdateSpec();
        }
    }
}
