/*
 * Extends the key remap record with the application it applies to, stored in JSON as "targetApp",
 * and compares two records field by field with exact, case-sensitive ordinal matching.
 */
using System;
using System.Text.Json.Serialization;

namespace IXVEVO.Omen.KeyboardRemapUtility {

    public class AppSpecificKeysDataModel : KeysDataModel
    {
        [JsonPropertyName("targetApp")]
        public string TargetApp { get; set; }

        /// <summary>
        /// Equal only when the original keys, the new keys and the target app all match. A null
        /// argument throws ArgumentNullException.
        /// </summary>
        public bool Compare(AppSpecificKeysDataModel arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            return this.OriginalKeys.Equals(arg.OriginalKeys, StringComparison.Ordinal) && this.NewRemapKeys.Equals(arg.NewRemapKeys, StringComparison.Ordinal) && this.TargetApp.Equals(arg.TargetApp, StringComparison.Ordinal);
        }
    }
}
