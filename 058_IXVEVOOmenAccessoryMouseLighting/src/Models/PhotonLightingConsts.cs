/*
 * Collects shared constants for the two-zone mouse lighting: the zone count, two layout sizes,
 * default color strings and a default value, and three speed levels each for shuffle, breathing
 * and blinking effects.
 */
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models
{
    public class PhotonLightingConsts
    {
        public const int TotalZoneNumber = 2;
        public const double HueBrightnessWidth = 48.0;
        public const double LabelSliderSpaceHeight = 21.0;
        public const string HueBrightnessDefaultColor = "#02ff20";
        public const int HueBrightnessDefaultValue = 50;

        public const string DefaultRed = "#FFFF0000";
        public const string DefaultGray = "#FF424242";

        /// <summary>
        /// Within each effect, values grow from Fast to Slow; for example, shuffle goes 1.5, 2.50,
        /// 4.00.
        /// </summary>
        public const double ShuffleSpeed_Fast = 1.5;
        public const double ShuffleSpeed_Medium = 2.50;
        public const double ShuffleSpeed_Slow = 4.00;
        public const double BreathingSpeed_Fast = 1.3;
        public const double BreathingSpeed_Medium = 2.5;
        public const double BreathingSpeed_Slow = 4.30;
        public const double BlinkingSpeed_Fast = 0.125;
        public const double BlinkingSpeed_Medium = 0.25;
        public const double BlinkingSpeed_Slow = 0.325;
    }
}
