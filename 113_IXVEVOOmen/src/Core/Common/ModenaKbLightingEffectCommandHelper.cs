/*
 * Turns an effect request for a keyboard into one LightingSetting and sends it through
 * McuGeneralHelper to all LED areas. The effect number is mapped to a command byte through a
 * lazily built table, and the direction is adjusted for the controller. Colors are written into
 * numbered R, G and B fields by reflection. With no colors, a theme value is sent instead.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Common
{
    public class ModenaKbLightingEffectCommandHelper
    {
        /// <summary>
        /// modena keyboard value
        /// </summary>
        private static Dictionary<int, byte> _effectCommandTable;
        /// <summary>
        /// Set keyboard lighting
        /// </summary>
        public static async Task<bool> SetLightingEffect(int handleIndex, int effect, int theme, int speed, int direction, int size, List<Color> colors)
        {
            // Speed feeds both LedSpeed and RaindropFrequency. Speed and size are cast to byte, so
            // they are expected to fit in 0 to 255.
            LightingSetting lightingSetting = new LightingSetting
            {
                LedSpeed = (byte)speed,
                RippleSize = (byte)size,
                RaindropFrequency = (byte)speed
            };
            // Throws KeyNotFoundException for any effect other than 1 to 9.
            lightingSetting.Effect = EffectCommandTable[effect];
            // Only 0 and 1 are swapped. Any other value is passed through as its byte.
            switch (direction)
            {
                case 0://normal to MCU
                    lightingSetting.Direction = 1;
                    break;
                case 1://reverse to MCU
                    lightingSetting.Direction = 0;
                    break;
                default:
                    lightingSetting.Direction = (byte)direction;
                    break;
            }
            if (colors == null || colors.Count == 0)
            {
                // With no colors, ColorNumber is fixed at 4 and the theme value goes into
                // ShowMode.
                lightingSetting.ColorNumber = 4;
                lightingSetting.ShowMode = (byte)theme;//select theme
            }
            else
            {
                // For example, three colors give ColorNumber 2 and ShowMode 1, while one color
                // gives ColorNumber 0 and ShowMode 0.
                lightingSetting.ColorNumber = (byte)(colors.Count - 1);//0 = only one color
                lightingSetting.ShowMode = colors.Count == 1 ? (byte)0 : (byte)1;
                for (int i = 0; i < colors.Count; i++)
                {
                    // Color i is written to the fields R{i+1}, G{i+1} and B{i+1}. GetField returns
                    // null for a name that LightingSetting lacks, so a list with more colors than
                    // numbered fields fails at SetValue.
                    FieldInfo fr = typeof(LightingSetting).GetField($"R{i + 1}");
                    FieldInfo fg = typeof(LightingSetting).GetField($"G{i + 1}");
                    FieldInfo fb = typeof(LightingSetting).GetField($"B{i + 1}");
                    Color color = colors[i];
                    fr.SetValue(lightingSetting, color.R);
                    fg.SetValue(lightingSetting, color.G);
                    fb.SetValue(lightingSetting, color.B);
                }
            }
            return await McuGeneralHelper.SetLightingEffect(handleIndex, lightingSetting, LightingEffectTarget.ALL_LED_AREA);
        }
        public static Dictionary<int, byte> EffectCommandTable
        {
            get
            {
                if (_effectCommandTable == null)
                {
                    // Built on first access and reused afterwards. The keys are the caller's
                    // effect numbers, and the values are the bytes written to
                    // LightingSetting.Effect.
                    _effectCommandTable = new Dictionary<int, byte>
                    {
                        { 9,0x0E},
                        { 8,0x0C},
                        { 7,0x0D},
                        { 6,0x0A},
                        { 5,0x09},
                        { 4,0x08},
                        { 3,0x02},
                        { 2,0x07},
                        { 1,0x04},
                    };
                }
                return _effectCommandTable;
            }
        }
    }
}
