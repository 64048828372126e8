/*
 * Holds CPU details for JSON. The model and clock speed are blanked when
 * GamePerfDataHelper.CanCollect denies their keys, while the driver version is always kept.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [System.Serializable]
    public class CpuInfo
    {
        /// <summary>
        /// A blanked model or clock speed is null and is then omitted from the JSON.
        /// </summary>
        [JsonProperty("model", NullValueHandling = NullValueHandling.Ignore)]
        public string Model { get; private set; }

        [JsonProperty("clockSpeed", NullValueHandling = NullValueHandling.Ignore)]
        public string ClockSpeed { get; private set; }

        [JsonProperty("driverVer")]
        public string DriverVer { get; private set; }


        public CpuInfo(string model, string clockSpeed, string driverVer)
        {
            Model = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.CPU_MODEL) ? model : null;
            ClockSpeed = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.CPU_CLOCK_SPEED) ? clockSpeed : null;
            DriverVer = driverVer;
        }
    }
}
