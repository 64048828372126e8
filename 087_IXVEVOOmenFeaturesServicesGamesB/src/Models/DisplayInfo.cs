/*
 * Holds one display's details as report strings, with the model name set to null when the
 * do-not-collect list from the AI config contains "display.model". Both constructors apply the
 * same model filter and copy the other values unchanged, but only the second sets DevicePath.
 */
using System;
using Newtonsoft.Json;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class DisplayInfo
    {
        [JsonProperty("model", NullValueHandling = NullValueHandling.Ignore)]
        public string Model { get; private set; }
        [JsonProperty("resolution")]
        public string Resolution { get; private set; }
        [JsonProperty("refresh")]
        public string Refresh { get; private set; }
        [JsonProperty("primary")]
        public string Primary { get; private set; }
        [JsonProperty("displayConfigs")]
        public string DisplayConfigs { get; private set; }
        public string DevicePath { get; private set; }

        [JsonConstructor]
        public DisplayInfo(string model, string resolution, string refresh, string primary, string displayConfigs)
        {
            // CanCollect creates the shared helper on its first call, and that loads the list. The
            // model is kept unless the list holds the exact key "display.model".
            this.Model = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.DISPLAY_MODEL) ? model : null;
            this.Resolution = resolution;
            this.Refresh = refresh;
            this.Primary = primary;
            this.DisplayConfigs = displayConfigs;
        }

        /// <summary>
        /// JSON reading goes through the [JsonConstructor] overload, which takes no device path, so
        /// only this overload fills DevicePath.
        /// </summary>
        public DisplayInfo(string devicePath, string model, string resolution, string refresh, string primary,
            string displayConfigs)
        {
            this.DevicePath = devicePath;
            this.Model = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.DISPLAY_MODEL) ? model : null;
            this.Resolution = resolution;
            this.Refresh = refresh;
            this.Primary = primary;
            this.DisplayConfigs = displayConfigs;
        }
    }
}
