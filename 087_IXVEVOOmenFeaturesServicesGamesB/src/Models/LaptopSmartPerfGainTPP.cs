/*
 * Carries TPP settings for serialization: an on flag, an optional slider value and a battery-drain
 * figure. The constructor stores and logs each value.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class LaptopSmartPerfGainTPP
    {
        [JsonProperty("tppOn")]
        public string TppOn { get; private set; }

        [JsonProperty("tppWSlider")]
        public int? TppWSlider { get; private set; }

        [JsonProperty("maxBatteryDrain")]
        public int MaxBatteryDrain { get; private set; }

        [JsonConstructor]
        public LaptopSmartPerfGainTPP(string tppOn, int? tppWSlider, int minBatteryDrain)
        {
            TppOn = tppOn;
            OMENEventSource.Log.Info("LaptopSmartPerfGainTPP tppOn: " + tppOn); 
            TppWSlider = tppWSlider;
            // A null slider prints as an empty string, because Nullable<int>.ToString returns ""
            // when it has no value.
            OMENEventSource.Log.Info("LaptopSmartPerfGainTPP TppWSlider: " + TppWSlider.ToString());
            // The value passed as minBatteryDrain is what MaxBatteryDrain holds and what is
            // serialized as "maxBatteryDrain".
            MaxBatteryDrain = minBatteryDrain;   
            OMENEventSource.Log.Info("LaptopSmartPerfGainTPP MaxBatteryDrain: " + MaxBatteryDrain.ToString());
        }
    }
}
