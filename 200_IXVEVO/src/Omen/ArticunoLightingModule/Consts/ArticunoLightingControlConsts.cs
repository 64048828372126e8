/*
 * Collects the string constants of the Articuno lighting module: its name, storage keys, resource
 * paths to chassis images, UI style names, Snowball and DaisyChain region names and a few flag
 * keys. Every member is a compile-time const, so its value is copied into each assembly that reads
 * it at build time, and changing a value means rebuilding those callers.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Consts
{
    /// <summary>
    /// Holds no state and no instance members; everything is read through the type name.
    /// </summary>
    public class ArticunoLightingControlConsts
    {
        //------------------------------- Module -------------------------------
        public const string LightingModule = "ArticunoLightingModule";
        //------------------------------- Keys -------------------------------
        public const string LightingMode = nameof(LightingMode);
        /// <summary>
        /// Each key equals its own identifier through nameof, so renaming one of these constants
        /// also changes the string, and anything stored or looked up under the old text no longer
        /// matches.
        /// </summary>
        public const string DeviceConfig = nameof(DeviceConfig);
        public const string LightingData = nameof(LightingData);
        public const string CustomLightingData = nameof(CustomLightingData);
        public const string Snowball = nameof(Snowball);
        public const string DaisyChain = nameof(DaisyChain);
        public const string ScanDevice = nameof(ScanDevice);
        public const string DeviceList = nameof(DeviceList);
        //------------------------------- Assets ------------------------------- 
        //Articuno
        public const string ArtiChassisImage = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Img_Arti_Chassis.png";
        //Lapras
        public const string LaprasPerspective_Black_Glass = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_Black_Glass.png";
        /// <summary>
        /// These image paths use the WPF pack URI form /AssemblyName;component/Path, so each image
        /// must be built as a resource of that assembly at the same folder, with the Lapras images
        /// in Assets/Lapras.
        /// </summary>
        public const string LaprasPerspective_White_Glass = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_White_Glass.png";
        public const string LaprasPerspective_Black_Metal = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_Black_Metal.png";
        public const string LaprasPerspective_White_Metal = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Perspective_White_Metal.png";
        public const string LaprasSide_Black_Glass = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Side_Black_Glass.png";
        public const string LaprasSide_White_Glass = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Lapras/Img_Side_White_Glass.png";
        //Articuno V2
        public const string ArticunoChassisImage = @"/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Img_Articuno_Chassis.png";
        //------------------------------- UI Style ------------------------------- 
        //Articuno style
        public const string ArtiLogoButtonStyle = @"ArtiLogoButtonStyle";
        /// <summary>
        /// Style values repeat their constant names verbatim, so a lookup by one of these strings
        /// matches only a resource keyed with exactly this text.
        /// </summary>
        public const string ArticunoLogoButtonStyle = @"ArticunoLogoButtonStyle";
        public const string ArtiLightBarButtonStyle = @"ArtiLightBarButtonStyle";
        public const string ArticunoLightBarButtonStyle = @"ArticunoLightBarButtonStyle";
        //Lapras style
        public const string LaprasLogoButtonStyle = @"LaprasLogoButtonStyle";
        public const string LaprasSingleButtonStyle = @"LaprasSingleButtonStyle";
        public const string LaprasCPUButtonStyle = @"LaprasCPUButtonStyle";
        //Noctali style
        public const string NoctaliSingleButtonStyle = @"NoctaliSingleButtonStyle";
        //Orisa style
        public const string OrisaLogoSideStyle = @"OrisaLogo_Side";
        /// <summary>
        /// Unlike the other style constants, the Orisa values differ from their identifiers:
        /// OrisaLogoSideStyle holds OrisaLogo_Side, so searching resources for the identifier name
        /// will not find them.
        /// </summary>
        public const string OrisaLogoPerspectiveStyle = @"OrisaLogo_Perspective";
        public const string OrisaLightBarSideStyle = @"OrisaLightBar_Side";
        public const string OrisaLightBarPerspectiveStyle = @"OrisaLightBar_Perspective";
        public const string OrisaFrontFanSideStyle = @"OrisaFrontFan_Side";
        public const string OrisaFrontFanPerspectiveStyle = @"OrisaFrontFan_Perspective";
        public const string OrisaCpuZoneStyle = @"OrisaCpuZone";

        /// <summary>
        /// Snowball and DaisyChain each have the same set of three region names, preset, feature
        /// and feature colour picker, and each value equals its identifier.
        /// </summary>
        public const string SnowballPresetRegion = "SnowballPresetRegion";
        public const string SnowballFeatureRegion = "SnowballFeatureRegion";
        public const string SnowballFeatureColorPickerRegion = "SnowballFeatureColorPickerRegion";

        public const string DaisyChainPresetRegion = "DaisyChainPresetRegion";
        public const string DaisyChainFeatureRegion = "DaisyChainFeatureRegion";
        public const string DaisyChainFeatureColorPickerRegion = "DaisyChainFeatureColorPickerRegion";

        /// <summary>
        /// These three keys are written as literals rather than nameof, yet still equal their
        /// identifiers.
        /// </summary>
        public const string ModuleName = "ModuleName";
        public const string IsEasyMode = "IsEasyMode";
        public const string IsArcane = "IsArcane";
    }
}
