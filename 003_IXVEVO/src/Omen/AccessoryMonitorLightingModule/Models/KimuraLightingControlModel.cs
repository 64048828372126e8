/*
 * Drives lighting on a Kimura display through VCP writes. The display handle comes from the
 * helper's connected list, chosen by the base class's display index. Neither lighting write uses
 * its zone argument.
 */
using System;
using System.Threading.Tasks;

using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class KimuraLightingControlModel : AccessoryMonitorLightingControlModel
    {
        public KimuraLightingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        protected override IntPtr? GetConnectedDisplay()
        {
            // An empty list means no display is connected, so callers get null instead of a
            // handle.
            if (AccessoryDisplayHelper.Instance.ConnectedKimura_DP.Count == 0)
            {
                this.LogError("Device Do Not Available");
                return null;
            }
            return AccessoryDisplayHelper.Instance.ConnectedKimura_DP[_displayIndex];
        }

        public override async Task SetDisplayLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            var commandCode = GetCommandCode(lightingInfo);
            var vcpCode = 226u;

            // Codes are written in list order to VCP code 226. Task.Delay(0) completes at once, so
            // the writes go out back to back.
            foreach (var code in commandCode)
            {
                SetVCPValue(vcpCode, code);
                await Task.Delay(0);
            }
        }

        public override async Task ResetDeviceToDefault(AccessoryMonitorLightingInfo defaultLightingInfo, LightingZone zone = LightingZone.Bottom)
        {
            // A static default is restored with a single write of 1 to VCP code 237 instead of
            // resending its codes. Other modes resend the default info. Either way a 40 ms pause
            // follows.
            if (defaultLightingInfo.Mode == LightingMode.Static)
            {
                SetVCPValue(237u, 1u);
                await Task.Delay(40);
            }
            else
            {
                await SetDisplayLightingInfo(defaultLightingInfo);
                await Task.Delay(40);
            }

        }
    }
}
