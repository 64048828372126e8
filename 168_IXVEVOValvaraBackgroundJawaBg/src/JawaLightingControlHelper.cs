/*
 * Translates accessory monitor lighting and brightness settings into VCP codes and writes them to
 * a monitor handle through MonitorVCPConfiguration. SetMonitorLightingInfo asks GetCommandCode for
 * a code to send on 0xE2. For a custom colour, GetCommandCode itself writes the red, green and
 * blue channels to 0xE5, 0xE8 and 0xEA and returns 0x308, so nothing more is sent on 0xE2. Preset
 * colours are matched by their "#AARRGGBB" text against a fixed list, and a colour's position in
 * that list sets its code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;

namespace IXVEVO.Omen.Background.JawaBg
{
    public static class JawaLightingControlHelper
    {
        /// <summary>
        /// Order matters: a colour's index plus 0x301 is its preset code, so "#FF00FF00" at index 1
        /// gives 0x302.
        /// </summary>
        private static List<string> _lightingColorList = new List<string>
        {
            "#FFFF0000",
            "#FF00FF00",
            "#FF0000FF",
            "#FFF3F34E",
            "#FFBF0FFA",
            "#FF00FFFF",
            "#FFFF8D3E",
        }; 

        /// <summary>
        /// A solid preset red sent to all broadcasters; its colour text matches the list's first
        /// entry, giving code 0x301.
        /// </summary>
        public static AccessoryMonitorLightingInfo DefaultLightingInfo = new AccessoryMonitorLightingInfo()
        {
            Mode = LightingMode.Color, Data = new ColorDataInfo() { ColorInfo = Colors.Red, IsCustomColor = false }, Broadcaster = Broadcaster.All_Broadcaster
        };

        /// <summary>
        /// 设置灯光信息
        /// </summary>
        /// <param name="lightingInfo">The lighting info.</param>
        /// <param name="handle">The handle.</param>
        public static void SetMonitorLightingInfo(AccessoryMonitorLightingInfo lightingInfo, IntPtr handle)
        {
            var code = GetCommandCode(lightingInfo, handle);
            // 0x308 marks a custom colour whose channels were already written inside
            // GetCommandCode.
            if (code != 0x308)
            {
                MonitorVCPConfiguration.SetVCPValue(handle, 0xE2U, code);
            }
        }

        /// <summary>
        /// Sets the brightness level.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="handle">The handle.</param>
        public static void SetBrightnessLevel(BrightnessLevel level, IntPtr handle)
        {
            var code = 0xEBU;
            // The division is integer arithmetic done before the cast to double, so rounding only
            // ever sees a whole number: an underlying level value of 0 gives 10/4 = 2, 1 gives 5,
            // and 2 gives 7.
            var value = (uint)Math.Round((double)(10 * ((int)level + 1) / 4), MidpointRounding.AwayFromZero);
            MonitorVCPConfiguration.SetVCPValue(handle, code, value);
        }

        /// <summary>
        /// 获取配置命令
        /// </summary>
        private static uint GetCommandCode(AccessoryMonitorLightingInfo lightingInfo, IntPtr handle)
        {
            // Modes not handled by the switch keep 0, the same code as Off.
            uint code = 0;
            switch (lightingInfo.Mode)
            {
                case LightingMode.Lighting:
                    // Data must be an AnimationInfo here; otherwise the as cast yields null and
                    // reading Effect throws.
                    AnimationInfo animationData = lightingInfo.Data as AnimationInfo;
                    if (animationData.Effect == AnimationEffect.Off)
                    {
                        code = 0x100;
                    }
                    else
                    {
                        // Speed is inverted into the low bits: a speed of 2 gives 6 - 2 + 0x400 =
                        // 0x404.
                        code = 6U - (uint)animationData.Speed +0x400;
                    }

                    break;
                case LightingMode.Color:
                    ColorDataInfo colorData = lightingInfo.Data as ColorDataInfo;
                    if (colorData.IsCustomColor)
                    {
                        MonitorVCPConfiguration.SetVCPValue(handle, 0xE5U, (uint)colorData.ColorInfo.R);
                        MonitorVCPConfiguration.SetVCPValue(handle, 0xE8U, (uint)colorData.ColorInfo.G);
                        MonitorVCPConfiguration.SetVCPValue(handle, 0xEAU, (uint)colorData.ColorInfo.B);
                        code = (uint)(0x308);
                    }
                    else
                    {
                        // Color.ToString gives "#AARRGGBB", which is matched against the list; a
                        // colour not in the list makes FindIndex return -1 and so gives 0x300.
                        code = (uint)(_lightingColorList.FindIndex(str=>str == colorData.ColorInfo.ToString()) + 0x300 + 1);
                    }

                    break;
                case LightingMode.LightOut:
                    code = 0x200;
                    break;
                case LightingMode.Off:
                    code = 0x000;
                    break;
            }

            return code;
        }
    }
}
