/*
 * Holds one set of chassis lighting defaults: the mode, a brightness for each of two modes, a
 * duration, one static brush array and a list of color-loop brush arrays.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct ChassisLightingDefaultData
    {
        public int Mode;
        public int BrightnessStaticColorMode;
        public int BrightnessColorLoopMode;
        public int Duration;
        public SolidColorBrush[] StaticColorInfo;
        public List<SolidColorBrush[]> ColorLoopColorInfo;
    }
}
