/*
 * Holds the timing constants for accessory lighting effects and turns a run speed into an interval
 * for colour cycle, breathing, blinking and wave; BaseGUILightingAnimation uses the result as
 * milliseconds. Each method returns a fixed constant for the slow, medium and fast presets and
 * otherwise multiplies the speed's numeric value by a per-effect factor. The galaxy variants give
 * an interval per colour, dividing by the galaxy colour count.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting
{
    public class LightingFormula
    {

        #region Number of Preset Color
        /// <summary>
        /// The galaxy counts divide the galaxy totals into per-colour intervals.
        /// </summary>
        public const int PresetColorNum = 3;
        public const int GalaxyColorNum = 12;

        public const int WaveGalaxyColorNum = 14;
        #endregion

        #region ColorCycle

        /// <summary>
        /// Slow is three times and medium two times fast; fast itself equals 24 × the custom factor
        /// (24 × 94 = 2256).
        /// </summary>
        public const int ColorCycleColorSlow = 6768;
        public const int ColorCycleColorMedium = 4512;
        public const int ColorCycleColorFast = 2256;
        public const int ColorCycleColorCustom = 94;

        public const int ColorCycleGalaxyColorSlow = 18360;
        public const int ColorCycleGalaxyColorMedium = 12240;
        public const int ColorCycleGalaxyColorFast = 6120;
        public const int ColorCycleGalaxyColorCustom = 255;
        #endregion

        #region Breathing

        /// <summary>
        /// Same 3:2:1 pattern, with fast equal to 24 × 181.
        /// </summary>
        public const int BreathingColorSlow = 13032;
        public const int BreathingColorMedium = 8688;
        public const int BreathingColorFast = 4344;
        public const int BreathingColorCustom = 181;
        #endregion

        #region Blinking

        /// <summary>
        /// This is a full dark-plus-lit period; the base animation gives each half half of it.
        /// </summary>
        public const int BlinkingColorSlow = 1500;
        public const int BlinkingColorMedium = 1000;
        public const int BlinkingColorFast = 500;
        public const int BlinkingColorCustom = 20;
        #endregion

        #region Wave

        /// <summary>
        /// Same 3:2:1 pattern; fast equals 12 × the custom factor of 70.
        /// </summary>
        public const int WaveColorSlow = 2520;
        public const int WaveColorMedium = 1680;
        public const int WaveColorFast = 840;
        public const int WaveColorCustom = 70;

        public const int WaveGalaxyColorSlow = 3825;
        public const int WaveGalaxyColorMedium = 2550;
        public const int WaveGalaxyColorFast = 1275;
        public const int WaveGalaxyColorCustom = 255;
        #endregion
        /// <summary>
        /// isGalaxy switches to per-colour galaxy intervals. Any speed other than the three presets
        /// acts as a raw multiplier: a value of 10 gives 10 × 94 = 940.
        /// </summary>
        public static int GetColorCycleColorInterval(bool isGalaxy, KeyboardLightingConsts.LedRunSpeed speed)
        {
            if (isGalaxy)
            {
                return GetColorCycleGalaxyColorInterval(speed);
            }

            switch (speed)
            {
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW:
                    return ColorCycleColorSlow;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    return ColorCycleColorMedium;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST:
                    return ColorCycleColorFast;
                default:
                    return (int)speed * ColorCycleColorCustom;
            }
        }

        /// <summary>
        /// Preset results equal the galaxy constants divided by 12 (18360 / 12 = 1530). The custom
        /// case multiplies before dividing, so a value of 10 gives 2550 / 12 = 212.
        /// </summary>
        static int GetColorCycleGalaxyColorInterval(KeyboardLightingConsts.LedRunSpeed speed)
        {
            switch (speed)
            {
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW:
                    return 1530;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    return 1020;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST:
                    return 510;
                default:
                    return (int)speed * 255 / GalaxyColorNum;
            }
        }

        public static int GetBreathingColorInterval(KeyboardLightingConsts.LedRunSpeed speed)
        {
            switch (speed)
            {
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW:
                    return BreathingColorSlow;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    return BreathingColorMedium;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST:
                    return BreathingColorFast;
                default:
                    return (int)speed * BreathingColorCustom;
            }
        }

        public static int GetBlinkingColorInterval(KeyboardLightingConsts.LedRunSpeed speed)
        {
            switch (speed)
            {
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW:
                    return BlinkingColorSlow;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    return BlinkingColorMedium;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST:
                    return BlinkingColorFast;
                default:
                    return (int)speed * BlinkingColorCustom;
            }
        }

        /// <summary>
        /// Same shape as the colour cycle method with the wave constants; a custom value of 10
        /// gives 700.
        /// </summary>
        public static int GetWaveColorInterval(bool isGalaxy, KeyboardLightingConsts.LedRunSpeed speed)
        {
            if (isGalaxy)
            {
                return GetWaveGalaxyColorInterval(speed);
            }
            switch (speed)
            {
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW:
                    return WaveColorSlow;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    return WaveColorMedium;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST:
                    return WaveColorFast;
                default:
                    return (int)speed * WaveColorCustom;
            }
        }

        /// <summary>
        /// Presets equal the wave galaxy constants divided by 14 and truncated: 3825 / 14 = 273.2 →
        /// 273. A custom value of 10 gives 2550 / 14 = 182, where dividing first would give 18 × 10
        /// = 180.
        /// </summary>
        static int GetWaveGalaxyColorInterval(KeyboardLightingConsts.LedRunSpeed speed)
        {
            switch (speed)
            {
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW:
                    return 273;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    return 182;
                case KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST:
                    return 91;
                default:
                    return (int)speed * 255 / WaveGalaxyColorNum;
            }
        }
    }
}
