/*
 * Holds remap shortcuts as a global list and an app-specific list, written to JSON by
 * System.Text.Json under the names "global" and "appSpecific".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IXVEVO.Omen.KeyboardRemapUtility
{
    public class ShortcutsKeyDataModel
    {
        [JsonPropertyName("global")]
        public List<KeysDataModel> GlobalRemapShortcuts { get; set; }

        [JsonPropertyName("appSpecific")]
        public List<AppSpecificKeysDataModel> AppSpecificRemapShortcuts { get; set; }
        /// <summary>
        /// Both lists start empty, not null, so a new model serializes to empty arrays and callers
        /// can add to them without checks.
        /// </summary>
        public ShortcutsKeyDataModel()
        {
            GlobalRemapShortcuts = new List<KeysDataModel>();
            AppSpecificRemapShortcuts = new List<AppSpecificKeysDataModel>();
        }

        public string ToJsonString()
        {
            return System.Text.Json.JsonSerializer.Serialize(this);
        }
    }
}
