/*
 * Describes one tracked game session for the report: the app's metadata id, friendly name, tracked
 * process, AI iteration, launch event id, and play time in minutes as text.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    class GameInfo
    {
        [JsonProperty("id")]
        public string Id { get; private set; }
        [JsonProperty("name")]
        public string Name { get; private set; }
        [JsonProperty("duration")]
        public string Duration { get; private set; }
        [JsonProperty("launchEvent")]
        public string LaunchEvent { get; private set; }
        [JsonProperty("processNameToTrack")]
        public string ProcessNameToTrack { get; private set; }
        [JsonProperty("omenAiIteration")]
        public string OmenAIIteration { get; }

        /// <summary>
        /// Minutes are formatted with three decimals and a dot in every culture. For example, 90
        /// seconds becomes "1.500".
        /// </summary>
        public GameInfo(App app, string launchEventId, TimeSpan duration) : this(app.MetadataId, app.FriendlyName, app.ProcessNameToTrack, app.OmenAIIteration, launchEventId, duration.TotalMinutes.ToString("0.000", CultureInfo.InvariantCulture)) { }

        [JsonConstructor]
        public GameInfo(string id, string name, string processNameToTrack, string omenAiIteration, string launchEventId, string duration)
        {
            this.Id = id;
            this.Name = name;
            this.ProcessNameToTrack = processNameToTrack;
            this.OmenAIIteration = omenAiIteration;
            this.LaunchEvent = launchEventId;
            // Only the exact text "0.000" becomes "0". Any session shorter than 0.0005 minutes
            // reports "0", while "1.500" is kept as is. Deserialized values pass through this rule
            // as well.
            this.Duration = duration == "0.000" ? "0" : duration;
        }
    }
}
