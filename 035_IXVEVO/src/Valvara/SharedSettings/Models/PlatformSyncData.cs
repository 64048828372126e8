/*
 * Per-platform sync record that round-trips through Newtonsoft JSON.
 */
using System;
using IXVEVO.Omen.SharedSettings.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.SharedSettings.Models
{
    public class PlatformSyncData
    {
        public string PlatformID { get; set; }
        public string Username { get; set; }
        public DateTime LastSyncedDate { get; set; }
        public LinkStatus Status { get; set; }
        public bool FirstSync { get; set; }

        public string ToJson()
        {
            // Any serialization exception yields null, so callers must check for null.
            try
            {
                return JsonConvert.SerializeObject(this);
            }
            catch
            {
                return null;
            }
        }

        public static PlatformSyncData TryParse(string jsonString)
        {
            // Malformed JSON or any other deserialization exception also yields null instead of
            // throwing.
            try
            {
                return JsonConvert.DeserializeObject<PlatformSyncData>(jsonString);
            }
            catch
            {
                return null;
            }
        }
    }
}
