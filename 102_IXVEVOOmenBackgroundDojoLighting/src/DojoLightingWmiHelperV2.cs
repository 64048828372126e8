/*
 * Drives a BIOS light bar through a shared OmenHsaClient, writing each setting as one 128-byte
 * packet under command type 0x0B, sent with 0x20009, while reads still use the four-byte form
 * under 0x20008. Field positions in the packet come from LightBarCmdByte, so mode, a config byte
 * of speed, direction and theme bits, brightness, two intensity bytes, a colour count and four
 * zone colours travel together. The colour, brightness and animation builders each start from a
 * fresh zeroed packet, so a field a method doesn't set goes out as zero. The public wrappers fill
 * defaults such as brightness 100 and pass through to these builders.
 */
using IXVEVO.Omen.Background.DojoLightingBg.Enum;
using IXVEVO.Omen.Background.DojoLightingBg.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using LedRunSpeed = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed;

namespace IXVEVO.Omen.Background.DojoLightingBg
{
    /// <summary>
    /// 提供与 BIOS LightBar 相关的方法和功能。
    /// </summary>
    /// 
    public class DojoLightingWmiHelperV2
    {
        /// <summary>
        /// Single client shared by every static method of this class.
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

        //align with the gg2 hsaClient setting
        private static readonly Dictionary<AnimationEffect, int> _effectMapping = new Dictionary<AnimationEffect, int>()
        {
            {AnimationEffect.STATIC_COLOR,2 },
            {AnimationEffect.AURORA,3 },
            {AnimationEffect.ALL_SIGHT, 4 },
            {AnimationEffect.LIGHTNING, 6},
            {AnimationEffect.MEDITATION, 7}, //Water → Meditation
            {AnimationEffect.FUEL_CELL, 8}, // Breath → FuelCell
            {AnimationEffect.RIPPLE_EFFECT, 9},
            {AnimationEffect.AURORA_RANDOM, 10},//Audio → Aurora Random
            {AnimationEffect.NEBULAE,11} //Color Cycle → Nebulae
        };

        /// <summary>
        /// Length of each 0x0B packet built here; the named fields only reach offset 0x12, so in
        /// those packets byte 0 and bytes 0x13 to 0x7F stay zero.
        /// </summary>
        private const int INPUT_DATA_SIZE = 128;

