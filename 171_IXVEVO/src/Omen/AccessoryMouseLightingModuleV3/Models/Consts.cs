/*
 * Sizes for the color picker's slider borders, plus a default gray color string.
 */
namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Models
{
    public class Consts
    {
        public const double HueBrightnessWidth = 48;
        public const double LabelSliderSpaceHeight = 21;
        public const string DefaultGray = "#FF424242";
    }
}
