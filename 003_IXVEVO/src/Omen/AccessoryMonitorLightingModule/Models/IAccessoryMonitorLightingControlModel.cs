/*
 * Declares the operations a monitor lighting model exposes: reading and writing lighting info and
 * LED brightness per zone, resetting a zone to a supplied default, reading a custom color, and
 * listing default lighting info for each mode. Every zone parameter defaults to Bottom, so callers
 * that omit it address the bottom zone.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{

    public interface IAccessoryMonitorLightingControlModel : IAccessoryMonitorBaseModel
    {
        AccessoryMonitorLightingInfo GetDisplayLightingInfo(LightingZone zone = LightingZone.Bottom);
        Task SetDisplayLightingInfo(AccessoryMonitorLightingInfo info, LightingZone zone = LightingZone.Bottom);
        SolidColorBrush GetCustomColor();
        Task ResetDeviceToDefault(AccessoryMonitorLightingInfo defaultInfo, LightingZone zone = LightingZone.Bottom);

        void SetLEDBrightness(BrightnessLevel brightnessLevel, LightingZone zone = LightingZone.Bottom);

        BrightnessLevel GetLEDBrightness(LightingZone zone = LightingZone.Bottom);

        Dictionary<LightingMode, AccessoryMonitorLightingInfo> GetDefaultLightingInfo();
    }
}
