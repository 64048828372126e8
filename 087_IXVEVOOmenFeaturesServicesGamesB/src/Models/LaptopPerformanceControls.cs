/*
 * Groups a laptop's power mode, thermal control and smart performance TPP settings for the report.
 * The settings-based constructor builds each part from the two settings objects. Only the power
 * mode depends on which view is targeted.
 */
namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
  using IXVEVO.Omen.Core.Common.PowerControl.Enum;
  using Newtonsoft.Json;

  public class LaptopPerformanceControls
  {
    [JsonProperty("laptopPowerMode")]
    public LaptopPowerMode LaptopPowerMode { get; private set; }

    [JsonProperty("laptopThermalControl")]
    public LaptopThermalControl LaptopThermalControl { get; private set; }

    [JsonProperty("laptopSmartPerfGainTPP")]
    public LaptopSmartPerfGainTPP LaptopSmartPerfGainTPP { get; private set; }

    /// <summary>
    /// The JSON constructor stores the three parts as given.
    /// </summary>
    [JsonConstructor]
    public LaptopPerformanceControls(LaptopPowerMode laptoPowerMode, LaptopThermalControl laptopThermalControl, LaptopSmartPerfGainTPP laptopSmartPerfGainTPP)

    {
      this.LaptopPowerMode = laptoPowerMode;
      this.LaptopThermalControl = laptopThermalControl;
      this.LaptopSmartPerfGainTPP = laptopSmartPerfGainTPP;
    }

    public LaptopPerformanceControls(PerformanceControlSettings currentLaptopSettings, PerformanceControlSettingsV1 currentLaptopSettingsV1)
    {
      // The mode comes from currentLaptopSettings only when the target view is exactly
      // "PerformanceControl". Any other value, including null, takes the V1 mode.
      this.LaptopPowerMode = new LaptopPowerMode(IXVEVO.Omen.Core.Model.Device.Models.PerformanceControlHelper.PerformanceControlTargetView == "PerformanceControl" ? currentLaptopSettings.Mode : currentLaptopSettingsV1.Mode);
      // Thermal control receives both settings objects and chooses between them itself.
      this.LaptopThermalControl = new LaptopThermalControl(currentLaptopSettings, currentLaptopSettingsV1);
      // TPP data comes only from the V1 settings, with the mode passed as its ToString text
      // together with the offset and the minimum battery value.
      this.LaptopSmartPerfGainTPP = new LaptopSmartPerfGainTPP(currentLaptopSettingsV1.PerformanceModeTppMode.ToString(), currentLaptopSettingsV1.PerformanceModeTppOffset, currentLaptopSettingsV1.PerformanceModeMinimumBatteryValue);

    }
  }
}
