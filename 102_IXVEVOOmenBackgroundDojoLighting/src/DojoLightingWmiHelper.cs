/*
 * Sends lighting commands to a BIOS light bar through a shared OmenHsaClient, packing colours,
 * brightness and animation settings into four-byte packets. Every write passes through
 * BiosLightBarWmiCmd_Set, which logs the packet and forwards it under 0x20008 with a command type:
 * 0x05 for one zone's colour, 0x07 for brightness and 0x09 for mode and effect. Reads go through
 * BiosLightBarWmiCmd_Get with command type 4. The higher-level methods chain these calls in
 * sequence, for example mode, then brightness, then four zone colours for a static colour. All
 * members are static, so every caller shares the one client.
 */
using IXVEVO.Omen.Background.DojoLightingBg.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using LedRunSpeed = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed;

namespace IXVEVO.Omen.Background.DojoLightingBg
{
    /// <summary>
    /// 提供与 BIOS LightBar 相关的方法和功能。
    /// </summary>
    public class DojoLightingWmiHelper
    {
        /// <summary>
        /// Single client shared by every static method in this class; all reads and writes go
        /// through it.
        /// </summary>
        private static readonly OmenHsaClient _hsaClient = new OmenHsaClient();

        private static readonly Dictionary<LedRunSpeed, byte> _breathingTimeInterval = new Dictionary<LedRunSpeed, byte>()
        {
            { LedRunSpeed.Slow,10},
            { LedRunSpeed.Medium, 5 },
            { LedRunSpeed.Fast, 2 }
        };
        private static readonly Dictionary<LedRunSpeed, byte> _colorCycleTimeInterval = new Dictionary<LedRunSpeed, byte>()
        {
            { LedRunSpeed.Slow,10},
            { LedRunSpeed.Medium, 5 },
            { LedRunSpeed.Fast, 2 }

        };

        //align with the gg4 hsaClient setting
        private static readonly Dictionary<AnimationEffect, int> _effectMapping = new Dictionary<AnimationEffect, int>()
        {
            {AnimationEffect.STATIC_COLOR,4},
            {AnimationEffect.AURORA,5 },
            {AnimationEffect.ALL_SIGHT, 6 },
            {AnimationEffect.LIGHTNING, 9},
            {AnimationEffect.MEDITATION, 11},
            {AnimationEffect.FUEL_CELL,12},
            {AnimationEffect.RIPPLE_EFFECT,13},
            {AnimationEffect.AURORA_RANDOM,14},
            {AnimationEffect.NEBULAE,15}
        };

        /// <summary>
        /// 将 SolidColorBrush 数组转换为字节数组
        /// </summary>
        /// <param name="colorBrushes"></param>
        /// <returns></returns>
        private static byte[] GetColorData(SolidColorBrush[] colorBrushes)
        {
            // Three bytes per brush in R, G, B order, so red then blue gives {FF,00,00,00,00,FF}.
            // An empty array yields an empty result.
            byte[] colorData = new byte[colorBrushes.Length * 3];
            int index = 0;
            foreach (var item in colorBrushes)
            {
                colorData[index++] = item.Color.R;
                colorData[index++] = item.Color.G;
                colorData[index++] = item.Color.B;
            }
            return colorData;
        }
        /// <summary>
        /// release the resources
        /// </summary>
        public static void Dispose()
        {
            
        }

        #region wmi

        /// <summary>
        /// 使用 BIOS LightBar 命令获取 WMI 数据
        /// </summary>
        /// <remarks>
        ///get setting rgb的时候，传入的inputData、commandType 参考/doc/DojoSystemUIProgramingGuide.pdf
        /// </remarks>
        /// <param name="commandType">命令类型</param>
        /// <param name="input">输入参数</param>
        /// <returns>返回的数据</returns>
        private static async Task<byte[]> BiosLightBarWmiCmd_Get(int commandType, byte[] input = null)
        {
            // A null input becomes four zero bytes; a supplied array is passed on as is, whatever
            // its length.
            var inputData = input ?? new byte[4];
            return await _hsaClient?.BiosWmiCmd_Get(0x20008, commandType, inputData, 4, 4);
        }
        /// <summary>
        /// 使用 BIOS LightBar 命令设置 WMI 数据
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="inputData">输入数据</param>
        /// <returns>操作结果</returns>
        public static async Task<int> BiosLightBarWmiCmd_Set(int commandType, byte[] inputData)
        {
            // Logs before sending, so the line appears even if the send then fails. Command type 5
            // with packet {2,255,0,0} shows as type=5h and inputData[4]=02-FF-00-00.
            OMENEventSource.Log.Info($"Dojo: BiosLightBarWmiCmd_Set() - cmd={0x20008.ToString("X")}h, type={commandType.ToString("X")}h, inputData[{inputData.Length}]={BitConverter.ToString(inputData)}");
            return await _hsaClient?.BiosWmiCmd_Set(0x20008, commandType, inputData);
        }
        /// <summary>
        /// 异步获取指定区域的灯光颜色
        /// </summary>
        /// <param name="zone">灯光区域</param>
        /// <returns>颜色</returns>
        public static Task<Color> BiosLightBarWmiCmd_GetLightColor(int zone)
        {
            // Zone goes in byte 0; the cast to byte wraps, so zone 256 reads zone 0.
            var input = new byte[] { (byte)zone, 0, 0, 0 };
            return Task.Run(() =>
            {
                // Blocks on .Result inside Task.Run, so the wait happens on a pool thread rather
                // than the caller's. The first three reply bytes are taken as R, G, B; a reply
                // shorter than three bytes faults the task with IndexOutOfRangeException.
                var rgbData = BiosLightBarWmiCmd_Get(4, input).Result;
                return Color.FromRgb(rgbData[0], rgbData[1], rgbData[2]);
            });
        }

