namespace IXVEVO.Omen.PerseusLightingModule.Models
{
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// Struct ChassisLightingDefaultData
    /// </summary>
    public struct ChassisLightingDefaultData
    {
        /// <summary>
        /// The mode
        /// </summary>
        public int Mode;

        /// <summary>
        /// The brightness static color mode
        /// </summary>
        public int BrightnessStaticColorMode;

        /// <summary>
        /// The brightness color loop mode
        /// </summary>
        public int BrightnessColorLoopMode;

        /// <summary>
        /// The duration
        /// </summary>
        public int Duration;

        /// <summary>
        /// The static color information
        /// </summary>
        public SolidColorBrush[] StaticColorInfo;
        /// <summary>
        /// The color loop color information
        /// </summary>
        public List<SolidColorBrush[]> ColorLoopColorInfo;
    }
}
