/*
 * Holds the fixed values the mouse lighting module shares and has no behavior of its own. It
 * defines enums for dialog buttons, effects, modes and zones. It also holds pack URIs for images,
 * sizes and default colors for the color picker, and registry key names. The rest are the speed
 * steps for each effect and the USB identifiers for the accessory. Callers depend on the numeric
 * values of the enums as well as their names, so reordering members changes their meaning.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    public class AccessoryMouseLightingConsts
    {
        #region Notification
        public enum CommonButtons
        {
            Apply,
            Cancel,
        }
        #endregion

        #region Lighting Effect
        /// <summary>
        /// Off is -1 so the real effects count from 0: ColorLoop 0, Breathing 1, Blinking 2,
        /// HpAnimation 3.
        /// </summary>
        public enum MouseLightingEffect
        {
            Off = -1,
            ColorLoop,
            Breathing,
            Blinking,
            HpAnimation,
        }
        #endregion

        #region Image source uri
        public const string MouseLightingImgBlank = @"/IXVEVO.Omen.AccessoryMouseLightingModule;component/Assets/mouse_blank.png";
        public const string MouseLightingImgBlankV2 = @"/IXVEVO.Omen.AccessoryMouseLightingModule;component/Assets/mouse_blank_v2.png";
        public const string OmenLogoImg = @"/IXVEVO.Omen.AccessoryMouseLightingModule;component/Assets/OmenIco.png";
        #endregion 

        #region Color Picker Group Name
        public const string BasicAdvGropupName = "MouseBasicAdv";

        public const string ColorButtonsGroupName = "MouseColorBtn";

        #endregion

        #region Color Picker Values
        public const double HueBrightnessWidth = 48.0D;
        public const double LabelSliderSpaceHeight = 21.0D;
        /// <summary>
        /// The static-mode view model writes this same green inline as a literal for its slider
        /// thumbs, so changing it here does not change those thumbs.
        /// </summary>
        public const string HueBrightnessDefaultColor = "#02ff20";
        /// <summary>
        /// Starting position that the static-mode view model gives to both the hue and the
        /// brightness sliders.
        /// </summary>
        public const int HueBrightnessDefaultValue = 50;


        #endregion

        #region HPA Color
        public const string DefaultRed = "#FF0000";

        public const string DefaultGray = "#FF424242";
        #endregion HPA Color

        #region Mode Setting mode
        /// <summary>
        /// None is -1 and Static 0, which makes Animation 1, DPI 2 and Off 3. Each mode panel
        /// passes one of these to its base class to choose which per-mode data set of a zone it
        /// shows.
        /// </summary>
        public enum MouseMode
        {
            None = -1,
            Static = 0,
            Animation,
            DPI,
            Off
        }
        #endregion Mode Setting mode

        //Save & Read
        public const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        public const string KeyAccRootName = @"AccMouseLighting";
        public const string LastSettingZone = "UserLastSettingZone";

        #region Zone
        /// <summary>
        /// Numbering starts at 1 for Wheel, so Logo is 2, while None stays -1.
        /// </summary>
        public enum Zone
        {
            None = -1,
            Wheel = 1,
            Logo
        }
        #endregion

        #region Effect speed
        /// <summary>
        /// Within each effect, Fast has the smallest value and Slow the largest, so these numbers
        /// grow as the effect slows down.
        /// </summary>
        public const double ShuffleSpeed_Fast = 1.5D;
        public const double ShuffleSpeed_Medium = 2.5D;
        public const double ShuffleSpeed_Slow = 4.0D;
        public const double BreathingSpeed_Fast = 1.3D;
        public const double BreathingSpeed_Medium = 2.5D;
        public const double BreathingSpeed_Slow = 4.3D;
        public const double BlinkingSpeed_Fast = 0.125D;
        public const double BlinkingSpeed_Medium = 0.25D;
        public const double BlinkingSpeed_Slow = 0.325D;
        #endregion

        #region Hardware def
        /// <summary>
        /// The vendor id is written in decimal and the product id in hex (0x2041 is 8257), so
        /// compare them as numbers, not as text.
        /// </summary>
        public const int AccessoryVid = 1008;

        public const int AccessoryPid = 0x2041;

        public const string AccessoryCompareString = "mi_02";
        #endregion
    }
}
