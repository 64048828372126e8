/*
 * Turns lighting and brightness settings for a monitor or its second lighting zone into VCP writes
 * through SetVCPValue on a given display handle. SetMonitorLightingInfo gets one mode code from
 * GetCommandCode and writes it on a zone-specific VCP code. For a custom color, GetCommandCode
 * itself writes the red, green and blue channels first, then returns the 777 marker so that no
 * mode code follows. Brightness and zone sync each send a single value. The only shared state is
 * the static color list and default setting, and nothing is kept per handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;

using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode;

namespace IXVEVO.Omen.Background.EwokBg
{
    public class EwokLightingControlHelper
    {
        /// <summary>
        /// A preset's position in this list sets its mode code (index plus 0x301). Colors are
        /// matched by comparing with Color.ToString(), which gives #AARRGGBB text.
        /// </summary>
        private static List<string> _lightingColorList = new List<string>
        {
            "#FFFFFFFF",
            "#FFFF0000",
            "#FF00FF00",
            "#FF0000FF",
            "#FFF3F34E",
            "#FFBF0FFA",
            "#FF6895D1",
            "#FFFF8D3E"
        };

        /// <summary>
        /// Opaque white default whose ToString() matches the list's first entry, so GetCommandCode
        /// turns it into 0x301.
        /// </summary>
        public static AccessoryMonitorLightingInfo DefaultLightingInfo = new AccessoryMonitorLightingInfo
        {
            Mode = LightingMode.Color,
            Data = new ColorDataInfo
            {
                ColorInfo = Color.FromArgb(255, 255, 255, 255),
                IsCustomColor = false
            },
            Broadcaster = Broadcaster.None
        };

        public static void SetMonitorLightingInfo(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone, nint handle)
        {
            uint code = GetCommandCode(lightingInfo, zone, handle);
            // Any zone other than Monitor uses the second set of VCP codes.
            uint vcpCode = zone == LightingZone.Monitor ? (uint)0xE2 : (uint)0xF2;
            // 777 marks a custom color whose channels were already written, so nothing more is
            // sent.
            if (code != 777)
            {
                SetVCPValue(handle, vcpCode, code);
            }
        }

        public static void SetBrightnessLevel(BrightnessLevel level, LightingZone zone, nint handle)
        {
            uint code = 0xFE;
            if (zone == LightingZone.Monitor)
            {
                code = 0xEB;
            }
            // The integer 10*(level+1) is divided by 4.0 and rounded half away from zero, so
            // (int)level values 0, 1, 2 and 3 give 3, 5, 8 and 10.
            uint value = (uint)Math.Round(10 * ((int)level + 1) / 4.0, MidpointRounding.AwayFromZero);
            SetVCPValue(handle, code, value);
        }

        public static void SyncAllZonesSettings(OnOffSwitch status, nint handle)
        {
            // Sends the switch's enum value plus one.
            SetVCPValue(handle, 0xE6, (uint)(status + 1));
        }
        /// <summary>
        /// Returns 0 for Rainbow and for any mode or animation effect that no case matches.
        /// </summary>
        private static uint GetCommandCode(AccessoryMonitorLightingInfo lightingInfo, LightingZone zone, nint handle)
        {
            uint code = 0;
            switch (lightingInfo.Mode)
            {
                case LightingMode.Animation:
                    AnimationInfo animationData = lightingInfo.Data as AnimationInfo;
                    switch (animationData.Effect)
                    {
                        case AnimationEffect.Breathing:
                            // Speed is inverted: speed 2 gives 0x404 and speed 5 gives 0x401.
                            code = 6 - (uint)animationData.Speed + 0x400;
                            break;
                        case AnimationEffect.ColorCycle:
                            code = 0x100;
                            break;
                        case AnimationEffect.Pulse:
                            // Integer halving pairs up speeds, so speeds 2 and 3 both give 0x602.
                            code = 0x600 + ((uint)animationData.Speed / 2) + 1;
                            break;
                    }
                    break;
                case LightingMode.Color:
                    ColorDataInfo colorData = lightingInfo.Data as ColorDataInfo;
                    if (colorData.IsCustomColor)
                    {
                        // Custom colors write each channel on its own zone-specific VCP code, red,
                        // then green, then blue.
                        SetVCPValue(handle, (uint)(zone == LightingZone.Monitor ? 0xE5 : 0xFB), colorData.ColorInfo.R);
                        SetVCPValue(handle, (uint)(zone == LightingZone.Monitor ? 0xE8 : 0xFC), colorData.ColorInfo.G);
                        SetVCPValue(handle, (uint)(zone == LightingZone.Monitor ? 0xEA : 0xFD), colorData.ColorInfo.B);
                        code = 777;
                    }
                    else
                    {
                        // A color missing from the list gives index -1 and so code 0x300.
                        code = (uint)(_lightingColorList.FindIndex(str => str == colorData.ColorInfo.ToString()) + 0x300 + 1);
                    }                    
                    break;
                case LightingMode.Off:
                    code = 0x200;
                    break;
                case LightingMode.Rainbow:
                    code = 0;
                    break;
            }
            return code;
        }
    }
}
