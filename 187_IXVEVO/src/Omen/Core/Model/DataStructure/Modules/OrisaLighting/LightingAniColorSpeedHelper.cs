/*
 * Maps the three LedRunSpeed levels to numeric values for the breathing, color cycle and blinking
 * animations. It also loads a table of colors for each animation theme from an embedded JSON
 * resource. The theme table is read through
 * CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure on first access and then kept in
 * a static field. The three speed getters are independent lookups with no shared state.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using IXVEVO.Omen.Core.Model.DataStructure;
    using Newtonsoft.Json;
    using Structs;
    using System.IO;

    public class LightingAniColorSpeedHelper
    {
        /// <summary>
        /// Filled on the first read of ThemeColorTable. Json.NET builds the enum keys from the JSON
        /// object's property names.
        /// </summary>
        private static Dictionary<CommonAnimationTheme, List<Color>> _themeColorTable;

        /// <summary>
        /// For every animation a slower level maps to a larger value: color cycle runs fast 1.5,
        /// medium 2.5, slow 4.0.
        /// </summary>
        public const double ColorCycleSpeed_Fast = 1.5;
        public const double ColorCycleSpeed_Medium = 2.5;
        public const double ColorCycleSpeed_Slow = 4.0;

        /// <summary>
        /// Breathing and blinking double at each step toward slow: breathing is 0.7, 1.4, 2.8 and
        /// blinking is 0.5, 1.0, 2.0.
        /// </summary>
        public const double BreathingSpeed_Fast = 0.7;
        public const double BreathingSpeed_Medium = 1.4;
        public const double BreathingSpeed_Slow = 2.8;

        public const double BlinkingSpeed_Fast = 0.5;
        public const double BlinkingSpeed_Medium = 1.0;
        public const double BlinkingSpeed_Slow = 2.0;

        public static Dictionary<CommonAnimationTheme, List<Color>> ThemeColorTable
        {
            get
            {
                if (_themeColorTable == null)
                {
                    using (Stream s = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure($"IXVEVO.Omen.Core.Model.DataStructure.JSON.AniamtionThemeColors.json"))
                    {
                        string jsonString = new StreamReader(s).ReadToEnd();

                        // The result goes straight into the cache field. A JSON null leaves the
                        // field null, so the next read loads the file again.
                        _themeColorTable = JsonConvert.DeserializeObject<Dictionary<CommonAnimationTheme, List<Color>>>(jsonString);
                    }
                }

                return _themeColorTable;
            }
        }

        /// <summary>
        /// Returns the breathing value for a level. Any value outside the three named levels
        /// matches no case and returns 0.0, not an exception.
        /// </summary>
        public static double GetBreatingSpeed(LedRunSpeed speed)
        {
            double breathingSpeed = 0.0d;

            switch (speed)
            {
                case LedRunSpeed.LED_RUN_SPEED_SLOW:
                    breathingSpeed = BreathingSpeed_Slow;
                    break;
                case LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    breathingSpeed = BreathingSpeed_Medium;
                    break;
                case LedRunSpeed.LED_RUN_SPEED_FAST:
                    breathingSpeed = BreathingSpeed_Fast;
                    break;
            }

            return breathingSpeed;
        }

        /// <summary>
        /// Uses the same lookup for color cycle; an unlisted level returns 0.0.
        /// </summary>
        public static double GetColorCycleSpeed(LedRunSpeed speed)
        {
            double colorCycleSpeed = 0.0d;

            switch (speed)
            {
                case LedRunSpeed.LED_RUN_SPEED_SLOW:
                    colorCycleSpeed = ColorCycleSpeed_Slow;
                    break;
                case LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    colorCycleSpeed = ColorCycleSpeed_Medium;
                    break;
                case LedRunSpeed.LED_RUN_SPEED_FAST:
                    colorCycleSpeed = ColorCycleSpeed_Fast;
                    break;
            }

            return colorCycleSpeed;
        }

        /// <summary>
        /// Uses the same lookup for blinking; an unlisted level returns 0.0.
        /// </summary>
        public static double GetBlinkingSpeed(LedRunSpeed speed)
        {
            double blinkingSpeed = 0.0d;

            switch (speed)
            {
                case LedRunSpeed.LED_RUN_SPEED_SLOW:
                    blinkingSpeed = BlinkingSpeed_Slow;
                    break;
                case LedRunSpeed.LED_RUN_SPEED_MEDIUM:
                    blinkingSpeed = BlinkingSpeed_Medium;
                    break;
                case LedRunSpeed.LED_RUN_SPEED_FAST:
                    blinkingSpeed = BlinkingSpeed_Fast;
                    break;
            }

            return blinkingSpeed;
        }
    }
}