        /// <summary>
        /// 设置指定区域的灯光颜色
        /// </summary>
        /// <param name="zone">灯光区域</param>
        /// <param name="color">颜色</param>
        /// <returns></returns>
        public static async Task<int> BiosLightBarWmiCmd_SetLightColor(int zone, Color color)
        {
            // Packet is {zone, R, G, B}; zone 2 set to pure red sends {02,FF,00,00} with command
            // type 0x05.
            var input = new byte[] { (byte)zone, color.R, color.G, color.B };
            return await BiosLightBarWmiCmd_Set(0x05, input);
        }

        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="brightness"></param>
        /// <returns></returns>
        public static async Task<int> BiosLightBarWmiCmd_SetBrightness(int brightness)
        {
            // Brightness sits alone in byte 0 and is truncated to a byte, so 300 becomes 44.
            var input = new byte[] { (byte)brightness, 0, 0, 0 };
            return await BiosLightBarWmiCmd_Set(0x07, input);
        }
        /// <summary>
        /// 设置动画模式
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="effect"></param>
        /// <param name="lightingSync"></param>
        /// <param name="speakerLightPosition"></param>
        /// <param name="speed"></param>
        /// <param name="direction"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static async Task<int> BiosLightBarWmiCmd_SetAnimationMode(LightingMode mode, AnimationEffect effect = AnimationEffect.STATIC_COLOR,
            bool lightingSync = false, SpeakerLightPosition speakerLightPosition = SpeakerLightPosition.BOTTOM_TO_TOP, LedRunSpeed speed = LedRunSpeed.Medium,
            AnimationDirection direction = AnimationDirection.LEFT, AnimationTheme theme = AnimationTheme.GALAXY)
        {
            // Starts all zero. Byte 0 gets bit 0x02 when mode is GGMode and bit 0x04 when
            // lightingSync is set; GGMode with sync gives 0x06.
            byte[] inputData = new byte[4];
            //由于0x08命令不止is_sync一个模块使用，所以设置之前需清空所需内容
            inputData[0] &= 0xFD;
            inputData[0] += (mode == LightingMode.GGMode ? (byte)0x02 : (byte)0x00);
            inputData[0] &= 0xFB;
            inputData[0] += (lightingSync ? (byte)0x04 : (byte)0x00);

            // Any mode other than GGMode sends only byte 0 and returns, so effect, speed,
            // direction and theme are not encoded for it.
            if (mode != LightingMode.GGMode)
            {
                return await BiosLightBarWmiCmd_Set(0x09, inputData);  //set is_sync mode
            }
            {
                // Byte 1 takes the effect's number from _effectMapping; an effect missing from
                // that table makes the indexer throw KeyNotFoundException before anything is sent.
                inputData[1] = (byte)_effectMapping[effect];
                //由于0x09命令不止char1（动画速度和方向）一个模块使用，所以设置之前需清空所需内容,按位与，将speed和direction对应的区域清0
                inputData[2] &= 0xFC;
                // Byte 2 packs three fields: speed in bits 0–1, direction in bits 2–3 and theme in
                // bits 4–7. Fast, RIGHT, VOLCANO gives 0x02 + 0x08 + 0x20 = 0x2A.
                switch (speed)
                {
                    case LedRunSpeed.Slow:
                        inputData[2] += 0x00;
                        break;
                    case LedRunSpeed.Medium:
                        inputData[2] += 0x01;
                        break;
                    case LedRunSpeed.Fast:
                        inputData[2] += 0x02;
                        break;
                }
                //按位与，将对应的方向区域清0，外加fanCtrl字节
                inputData[2] &= 0xF3;
                // A direction other than LEFT or RIGHT leaves bits 2–3 at zero.
                switch (direction)
                {
                    case AnimationDirection.LEFT:
                        inputData[2] += 0x04; //左0100
                        break;
                    case AnimationDirection.RIGHT:

                        inputData[2] += 0x08; //右1000
                        break;
                }
                // Masking with 0x0F keeps the speed and direction bits and empties the theme
                // nibble; a theme not listed below leaves it zero.
                inputData[2] &= 0x0F;
                switch (theme)
                {
                    case AnimationTheme.GALAXY:
                        inputData[2] += 0x10;
                        break;
                    case AnimationTheme.VOLCANO:
                        inputData[2] += 0x20;//火山
                        break;
                    case AnimationTheme.JUNGLE:
                        inputData[2] += 0x30;//丛林
                        break;
                    case AnimationTheme.OCEAN:
                        inputData[2] += 0x40;//海洋
                        break;
                    case AnimationTheme.CUSTOM:
                        inputData[2] += 0x50;//自定义
                        break;
                }

            }
            // Traced: GGMode, sync on, AURORA, Fast, RIGHT, VOLCANO sends {06,05,2A,00} as command
            // type 0x09.
            return await BiosLightBarWmiCmd_Set(0x09, inputData);  //set effect
        }
        /// <summary>
        /// 设置不亮灯
        /// </summary>
        /// <returns></returns>
        public static async Task SetOffColorAsync()
        {
            // Brightness 0 is sent from a pool thread; the int result is discarded, and any
            // exception surfaces through the awaited task.
            await Task.Run(async () =>
            {
                return await BiosLightBarWmiCmd_SetBrightness(0);
            });
        }
        /// <summary>
        /// 异步设置静态颜色
        /// </summary>
        /// <param name="color">颜色</param>
        /// <param name="brightness">亮度(默认100)</param>
        public static async Task SetStaticColorAsync(Color color, int brightness = 100)
        {
            // Steps run in sequence, each awaited: the mode call, with Normal and no sync, sends
            // byte 0 as zero through 0x09, then brightness goes out through 0x07, then one 0x05
            // write per zone from 0 to 3.
            await BiosLightBarWmiCmd_SetAnimationMode(LightingMode.Normal, AnimationEffect.STATIC_COLOR);
            await BiosLightBarWmiCmd_SetBrightness(brightness);
            for (int zone = 0; zone < 4; zone++)
                await BiosLightBarWmiCmd_SetLightColor(zone, color);
        }

