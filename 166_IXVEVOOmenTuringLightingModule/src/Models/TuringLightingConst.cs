namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// The class defines the constant parameters used in the turing lighting module.
    /// </summary>
    public class TuringLightingConst
    {
        /// <summary>
        /// Specify the text value = "1".
        /// </summary>
        public const string Text_1 = "1";
        /// <summary>
        /// Specify the text value = "2".
        /// </summary>
        public const string Text_2 = "2";
        /// <summary>
        /// Specify the text value = "3".
        /// </summary>
        public const string Text_3 = "3";
        /// <summary>
        /// Specify the text value = "4".
        /// </summary>
        public const string Text_4 = "4";

        /// <summary>
        /// Specify the uri path of gradient1 image.
        /// </summary>
        public const string SysGradient1 = "/IXVEVO.Omen.TuringLightingModule;component/Assets/gradient-1.png";
        /// <summary>
        /// Specify the uri path of gradient2 image.
        /// </summary>
        public const string SysGradient2 = "/IXVEVO.Omen.TuringLightingModule;component/Assets/gradient-2.png";
        /// <summary>
        /// Specify the json file path of gradient1 preset.
        /// </summary>
        public const string Gradient1JSONFilePath = "IXVEVO.Omen.TuringLightingModule.JSON.Gradient1.json";
        /// <summary>
        /// Specify the json file path of gradient2 preset.
        /// </summary>
        public const string Gradient2JSONFilePath = "IXVEVO.Omen.TuringLightingModule.JSON.Gradient2.json";
        /// <summary>
        /// Specify the json file path of theme color code.
        /// </summary>
        public const string ThemeColorCodeFilePath = "IXVEVO.Omen.TuringLightingModule.JSON.ThemeColorCode.json";

        /// <summary>
        /// Specify the basic advance color picker region identifier name.
        /// </summary>
        public const string BasicAdvColorPickerRegion = "TuringBasicAdvColorPickerRegion";

        /// <summary>
        /// The region of turing lighting view to host the basic adv color view.
        /// </summary>
        public const string TuringLightingRegion = "TuringLightingRegion";

        /// <summary>
        /// Represents the black rtx image.
        /// </summary>
        public const string BLACK_RTX_IMAGE = "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforce rtx4080_4090.png";

        /// <summary>
        /// Represents the white rtx image.
        /// </summary>
        public const string WHITE_RTX_IMAGE = "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforcertx_white.png";
    }
}
