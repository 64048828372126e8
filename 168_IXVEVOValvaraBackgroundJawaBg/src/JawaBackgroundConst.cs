namespace IXVEVO.Omen.Background.JawaBg
{
    public class JawaBackgroundConst
    {
        public const string DeviceDoNotAvailable = "Device Do Not Available";
        /// <summary>
        /// Used as an index into a list of colours.
        /// </summary>
        public const int CustomColorIndex = 7;

        #region Lighting
        /// <summary>
        /// Define digit extract
        /// </summary>
        public const uint DefineDigits = 1792;

        /// <summary>
        /// LED run in static color mode
        /// </summary>
        public const uint DigitStatic = 768;

        /// <summary>
        /// LED run in random color mode
        /// </summary>
        public const uint DigitRandomColor = 1024;

        /// <summary>
        /// LED run in color fade mode
        /// </summary>
        public const uint DigitFade = 256;

        /// <summary>
        /// LED run in task light color
        /// </summary>
        public const uint DigitTaskLight = 512;

        /// <summary>
        /// LED run in custom color
        /// </summary>
        public const uint DigitCustomColor = 776;

        /// <summary>
        /// led off
        /// </summary>
        public const uint DigitLightingOff = 0;

        public const uint DigitScreenGlow = 2;

        /// <summary>
        /// Max LED Brightness
        /// </summary>
        public const uint JawaMaxLEDBrightness = 10;
        #endregion

        #region Display
        /// <summary>
        /// Delays are in milliseconds and are passed to Task.Delay.
        /// </summary>
        public const int FeatureDelayTime = 150;
        /// <summary>
        /// Wait time after each command to the monitor, and after each group of settings.
        /// </summary>
        public const int CommandDelayTime = 90;
        public const int PlugInDelay = 1500;
        #endregion
    }
}
