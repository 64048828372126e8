/*
 * Serializable launch message whose app, sender, title and receiver ids go to JSON, while event
 * type and launch time are excluded.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Core.Common.Events
{
    [Serializable]
    public class LaunchPayload
    {
        [JsonIgnore]
        public Type EventType { get; set; }

        [JsonIgnore]
        public long LaunchTime { get; set; }

        public string AppId { get; set; }
        public string SenderId { get; set; }
        public string Title { get; set; }
        public string RecieverId { get; set; }
    }
}
