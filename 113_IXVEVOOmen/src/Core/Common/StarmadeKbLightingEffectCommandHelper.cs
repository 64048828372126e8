/*
 * Turns an effect choice, speed, size, direction and optional colors into one lighting setting and
 * sends it through McuGeneralHelper to all LED areas of a handle. The effect number picks a
 * command byte from a fixed table, and the color count decides between a theme and custom colors.
 * The colors are written by reflection into numbered fields.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Contains methods related to starmade keyboard lighting command sent.
    /// </summary>
    public class StarmadeKbLightingEffectCommandHelper
    {
        /// <summary>
        /// Maps effect numbers 1 to 12 to command bytes. Any other key makes the lookup in
        /// SetLightingEffect throw.
        /// </summary>
        public static Dictionary<int, byte> EffectCommandTable =
            new Dictionary<int, byte>
            {
                {1, 0x04}, // Blink
                {2, 0x07}, // Breathing
                {3, 0x02}, // Color Change
                {4, 0x08}, // Disco
                {5, 0x09}, // Color Pulse
                {6, 0x0A}, // OMEN Hub
                {7, 0x0D}, // Raindrops
                {8, 0x0C}, // Ripple
                {9, 0x0E}, // Shockwave
                {10, 0x0F}, // Stars
                {11, 0x10}, // Wave
                {12, 0x11}, // Wipe
            };
        /// <summary>
        /// Set Lighting Effect
        /// </summary>
        /// <param name="handleIndex">Handle Index</param>
        /// <param name="effect">effect</param>
        /// <param name="theme">theme</param>
        /// <param name="speed">speed</param>
        /// <param name="direction">direction</param>
        /// <param name="size">size</param>
        /// <param name="colors">colors</param>
        /// <returns>Set lighting result </returns>
        public static async Task<bool> SetLightingEffect(int handleIndex, int effect, int theme, int speed, int direction, int size, List<System.Windows.Media.Color> colors)
        {
            Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.LightingSetting setting = new Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.LightingSetting();
            // The same speed value also feeds RaindropFrequency below. Values above 255 wrap when
            // cast, so 256 becomes 0.
            setting.LedSpeed = (byte)speed;
            setting.RippleSize = (byte)size;
            setting.RaindropFrequency = (byte)speed;


            // An effect outside 1–12 throws KeyNotFoundException here, before anything is sent.
            setting.Effect = EffectCommandTable[effect];

            // The direction codes 0 and 1 swap places (0 becomes 1 and 1 becomes 0). Any other
            // value passes through unchanged.
            switch (direction)
            {
                case 0: // in
                    setting.Direction = (byte)1;
                    break;
                case 1: // out
                    setting.Direction = (byte)0;
                    break;
                default:
                    setting.Direction = (byte)direction;
                    break;
            }

            // With no colors, ColorNumber is 4 and the theme number picks the show mode.
            if (colors == null || colors.Count == 0)
            {
                setting.ColorNumber = (byte)4;
                setting.ShowMode = (byte)theme;
            }
            else
            {
                // ColorNumber holds the count minus one, so three colors give 2. A single color
                // gives show mode 0, and two or more give 1.
                setting.ColorNumber = (byte)(colors.Count - 1);
                setting.ShowMode = (colors.Count == 1) ? (byte)0 : (byte)1;
                for (int i = 0; i < colors.Count; i++)
                {
                    // Each color i fills the public fields R{i+1}, G{i+1} and B{i+1}. For example,
                    // the second color goes into R2, G2 and B2. If no field exists for an index,
                    // GetField returns null and SetValue throws.
                    var field = typeof(Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.LightingSetting).GetField(string.Format("R{0}", i + 1));
                    field.SetValue(setting, colors[i].R);

                    field = typeof(Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.LightingSetting).GetField(string.Format("G{0}", i + 1));
                    field.SetValue(setting, colors[i].G);

                    field = typeof(Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.LightingSetting).GetField(string.Format("B{0}", i + 1));
                    field.SetValue(setting, colors[i].B);
                }

            }

            return await McuGeneralHelper.SetLightingEffect(handleIndex, setting, LightingEffectTarget.ALL_LED_AREA);
        }
    }
}
