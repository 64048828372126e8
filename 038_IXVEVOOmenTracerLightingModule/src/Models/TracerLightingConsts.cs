/*
 * Gathers string and numeric constants for the module: WPF pack URIs for the style dictionary and
 * images, radio-button group names, colour-picker sizes and defaults, registry key names, and
 * animation speed values.
 */
using System.Windows.Media;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class TracerLightingConsts
    {
        #region Tracer Lighting Style
        /// <summary>
        /// A WPF pack URI naming this assembly and a XAML resource dictionary inside it. It
        /// resolves only if the dictionary is built into that assembly as a resource.
        /// </summary>
        public const string TracerLightingResourcePath = "/IXVEVO.Omen.TracerLightingModule;component/Styles/TracerLightingStyles.xaml";
        #endregion

        #region Base Path 
        /// <summary>
        /// Image pack URIs in the same assembly-relative form as the style path above.
        /// </summary>
        public const string OmenLogoImg = "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco.png";
        public const string OmenLogoImgInverted = "/IXVEVO.Omen.TracerLightingModule;component/Assets/OmenIco_inverted.png";
        public const string Gradient1Img = "/IXVEVO.Omen.TracerLightingModule;component/Assets/gradient-1.png";
        public const string Gradient2Img = "/IXVEVO.Omen.TracerLightingModule;component/Assets/gradient-2.png";
        #endregion

        #region Color Btn Style
        /// <summary>
        /// Radio-button group names. Buttons sharing a name are mutually exclusive, so the
        /// Animation variants keep animation-page buttons apart from the other groups.
        /// </summary>
        public const string BasicAdvGropupName = "TracerBasicAdv";
        public const string BasicAdvGropupName_Animation = "TracerBasicAdvAnimation";

        public const string ColorButtonsGroupName = "TracerColorBtn";
        public const string ColorButtonsGroupName_Animation = "TracerColorBtn_Animation";

        public const double HueBrightnessWidth = 48;
        public const double LabelSliderSpaceHeight = 21;

        /// <summary>
        /// A #RRGGBB hex string with no alpha part. WPF colour conversion treats it as fully
        /// opaque.
        /// </summary>
        public const string HueBrightnessDefaultColor = "#02ff20";

        public const int HueBrightnessDefaultValue = 50;
        #endregion

        #region Default Color
        public const string DefaultRed = "#FF0000";
        public const string DefaultGray = "#FF424242";
        #endregion

        #region Registry  Path
        /// <summary>
        /// Escaped backslashes give the path SOFTWARE\IXVEVO\OMEN Ally. The path names no hive, so
        /// the registry hive is chosen by whatever code opens the key.
        /// </summary>
        public const string KeyOmenRootPath = "SOFTWARE\\IXVEVO\\OMEN Ally";
        public const string KeyAccRootName = "AccTracerLighting";
        public const string LastSettingZone = "UserLastSettingZone";
        #endregion

        #region Animation LED Speed
        /// <summary>
        /// Within each animation the values fall from Slow to Medium to Fast, so a smaller number
        /// pairs with a faster speed. For example, Breathing doubles from 0.7 to 1.4 to 2.8.
        /// </summary>
        public const double ShuffleSpeed_Fast = 1.5;
        public const double ShuffleSpeed_Medium = 2.5;
        public const double ShuffleSpeed_Slow = 4;
        public const double BreathingSpeed_Fast = 0.7;
        public const double BreathingSpeed_Medium = 1.4;
        public const double BreathingSpeed_Slow = 2.8;

        public const double BlinkingSpeed_Fast = 0.5;
        public const double BlinkingSpeed_Medium = 1;
        public const double BlinkingSpeed_Slow = 2;
        #endregion
    }
}
