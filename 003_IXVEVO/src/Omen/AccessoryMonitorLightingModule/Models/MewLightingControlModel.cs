/*
 * Adds per-zone lighting on top of the Ewok model: the Ambient zone writes to VCP code 226 and
 * every other zone to 227. Each lighting or brightness write is also saved to the profile under a
 * key for that zone.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class MewLightingControlModel : EwokLightingControlModel
    {
        public override bool OSDOpenCheckSupport => true;
        public override bool ApplyAllZonesSupport => true;

        public MewLightingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        public override async Task SetDisplayLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            var commandCode = GetCommandCode(lightingInfo, zone);
            var vcpCode = zone == LightingZone.Ambient ? 226u : 227u;

            // Codes go out in list order with 40 ms between writes. The profile is saved only
            // after the last write.
            foreach (var code in commandCode)
            {
                SetVCPValue(vcpCode, code);
                await Task.Delay(40);
            }
            var key = zone == LightingZone.Ambient ? "LightingInfoAmbient" : "LightingInfoBottom";
            SaveProfileData("Lighting", key, lightingInfo);
            // A static color is also stored in the registry under a name that ends with the zone,
            // such as LastStaticColorBottom.
            if (lightingInfo.Mode == LightingMode.Static)
            {
                var colorDataInfo = lightingInfo.Data as ColorDataInfo;
                SaveRegistryData($"LastStaticColor{zone}", colorDataInfo.GetColor().ToString());
            }
        }
        protected override List<uint> GetCommandCode(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            // The zone is ignored here, so the codes depend only on the lighting info and the
            // display product.
            return MonitorVCPConfiguration.GetLightingCommandCode(lightingInfo, _displayProduct);
        }

        public override async Task ResetDeviceToDefault(AccessoryMonitorLightingInfo defaultLightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            // A reset always ends at High brightness, which is set after a 40 ms pause that
            // follows the lighting writes.
            await SetDisplayLightingInfo(defaultLightingInfo, zone);
            await Task.Delay(40);
            SetLEDBrightness(BrightnessLevel.High, zone);
        }

        public override void SetLEDBrightness(BrightnessLevel brightnessLevel, LightingZone zone = LightingZone.Bottom)
        {
            var vcpCode = zone == LightingZone.Ambient ? 226u : 227u;
            // The level value plus one, times 2.5, is rounded away from zero and added to 0x800.
            // Value 0 gives 2.5, which rounds to 3 and is sent as 0x803. Value 3 gives 10, sent as
            // 0x80A. Banker's rounding would turn 2.5 into 2.
            var brightLevelPercent = 10.0 * (uint)((int)brightnessLevel + 1) / 4; // Low: 2.5%, Medium: 5.0%, Bright: 7.5%, High: 10.0%
            var value = 0x800u + (uint)System.Math.Round(brightLevelPercent, System.MidpointRounding.AwayFromZero);
            SetVCPValue(vcpCode, value);
            var key = zone == LightingZone.Ambient ? "BrightnessAmbient" : "BrightnessBottom";
            SaveProfileData("Lighting", key, brightnessLevel);
        }
    }
}