        /// <summary>
        /// 根据location分别设置颜色
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static async Task AssignColorByZoneAsync(int zone, Color color, int brightness = 100)
        {
            // Writes one zone's colour with command type 0x05; no mode or brightness packet is
            // sent.
            await BiosLightBarWmiCmd_SetLightColor(zone, color);
        }

        /// <summary>
        /// 设置自定义颜色
        /// </summary>
        public static void SetCustomColor(List<Color> colors)
        {
            int zone = 0;
            // The writes run one at a time on a pool thread and this method waits for them all to
            // finish. The zone counter runs from 0 in list order.
            if (colors == null)
                return;
            // Each entry becomes one write, so a five-colour list also writes zone 4 and an empty
            // list writes nothing. GetResult rethrows the first failing write's exception to the
            // caller, and the remaining zones are skipped.
            Task.Run(async () =>
            {
                foreach (var m in colors)
                    await BiosLightBarWmiCmd_SetLightColor(zone++, m);
            }).GetAwaiter().GetResult();
        }
        /// <summary>
        /// 异步设置动画效果
        /// </summary>
        /// <param name="effect">动画效果</param>
        /// <param name="speed">动画速度</param>
        /// <param name="colors">颜色</param>
        /// <param name="lightingSync">灯光同步</param>
        /// <param name="brightness">亮度(默认100)</param>
        /// <param name="direction">方向(默认左)</param>
        /// <param name="theme">主题(默认Galaxy)</param>
        public static async Task SetAnimationEffectAsync(AnimationEffect effect, LedRunSpeed speed, List<SolidColorBrush> colors, bool lightingSync = false, byte brightness = 100,
            AnimationDirection direction = AnimationDirection.LEFT, AnimationTheme theme = AnimationTheme.GALAXY, byte systemState = 0)
        {
            // Always GGMode with SpeakerLightPosition.CENTER; brightness follows as a separate
            // 0x07 packet once the effect packet has been awaited.
            await BiosLightBarWmiCmd_SetAnimationMode(LightingMode.GGMode, effect, lightingSync, SpeakerLightPosition.CENTER, speed, direction, theme);
            {
                await BiosLightBarWmiCmd_SetBrightness(brightness);
            }
        }
        #endregion
    }

}