        /// <summary>
        /// 将 SolidColorBrush 数组转换为字节数组
        /// </summary>
        /// <param name="colorBrushes"></param>
        /// <returns></returns>
        private static byte[] GetColorData(SolidColorBrush[] colorBrushes)
        {
            // Three bytes per brush in R, G, B order; an empty array gives an empty result.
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
            // A null input becomes four zero bytes; reads use 0x20008 and four-byte sizes, unlike
            // the 128-byte writes.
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
            // Logs the command, type and full packet before sending; a 128-byte packet shows as
            // 128 hyphen-separated hex pairs.
            OMENEventSource.Log.Info($"Dojo: BiosLightBarWmiCmd_Set() - cmd={0x20009.ToString("X")}h, type={commandType.ToString("X")}h, inputData[{inputData.Length}]={BitConverter.ToString(inputData)}");
            return await _hsaClient?.BiosWmiCmd_Set(0x20009, commandType, inputData);
        }
        /// <summary>
        /// 异步获取指定区域的灯光颜色
        /// </summary>
        /// <param name="zone">灯光区域</param>
        /// <returns>颜色</returns>
        public static Task<Color> BiosLightBarWmiCmd_GetLightColor(int zone)
        {
            var input = new byte[] { (byte)zone, 0, 0, 0 };
            return Task.Run(() =>
            {
                // Runs the read synchronously on a pool thread and takes the first three reply
                // bytes as R, G, B; the zone sits in byte 0 of the four-byte request.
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
            // Fixes brightness at 100 because the all-zone packet also carries a brightness byte.
            return await BiosLightBarWmiCmd_SetLightColor(zone, color, 100);
        }

        private static async Task<int> BiosLightBarWmiCmd_SetLightColor(int zone, Color color, int brightness)
        {
            // A single packet sets every zone to the same colour at the given brightness, so the
            // zone argument has no effect.
            var inputData = new byte[INPUT_DATA_SIZE];
            // MODE 0 with COLOR_COUNT 4 and the colour in every zone. Traced for colour
            // (0x10,0x20,0x30): offset 1 = 0, offset 3 = 0x64, offset 6 = 4, and offsets 7 to 0x12
            // repeat 10-20-30 four times.
            inputData[(int)LightBarCmdByte.MODE] = 0x00;
            inputData[(int)LightBarCmdByte.BRIGHTNESS] = (byte)brightness;
            inputData[(int)LightBarCmdByte.COLOR_COUNT] = 0x04;
            inputData[(int)LightBarCmdByte.ZONE1_RGB_R] = color.R;
            inputData[(int)LightBarCmdByte.ZONE2_RGB_R] = color.R;
            inputData[(int)LightBarCmdByte.ZONE3_RGB_R] = color.R;
            inputData[(int)LightBarCmdByte.ZONE4_RGB_R] = color.R;
            inputData[(int)LightBarCmdByte.ZONE1_RGB_G] = color.G;
            inputData[(int)LightBarCmdByte.ZONE2_RGB_G] = color.G;
            inputData[(int)LightBarCmdByte.ZONE3_RGB_G] = color.G;
            inputData[(int)LightBarCmdByte.ZONE4_RGB_G] = color.G;
            inputData[(int)LightBarCmdByte.ZONE1_RGB_B] = color.B;
            inputData[(int)LightBarCmdByte.ZONE2_RGB_B] = color.B;
            inputData[(int)LightBarCmdByte.ZONE3_RGB_B] = color.B;
            inputData[(int)LightBarCmdByte.ZONE4_RGB_B] = color.B;
            return await BiosLightBarWmiCmd_Set(0x0B, inputData);
        }

        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="brightness"></param>
        /// <returns></returns>
        public static async Task<int> BiosLightBarWmiCmd_SetBrightness(int brightness)
        {
            // Only BRIGHTNESS is placed in the packet; every other field goes out as zero.
            var inputData = new byte[INPUT_DATA_SIZE];
            // Values above 255 wrap when cast, so 256 sends 0.
            inputData[(int)LightBarCmdByte.BRIGHTNESS] = (byte)brightness;
            return await BiosLightBarWmiCmd_Set(0x0B, inputData);
        }
        /// <summary>
        /// 设置动画模式
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="effect"></param>
        /// <param name="colors"></param>
        /// <param name="lightingSync"></param>
        /// <param name="brightness"></param>
        /// <param name="tribe"></param>
        /// <param name="bass"></param>
        /// <param name="speed"></param>
        /// <param name="direction"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static async Task<int> BiosLightBarWmiCmd_SetAnimationMode(LightingMode mode, AnimationEffect effect = AnimationEffect.STATIC_COLOR,
            List<Color> colors = null, bool lightingSync = false, byte brightness = 100, byte tribe = 100, byte bass = 100, LedRunSpeed speed = LedRunSpeed.Medium,
            AnimationDirection direction = AnimationDirection.LEFT, AnimationTheme theme = AnimationTheme.GALAXY)
        {
            // Fresh zeroed packet, so the masks below keep speed in CONFIG bits 0–1, direction in
            // bits 2–3 and theme in bits 4–7. Which branch runs depends only on lightingSync.
            byte[] inputData = new byte[INPUT_DATA_SIZE];
            if (lightingSync)
            {
                // With sync on, only MODE is set; brightness, intensities and colours all go out
                // as zero, and effect, speed, direction and theme aren't encoded.
                inputData[(int)LightBarCmdByte.MODE] = 0x01;  // Lighting Sync
            }
            else
            {
                // MODE takes the effect's number from _effectMapping, for example AURORA → 3; an
                // effect missing from the table throws KeyNotFoundException before anything is
                // sent.
                inputData[(int)LightBarCmdByte.MODE] = (byte)_effectMapping[effect];
                //按位与，将speed对应的区域清0
                inputData[(int)LightBarCmdByte.CONFIG] &= 0xFC;
                switch (speed)
                {
                    case LedRunSpeed.Slow:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x00;
                        break;
                    case LedRunSpeed.Medium:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x01;
                        break;
                    case LedRunSpeed.Fast:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x02;
                        break;
                }
                //按位与，将对应的方向区域清0
                inputData[(int)LightBarCmdByte.CONFIG] &= 0xF3;
                // A direction other than LEFT or RIGHT leaves bits 2–3 zero.
                switch (direction)
                {
                    case AnimationDirection.LEFT:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x04; //左0100
                        break;
                    case AnimationDirection.RIGHT:

                        inputData[(int)LightBarCmdByte.CONFIG] += 0x08; //右1000
                        break;
                }
                // Keeps the speed and direction bits and empties the theme nibble; an unlisted
                // theme leaves it zero. Fast, RIGHT, VOLCANO gives CONFIG 0x02 + 0x08 + 0x20 =
                // 0x2A.
                inputData[(int)LightBarCmdByte.CONFIG] &= 0x0F;
                switch (theme)
                {
                    case AnimationTheme.GALAXY:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x10;
                        break;
                    case AnimationTheme.VOLCANO:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x20;//火山
                        break;
                    case AnimationTheme.JUNGLE:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x30;//丛林
                        break;
                    case AnimationTheme.OCEAN:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x40;//海洋
                        break;
                    case AnimationTheme.CUSTOM:
                        inputData[(int)LightBarCmdByte.CONFIG] += 0x50;//自定义
                        // Only CUSTOM carries colours. COLOR_COUNT takes the full list size,
                        // truncated to a byte, while at most the first four colours are copied.
                        // Two colours give count 2 with zones 3 and 4 left zero; a null or empty
                        // list leaves the count at 0.
                        if (colors?.Count > 0)
                        {
                            inputData[(int)LightBarCmdByte.COLOR_COUNT] = (byte)colors.Count;
                            inputData[(int)LightBarCmdByte.ZONE1_RGB_R] = colors[0].R;
                            inputData[(int)LightBarCmdByte.ZONE1_RGB_G] = colors[0].G;
                            inputData[(int)LightBarCmdByte.ZONE1_RGB_B] = colors[0].B;
                        }

                        if (colors?.Count > 1)
                        {
                            inputData[(int)LightBarCmdByte.ZONE2_RGB_R] = colors[1].R;
                            inputData[(int)LightBarCmdByte.ZONE2_RGB_G] = colors[1].G;
                            inputData[(int)LightBarCmdByte.ZONE2_RGB_B] = colors[1].B;
                        }
                        if (colors?.Count > 2)
                        {
                            inputData[(int)LightBarCmdByte.ZONE3_RGB_R] = colors[2].R;
                            inputData[(int)LightBarCmdByte.ZONE3_RGB_G] = colors[2].G;
                            inputData[(int)LightBarCmdByte.ZONE3_RGB_B] = colors[2].B;
                        }
                        if (colors?.Count > 3)
                        {
                            inputData[(int)LightBarCmdByte.ZONE4_RGB_R] = colors[3].R;
                            inputData[(int)LightBarCmdByte.ZONE4_RGB_G] = colors[3].G;
                            inputData[(int)LightBarCmdByte.ZONE4_RGB_B] = colors[3].B;
                        }
                        break;
                }
                // Written for every effect and theme in the non-sync branch, after the config byte
                // is complete.
                inputData[(int)LightBarCmdByte.BRIGHTNESS] = brightness;
                inputData[(int)LightBarCmdByte.TRIBE_INTENSITY] = tribe;
                inputData[(int)LightBarCmdByte.BASS_INTENSITY] = bass;
            }
            // Traced: AURORA, Fast, RIGHT, VOLCANO, defaults otherwise, no sync gives MODE 3,
            // CONFIG 0x2A, BRIGHTNESS 0x64, TRIBE_INTENSITY and BASS_INTENSITY 0x64, colour fields
            // zero.
            return await BiosLightBarWmiCmd_Set(0x0B, inputData);  //set  mode
        }
        /// <summary>
        /// 设置不亮灯
        /// </summary>
        /// <returns></returns>
        public static async Task SetOffColorAsync()
        {
            // Sends a packet holding only BRIGHTNESS 0 from a pool thread; the int result is
            // discarded.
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
            // Each pass sends the same all-zone packet, so the four calls repeat one another.
            for (int zone = 0; zone < 4; zone++)
                await BiosLightBarWmiCmd_SetLightColor(zone, color, brightness);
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
        public static async Task SetAnimationEffectAsync(AnimationEffect effect, LedRunSpeed speed, List<Color> colors, bool lightingSync = false, byte brightness = 100, byte tribe = 100, byte bass = 100,
            AnimationDirection direction = AnimationDirection.LEFT, AnimationTheme theme = AnimationTheme.GALAXY, byte systemState = 0)
        {
            // One packet carries effect, config, brightness and both intensities, so no separate
            // brightness command follows. GGMode is passed, but the packet's content depends on
            // lightingSync, not on mode.
            await BiosLightBarWmiCmd_SetAnimationMode(LightingMode.GGMode, effect, colors, lightingSync, brightness, tribe, bass, speed, direction, theme);
        }
        #endregion
    }

}
