/*
 * Controls a single-zone lighting product, using the unsuffixed profile keys LightingInfo and
 * Brightness and the fixed brightness code 235. Color writes are delegated to the
 * AccessoryMonitorLightingControlModel base, while reads come only from the profile, never from
 * the display. The lighting read, the brightness calls and the reset ignore the zone argument, and
 * a reset writes to the device before overwriting both profile entries with defaults.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    /// <summary>
    /// Lighting device control for Jawa
    /// </summary>
    public class JawaLightingControlModel : AccessoryMonitorLightingControlModel
    {
        public JawaLightingControlModel(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum displayProduct)
            : base(displayProduct)
        {
        }
        #region Lighting color control

        /// <summary>
        /// Set lighting settings
        /// </summary>
        /// <param name="lightingInfo">Lighting settings</param>
        /// <returns></returns>
        public override async Task SetDisplayLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = default(LightingZone))
        {
            // The base writes to the device; afterwards the setting is stored under the single
            // LightingInfo key.
            await base.SetDisplayLightingInfo(lightingInfo, zone);
            SaveProfileData("Lighting", "LightingInfo", lightingInfo);
        }

        /// <summary>
        /// Get lighting settings
        /// </summary>
        /// <returns></returns>
        public override AccessoryMonitorLightingInfo GetDisplayLightingInfo(LightingZone zone = default(LightingZone))
        {
            var lightingInfo = MonitorStorageHelper.GetProfileValue<AccessoryMonitorLightingInfo>("Lighting", "LightingInfo", GetProfileRootName(_displayProduct));
            if (lightingInfo == null)
            {
                // Without a stored entry, the default table's Static entry is returned directly,
                // without the Clone the Ewok variant applies.
                return GetDefaultLightingInfo()[LightingMode.Static];
            }
            return lightingInfo;
        }

        #endregion

        #region Lighting brightness control

        /// <summary>
        /// Set lighting brightness
        /// </summary>
        /// <param name="brightnessLevel">Brightness level value</param>
        public override void SetLEDBrightness(BrightnessLevel brightnessLevel, LightingZone zone = default(LightingZone))
        {
            // Uses the same uint arithmetic as the Ewok variant: underlying values 0 to 3 give 2,
            // 5, 7 and 10, always written to code 235.
            var brightness = (uint)Math.Round((double)((uint)(10 * ((int)brightnessLevel + 1)) / 4u), MidpointRounding.AwayFromZero);
            SetVCPValue(235u, brightness);
            SaveProfileData("Lighting", "Brightness", brightnessLevel);
        }

        /// <summary>
        /// Get lighting brightness
        /// </summary>
        /// <returns></returns>
        public override BrightnessLevel GetLEDBrightness(LightingZone zone = default(LightingZone))
        {
            // Brightness is read only from the profile and defaults to Percent100.
            return MonitorStorageHelper.GetProfileValue<BrightnessLevel>("Lighting", "Brightness", GetProfileRootName(_displayProduct), BrightnessLevel.Percent100);
        }

        #endregion

        /// <summary>
        /// Reset to default lighting settings and brightness
        /// </summary>
        /// <param name="defaultLightingInfo">The default lighting settings</param>
        /// <returns></returns>
        public override async Task ResetDeviceToDefault(AccessoryMonitorLightingInfo defaultLightingInfo, LightingZone zone = default(LightingZone))
        {
            if(defaultLightingInfo.Mode == LightingMode.Static)
            {
                // A static default is restored by writing 255 to code 226, with no brightness
                // write to the device.
                SetVCPValue(226u, 255);
                await Task.Delay(60);
            }
            else
            {
                // Other defaults go through the virtual SetDisplayLightingInfo and
                // SetLEDBrightness with the default zone, with a 40 ms pause between the two
                // writes.
                await SetDisplayLightingInfo(defaultLightingInfo, default(LightingZone));
                await Task.Delay(40);
                SetLEDBrightness(BrightnessLevel.Percent100, default(LightingZone));
            }
            // Both profile entries are overwritten in either branch, so later reads return the
            // default setting and Percent100.
            SaveProfileData("Lighting", "LightingInfo", defaultLightingInfo);
            SaveProfileData("Lighting", "Brightness", BrightnessLevel.Percent100);
        }
    }

}
