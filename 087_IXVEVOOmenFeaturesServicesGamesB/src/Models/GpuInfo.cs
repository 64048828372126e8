/*
 * Holds one GPU's details for the report. The model and clock speed become null when "gpu.model"
 * or "gpu.clockSpeed" is on the do-not-collect list, and Ignore then leaves them out of the JSON.
 * The driver version and available VRAM are always kept.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
  [Serializable]
  public class GpuInfo
  {
    [JsonProperty("model", NullValueHandling = NullValueHandling.Ignore)]
    public string Model { get; private set; }

    [JsonProperty("clockSpeed", NullValueHandling = NullValueHandling.Ignore)]
    public string ClockSpeed { get; private set; }

    [JsonProperty("availVRAM")]
    public string AvailVRAM { get; private set; }

    [JsonProperty("driverVer")]
    public string Driver { get; private set; }

    /// <summary>
    /// The parameter order (model, driver, clockSpeed, availVRAM) differs from the property order,
    /// so positional callers must follow this signature.
    /// </summary>
    [JsonConstructor]
    public GpuInfo(string model, string driver, string clockSpeed, string availVRAM)
    {
      this.Model = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GPU_MODEL) ? model : null;
      this.Driver = driver;
      this.ClockSpeed = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GPU_CLOCK_SPEED) ? clockSpeed : null;
      this.AvailVRAM = availVRAM;
    }
  }
}
