/*
 * Collects the names the UI layer passes around: WPF pack URIs for images, string keys for
 * controls and views, bracketed tags and keys built from them, notification-badge numbers and one
 * shared Typeface. Nothing here computes anything at run time beyond parsing one Guid and building
 * the Typeface, and the only values that can change after start-up are two plain static string
 * fields. Most members are const, and the compiler copies a const into every assembly that reads
 * it, so a changed value reaches a caller only after that caller is rebuilt. The static readonly
 * fields and the expression-bodied properties are read from this assembly at run time, and reading
 * them runs the class's static initialization first. The only members built from others are the
 * four LightStudio keys, which join a tag to a name at compile time.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure;

namespace IXVEVO.Omen.Core.UI.Common
{
    /// <summary>
    /// A non-static class whose members are all static, so an instance offers nothing the type name
    /// does not. Its members behave in three different ways at run time. const values are inlined
    /// into callers and may appear in switch case labels and attribute arguments. static readonly
    /// fields are fixed once the type initializer has run. Expression-bodied static properties
    /// produce their value again on each read. Neither of the last two kinds can serve as a case
    /// label or an attribute argument.
    /// </summary>
    public class CommonUIConsts
    {
        /// <summary>
        /// WPF pack URI in the form "/&lt;assembly&gt;;component/&lt;path&gt;". It resolves to a
        /// resource compiled into the IXVEVO.Omen.Core.UI.Common assembly. Renaming that assembly
        /// or moving a file under Assets breaks every path in this class, with no compile-time
        /// error.
        /// </summary>
        public const string OmenLogo = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogo.png";
        /// <summary>
        /// The gray logo is a separate file from the colored one above, and nothing in this class
        /// derives one from the other, so a new logo needs both files replaced and both paths
        /// checked.
        /// </summary>
        public const string OmenLogoGray = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenLogoGray.png";
        /// <summary>
        /// Each Active/Inactive pair is two independent strings, and the pairing exists only in the
        /// member names. Repointing one member of a pair leaves its partner unchanged, so a change
        /// of icon for both states means editing both lines.
        /// </summary>
        public const string OmenNotebookImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active@2x.png";
        public const string OmenNotebookImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active@2x.png";
        /// <summary>
        /// The green, purple and white variants differ from the plain notebook icon only by a
        /// suffix in the file name. No method here builds these paths from a color value, so a new
        /// color needs new constants and a matching file under Assets.
        /// </summary>
        public const string OmenNotebookGreenImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-green@2x.png";
        public const string OmenNotebookGreenImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-green@2x.png";
        public const string OmenNotebookPurpleImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-purple@2x.png";
        public const string OmenNotebookPurpleImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-purple@2x.png";
        public const string OmenNotebookWhiteImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-white@2x.png";
        public const string OmenNotebookWhiteImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-white@2x.png";
        public const string OmenDesktopImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-desktop-active@2x.png";
        public const string OmenDesktopImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-desktop-active@2x.png";
        public const string HomeImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/home_inactive.png";
        public const string LightingImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-inactive.png";
        public const string LightingImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-inactive.png";
        public const string NetworkImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/network-speed-inactive.png";
        public const string NetworkImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/network-speed-inactive.png";
        public const string OverclockingImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/overclocking-inactive.png";
        public const string OverclockingImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/overclocking-inactive.png";
        public const string KeyboardImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-keyboard-active@2x.png";
        public const string KeyboardImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-keyboard-active@2x.png";
        public const string HeadsetImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-headset-active@2x.png";
        public const string HeadsetImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-headset-active@2x.png";
        public const string SpeakerImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_viper@3x.png";
        public const string SpeakerImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_viper@3x.png";
        public const string ImageGalleryIcon = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon-gallery.png";
        /// <summary>
        /// Images under Assets/HomeAssets form a set separate from the sidebar icons above. The
        /// same device can have a sidebar icon and a home image at different paths, so replacing a
        /// device's artwork means updating each path on its own.
        /// </summary>
        public const string TracerImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Omen_Tracer.png";
        public const string MindframeImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/OMEN_Headset_MindFrame.png";
        public const string DaisyMouseImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Daisy_Mouse.png";
        public const string McCreeMouseImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/McCree_Mouse.png";
        /// <summary>
        /// The file name holds a space, and the space is part of the path. The text must match the
        /// compiled resource name exactly, so renaming the file to drop the space means changing
        /// this string as well.
        /// </summary>
        public const string FuryMemoryLightingImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Kingston RAM.png";
        public const string MouseImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-mouse-active.png";
        public const string MouseImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-mouse-active@2x.png";
        public const string MousePadImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-mousepad-active@2x.png";
        public const string MousePadImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-mousepad-active@2x.png";
        public const string MousePadHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Outpost_MousePad.png";
        public const string DisplayImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-display-active.png";
        public const string DisplayImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-display-active.png";
        public const string MacrosImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/overclocking-inactive.png";
        public const string UpdateImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/update-inactive.png";
        public const string HelpImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/help-inactive.png";
        public const string FeedbackImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/feedback.png";
        public const string AcceleratorImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-accelerator-active@2x.png";
        /// <summary>
        /// Badge images sit in two places: the star and critical badges directly under Assets, and
        /// the three install-state icons under Assets/SilentInstall. Moving either folder breaks
        /// only the constants that name it, and the error shows at run time, when the image fails
        /// to load.
        /// </summary>
        public const string FeatureStarBadge = "/IXVEVO.Omen.Core.UI.Common;component/Assets/feature_badge.png";
        public const string FeatureInstallBadge = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SilentInstall/icon-install-app.png";
        public const string FeatureInstalledBadge = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SilentInstall/icon_installed-checked.png";
        public const string FeatureInstallingIcon = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SilentInstall/icon_installing.png";
        public const string CriticalUpdateBadge = "/IXVEVO.Omen.Core.UI.Common;component/Assets/feature_critical.png";
        public const string GameStreamImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/game_stream_active.png";
        public const string MyGamesImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/my-games.png";
        public const string MyGamesImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/my-games.png";
        public const string MyGamesImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/icon_mygames.png";
        public const string LightStudioImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/img-light-studio-2.png";
        public const string TuringImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/geforcertx-active@3x.png";
        public const string TuringImageHome = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/img_gforce rtx.png";
        public const string OptimizerImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon-optimizer.png";
        public const string OmenBroadcastImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_omenbroadcast.png";
        public const string MyHomeImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_home.png";
        public const string MyHomeImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_home.png";
        public const string OptimizerImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon-optimizer.png";
        public const string OmenBroadcastImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_omenbroadcast.png";
        public const string GenericChallengeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OGH_challenge@3x.png";
        public const string GenericGameImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OGH_gamegeneric@3x.png";
        public const string OmenBackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
        public const string SysPerfPurpleCircle = "/IXVEVO.Omen.Core.UI.Common;component/Assets/circle_purple.png";
        /// <summary>
        /// MinimizeImage and MinimizeImageV2 point at two different files, while maximize,
        /// normalize and close have one constant each. The class does not choose between the two
        /// minimize images; the member a caller reads decides which file is loaded.
        /// </summary>
        public const string MinimizeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Omen_Title_Bar_minimize.png";
        public const string MinimizeImageV2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_minimum_dark.png";
        public const string MaximizeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_maximize.png";
        public const string NormalizeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_normalize.png";
        public const string CloseImageV2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_close.png";
        /// <summary>
        /// The lighting theme gradients are stored as bitmaps, not as WPF brushes or color lists.
        /// Changing a theme's colors therefore means replacing the PNG under Assets, because this
        /// class holds no color data to edit.
        /// </summary>
        public const string GalaxyImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png";
        public const string VolcanoImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png";
        public const string JungleImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png";
        public const string OceanImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png";
        public const string ArcaneImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-arcane-theme.png";
        public const string UnicornImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/unicorn_gradient@3x.png";
        public const string OmenImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen_gradient.png";
        public const string SysGradient1Path = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SysGradient1.png";
        public const string SysGradient2Path = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SysGradient2.png";
        public const string AddImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png";
        public const string DeleteIconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png";
        /// <summary>
        /// Only the picture shown behind each slider is stored here. No hue or brightness values
        /// live in this class, so editing the image changes what the user sees and nothing else.
        /// </summary>
        public const string HueSliderImg = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
        public const string BrightSliderImg = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
        public const string LightSyncImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_light_sync.png";
        public const string FuryMemoryImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_omen_ram.png";
        public const string FirmwareUpdateImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_firmware_updates.png";
        public const string OmenProductImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/img_omen_product.png";
        public const string OmenProductImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/img_omen_product@2x.png";
        /// <summary>
        /// Mode and zone icons live under Assets/Common. In this block each member's Active or
        /// Inactive suffix matches an -active or -inactive suffix in its file name, so every pair
        /// here points at two different files.
        /// </summary>
        public const string Lighting_Static_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-active.png";
        public const string Lighting_Static_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-inactive.png";
        public const string Lighting_Animation_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-active.png";
        public const string Lighting_Animation_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-inactive.png";
        public const string Lighting_Off_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-active.png";
        public const string Lighting_Off_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-inactive.png";
        public const string Lighting_TaskLight_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-tasklight-active.png";
        public const string Lighting_TaskLight_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-tasklight-inactive.png";
        public const string LightingType_Chassis_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-chassis-active.png";
        public const string LightingType_Chassis_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-chassis-inactive.png";
        public const string LightingType_Memory_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-active.png";
        public const string LightingType_Memory_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-inactive.png";
        /// <summary>
        /// The V2 memory icons are a second pair of files next to the first. Both pairs remain
        /// members, and a caller picks a version by which member it reads.
        /// </summary>
        public const string LightingType_Memory_Active_V2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-active-v2.png";
        public const string LightingType_Memory_Inactive_V2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-inactive-v2.png";
        public const string LightingType_ARGB_Gen2_Active = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb-gen2-active.png";
        public const string LightingType_ARGB_Gen2_Inactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb-gen2-inactive.png";
        /// <summary>
        /// The RGB and ARGB zone icons have no active/inactive split. Each is one constant naming
        /// one file, whatever the state.
        /// </summary>
        public const string LightingType_RGB = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-rgb.png";
        public const string LightingType_ARGB = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb.png";
        public const string OverlayImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_Overlays.png";
        public const string OverlayImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_Overlays.png";

        //Control constants - For consistency & reduce typos
        public const string HomeControl = "HomeControl";  

        /// <summary>
        /// Each control key is plain text compared by value, and the field name is only a C# alias
        /// for it. Two fields with equal text are interchangeable. A mistyped literal written
        /// elsewhere still compiles but never equals any key here. Changing a key's text changes
        /// what every rebuilt caller compares against, while callers that have not been rebuilt
        /// keep the old inlined text.
        /// </summary>
        public const string LightingControl = "LightingControl";
        public const string DragonLightingControl = "DragonLightingControl";
        public const string PerseusLightingControl = "PerseusLightingControl";
        /// <summary>
        /// The stored text ends in V2 while the member name does not. Comparisons against this
        /// constant see TyphonLightingControlV2, and a text search for the member name will not
        /// find the value.
        /// </summary>
        public const string TyphonLightingControl = "TyphonLightingControlV2";
        public const string OverclockingControl = "OverclockingControl";
        public const string OverclockingAMDControl = "OverclockingAMDControl";
        public const string NetworkBoosterControl = "NetworkBoosterControl";
        public const string KeyboardControl = "KeyboardControl";
        public const string MacrosControl = "MacrosControl";
        public const string FourZoneControl = "FourZoneControl";
        public const string PrivacyControl = "PrivacyControl";

        /// <summary>
        /// These keys share the PerformanceControl start. For example,
        /// "PerformanceControlV2CustomFanCurve".StartsWith("PerformanceControl") is true, so only
        /// an exact comparison keeps the base key apart from its V2 and desktop variants.
        /// </summary>
        public const string PerformanceControl = "PerformanceControl";
        public const string PerformanceControlV2 = "PerformanceControlV2";
        public const string PerformanceControlV2CustomFanCurve = "PerformanceControlV2CustomFanCurve";
        public const string PerformanceControlV2Unleashed = "PerformanceControlV2Unleashed";

        public const string PerformanceControlDesktop = "PerformanceControlDesktop";
        /// <summary>
        /// CustomFanCurve and CustomFanCurveNew differ only by the trailing New. As with the other
        /// performance keys, a prefix test cannot tell them apart, but an exact comparison can.
        /// </summary>
        public const string PerformanceControlDesktopCustomFanCurve = "PerformanceControlDesktopCustomFanCurve";
        public const string PerformanceControlDesktopCustomFanCurveNew = "PerformanceControlDesktopCustomFanCurveNew";

        public const string FanControl = "FanControl";
        public const string TracerLightingControl = "TracerLightingControl";

        public const string LightSyncControl = "LightSyncControl";
        public const string LightStudioControl = "LightStudioControl";

        /// <summary>
        /// Each tag starts with '[' and ends with ']', and no plain key in this class starts with
        /// '['. A key built from a tag can therefore be told from a control key by its first
        /// character alone.
        /// </summary>
        public const string LaunchPrefix = "[LAUNCH]";
        public const string OverlaysPrefix = "[OVERLAYS]";
        public const string InstallPrefix = "[INSTALL]";
        public const string UninstallPrefix = "[UNINSTALL]";
        public const string LearnMorePrefix = "[LEARN]";

        /// <summary>
        /// Joining two const strings is folded by the compiler, so this member is itself a const
        /// holding [INSTALL]LightStudio, and the three lines below work the same way. Splitting
        /// "[LAUNCH]LightStudio" at its first ']', which is at index 7, leaves "LightStudio" from
        /// index 8 on. Changing a tag changes every key built from it, but callers see the change
        /// only after they are rebuilt.
        /// </summary>
        public const string LightStudioInstall = InstallPrefix + "LightStudio";
        public const string LightStudioLaunch = LaunchPrefix + "LightStudio";
        public const string LightStudioUninstall = UninstallPrefix + "LightStudio";
        public const string LightStudioLearnMore = LearnMorePrefix + "LightStudio";
        public const string LightStudioLearnMoreLink = "https://shop.example/";
        /// <summary>
        /// Uses the ms-windows-store protocol, which Windows hands to the Store app. The pdp path
        /// with a productid query parameter selects which product page opens.
        /// </summary>
        public const string LightStudioInstallUri = "ms-windows-store://pdp/?productid=YOUR_STORE_PRODUCT_ID";
        public const string LightStudioAppId = "YOUR_STORE_APP_ID";
        public const string PublisherId = "YOUR_STORE_PUBLISHER_ID";

        /// <summary>
        /// These two keys are lower-case, unlike the PascalCase keys around them. string equality
        /// with == or Equals is ordinal and case-sensitive, so "OptionalApp" would not equal
        /// OptionalApp's value "optionalapp".
        /// </summary>
        public const string OptionalApp = "optionalapp";
        public const string PromotionalApp = "promotion";

        /// <summary>
        /// Most headset keys follow Accessory + family + feature + Control in both the member name
        /// and the text. Some do not, so a key cannot always be derived by joining those parts, and
        /// each one should be read as written.
        /// </summary>
        public const string AccessoryHeadsetLightingControl = "AccessoryHeadsetLightingControl";
        public const string AccessoryHeadsetCoolingControl = "AccessoryHeadsetCoolingControl";
        public const string AccessoryHeadsetZazuLightingControl = "AccessoryHeadsetZazuLightingControl";
        public const string AccessoryHeadsetZazuCoolingControl = "AccessoryHeadsetZazuCoolingControl";
        public const string AccessoryHeadsetZazuSettingsControl = "AccessoryHeadsetZazuSettingsControl";
        public const string AccessoryHeadsetAudioLabControl = "AccessoryHeadsetAudioLabControl";
        public const string AccessoryHeadsetZazuAudioLabControl = "AccessoryHeadsetZazuAudioLabControl";
        public const string AccessoryHeadsetSombraAudioLabControl = "AccessoryHeadsetSombraAudioLabControl";
        public const string AccessoryHeadsetFoghornAudioLabControl = "AccessoryHeadsetFoghornAudioLabControl";
        public const string AccessorySpeakerViperAudioLabControl = "AccessorySpeakerViperAudioLabControl";
        public const string AccessorySpeakerViperLightingControl = "AccessorySpeakerViperLightingControl";
        /// <summary>
        /// The stored text is PharahPowerControl, without the Accessory start that the member name
        /// and its neighbours' text carry. Comparisons must use this constant rather than a string
        /// assembled from the family and feature parts.
        /// </summary>
        public const string AccessoryHeadsetPharahPowerControl = "PharahPowerControl";
        public const string AccessoryHeadsetPharahAudioLabControl = "AccessoryHeadsetPharahAudioLabControl";
        public const string AccessoryHeadsetPharahLightingControl = "AccessoryHeadsetPharahLightingControl";
        public const string AccessoryHeadsetPharahSettingsControl = "AccessoryHeadsetPharahSettingsControl";

        public const string AccessoryKeyboardLightingControl = "AccessoryKeyboardLightingControl";
        public const string AccessoryMouseLightingControl = "AccessoryMouseLightingControl";
        public const string AccessoryMouseLightingV2Control = "AccessoryMouseLightingV2Control";
        public const string AccessoryKeyboardMacrosControl = "AccessoryKeyboardMacrosControl";
        public const string AccessoryMouseMacroControl = "AccessoryMouseMacroControl";
        public const string AccessoryMouseMacroV2Control = "AccessoryMouseMacroV2Control";
        public const string MacroCreatorControl = "MacroCreatorControl";
        public const string AccessoryMouseSettingControl = "AccessoryMouseSettingControl";
        public const string AccessoryMousePadLightingControl = "AccessoryMousePadLightingControl";      
        /// <summary>
        /// The member name uses the family name, but the text is the generic
        /// AccessoryMouseSettingV2Control. Renaming the member leaves every caller comparing
        /// against the same text.
        /// </summary>
        public const string McCreeSettingControl = "AccessoryMouseSettingV2Control";
        public const string McCreePowerControl = "McCreePowerControl";

        public const string MacroAssignControl = "MacroAssignControl";

        /// <summary>
        /// Three tutorial versions coexist as separate keys. The member names begin with Accessory
        /// but the stored text does not, so the text is MacroTutorialControl,
        /// MacroTutorialControlV2 and MacroTutorialControlV3.
        /// </summary>
        public const string AccessoryMacroTutorialControl = "MacroTutorialControl";
        public const string AccessoryMacroTutorialControlV2 = "MacroTutorialControlV2";
        public const string AccessoryMacroTutorialControlV3 = "MacroTutorialControlV3";
        public const string BLOCK_UI_CONTROL = "BlockUIControl";
        public const string GameLauncherControl = "GameLauncherControl";

        /// <summary>
        /// Gallery keys mix Control and View endings in their text: GalleryUpload holds
        /// ImageUploadControl, and GalleryMyPage holds MyPageView. The member name therefore does
        /// not predict the text, and a text search has to use the value itself.
        /// </summary>
        public const string ImageGalleryControl = "ImageGalleryControl";
        public const string ImageGalleryControlV2 = "ImageGalleryControlV2";
        public const string GalleryUpload = "ImageUploadControl";
        public const string EditUpload = "EditUpload";
        public const string GalleryMyScreenshots = "GalleryMyScreenshots";
        public const string GalleryMyPage = "MyPageView";


        /// <summary>
        /// The text is AwarenessControl, without the Game start the member name has.
        /// </summary>
        public const string GameAwarenessControl = "AwarenessControl";

        /// <summary>
        /// Because the property is expression-bodied, each read parses the literal and returns a
        /// new Guid. Guid is a struct compared by value, so two reads still compare equal with ==.
        /// As a property and not a const, it cannot be a case label, and a malformed literal would
        /// throw FormatException at each read rather than fail to compile.
        /// </summary>
        public static Guid OMEN_AI_WIDGET_GUID => new Guid("1217A597-F24A-4DB0-92B8-004E43683013");

        /// <summary>
        /// Eight of these nine keys begin with AutoOverclocking, and the ninth begins with
        /// AutoUnderVoltage. A prefix test on AutoOverclocking matches all eight, so telling the
        /// main page from its tutorial, benchmark, confirm, running or preset steps needs an exact
        /// comparison.
        /// </summary>
        public const string AutoOverclockingControl = "AutoOverclockingControl";
        public const string AutoUnderVoltageControl = "AutoUnderVoltageControl";
        public const string AutoOverclockingTutorialControl = "AutoOverclockingTutorialControl";
        public const string AutoOverclockingGettingStartControl = "AutoOverclockingGettingStartControl";
        public const string AutoOverclockingBenchmarkProgress = "AutoOverclockingBenchmarkProgress";
        public const string AutoOverclockingConfirmOCControl = "AutoOverclockingConfirmOCControl";
        public const string AutoOverclockingRunningOCControl = "AutoOverclockingRunningOCControl";
        public const string AutoOverclockingPresetDeleteControl = "AutoOverclockingPresetDeleteControl";
        public const string AutoOverclockingCreatePreset = "AutoOverclockingCreatePreset";

        public const string DraxSettingControl = "DraxSettingControl";
        /// <summary>
        /// The V2UI keys end in V2UI rather than Control and sit beside the older Control keys for
        /// the same family. Both forms are members of this class, so each has to be matched on its
        /// own.
        /// </summary>
        public const string DraxSettingV2UI = "DraxSettingV2UI";
        public const string DraxWindowMirrorControl = "DraxWindowMirrorControl";
        public const string DraxLightingControl = "DraxLightingControl";
        public const string DraxLightingV2UI = "DraxLightingV2UI";
        public const string DojoLightingUI = "DojoLightingUI";
        public const string Lumiere2LightingControl = "Lumiere2LightingControl";
        /// <summary>
        /// The display accessory's lighting and picture keys store Kimura-prefixed text that the
        /// member names lack. The performance key's text matches its member name, so the three do
        /// not follow one pattern.
        /// </summary>
        public const string AccessoryDisplayLightingControl = "KimuraLightingControl";
        public const string AccessoryDisplayPerformanceControl = "AccessoryDisplayPerformanceControl";
        public const string AccessoryDisplayPictureControl = "KimuraPictureControl";

        public const string TuringLightingControl = "TuringLightingControl";

        public const string DriverDetectControl = "DriverDetectControl";

        public const string TurbulenceLightingControl = "TurbulenceLightingControl";
        public const string TurbulencePerformanceControl = "TurbulencePerformanceControl";
        public const string TurbulencePictureControl = "TurbulencePictureControl";

        public const string LoginManagementControl = "LoginManagementControl";

        public const string DummyControl = "DummyControl1";
        /// <summary>
        /// A Control-style member name holds the View-style text LaunchView. Code comparing against
        /// this constant matches LaunchView, not the text MyHomeControl.
        /// </summary>
        public const string MyHomeControl = "LaunchView";

        public const string JawaLightingControl = "JawaLightingControl";
        public const string JawaPictureControl = "JawaPictureControl";
        public const string JawaDisplayControl = "JawaDisplayControl";
        public const string EwokPictureControl = "EwokPictureControl";
        public const string EwokDisplayControl = "EwokDisplayControl";
        public const string EwokLightingControl = "EwokLightingControl";

        /// <summary>
        /// A static property, not a const, so unlike its neighbours it cannot be a switch case
        /// label or an attribute argument. Its text is read from this assembly at run time instead
        /// of being copied into callers.
        /// </summary>
        public static string PERFORMANCE_PAGE_CONTROL => "PerformancePageControl";

        public const string MemoryLightingControl = "MemoryLightingControl";

        public const string OrisaLightingControl = "OrisaLightingControl";

        public const string LaprasLightingControl = "LaprasLightingControl";

        public const string NoctaliLightingControl = "NoctaliLightingControl";

        /// <summary>
        /// From here on, several families each have keys of the form family + feature + Control,
        /// with features such as Lighting, Macro, Setting and Power. Each key is written out in
        /// full rather than built from parts, so adding a feature to a family means adding a line.
        /// </summary>
        public const string Daffy2LightingControl = "Daffy2LightingControl";
        public const string Daffy2MacroControl = "Daffy2MacroControl";
        public const string Daffy2SettingControl = "Daffy2SettingControl";

        public const string Drake2LightingControl = "Drake2LightingControl";
        public const string Drake2MacroControl = "Drake2MacroControl";
        public const string Drake2SettingControl = "Drake2SettingControl";

        public const string GraphicsSwitcherControl = "GraphicsSwitcherControl";

        public const string LCDDisplayControl = "LCDDisplayControl";

        /// <summary>
        /// The stored text adds Main, so it reads OMENOverclockingMainControl, while the member
        /// name does not include that word.
        /// </summary>
        public const string OMENOverclockingControl = "OMENOverclockingMainControl";

        public const string KeyboardRemapControl = "KeyboardRemapControl";

        public const string SmartAccessGraphicsControl = "SmartAccessGraphicsControl";

        public const string WinstonPowerControl = "WinstonPowerControl";
        public const string WinstonLightingControl = "WinstonLightingControl";
        public const string WinstonMacroControl = "WinstonMacroControl";
        public const string WinstonSettingControl = "WinstonSettingControl";

        public const string Woody2LightingControl = "Woody2LightingControl";
        public const string Woody2MacroControl = "Woody2MacroControl";

        public const string CirrusDisplayControl = "CirrusDisplayControl";
        public const string CirrusPictureControl = "CirrusPictureControl";

        public const string JolteonPowerControl = "JolteonPowerControl";
        public const string JolteonLightingControl = "JolteonLightingControl";
        public const string JolteonMacroControl = "JolteonMacroControl";
        public const string JolteonSettingControl = "JolteonSettingControl";

        public const string RathPictureControl = "RathPictureControl";
        public const string RathDisplayControl = "RathDisplayControl";

        /// <summary>
        /// From Hypno through Sackboy, every family has Picture, Setting and Overlay keys, and some
        /// add Lighting or Audio. In this run each key's text equals its member name, so a search
        /// by either one finds it.
        /// </summary>
        public const string HypnoPictureControl = "HypnoPictureControl";
        public const string HypnoSettingControl = "HypnoSettingControl";
        public const string HypnoOverlayControl = "HypnoOverlayControl";

        public const string ReddPictureControl = "ReddPictureControl";
        public const string ReddSettingControl = "ReddSettingControl";
        public const string ReddOverlayControl = "ReddOverlayControl";

        public const string NookPictureControl = "NookPictureControl";
        public const string NookSettingControl = "NookSettingControl";
        public const string NookOverlayControl = "NookOverlayControl";

        public const string KKSliderPictureControl = "KKSliderPictureControl";
        public const string KKSliderSettingControl = "KKSliderSettingControl";
        public const string KKSliderOverlayControl = "KKSliderOverlayControl";

        public const string GulliverPictureControl = "GulliverPictureControl";
        public const string GulliverSettingControl = "GulliverSettingControl";
        public const string GulliverOverlayControl = "GulliverOverlayControl";

        public const string IsabellePictureControl = "IsabellePictureControl";
        public const string IsabelleSettingControl = "IsabelleSettingControl";
        public const string IsabelleOverlayControl = "IsabelleOverlayControl";

        public const string BlathersPictureControl = "BlathersPictureControl";
        public const string BlathersSettingControl = "BlathersSettingControl";
        public const string BlathersOverlayControl = "BlathersOverlayControl";

        public const string ResettiPictureControl = "ResettiPictureControl";
        public const string ResettiSettingControl = "ResettiSettingControl";
        public const string ResettiOverlayControl = "ResettiOverlayControl";

        public const string JynxPictureControl = "JynxPictureControl";
        public const string JynxSettingControl = "JynxSettingControl";
        public const string JynxOverlayControl = "JynxOverlayControl";

        public const string MewPictureControl = "MewPictureControl";
        public const string MewLightingControl = "MewLightingControl";
        public const string MewSettingControl = "MewSettingControl";
        public const string MewOverlayControl = "MewOverlayControl";

        public const string RaidenPictureControl = "RaidenPictureControl";
        public const string RaidenSettingControl = "RaidenSettingControl";
        public const string RaidenOverlayControl = "RaidenOverlayControl";

        public const string SpyroPictureControl = "SpyroPictureControl";
        public const string SpyroSettingControl = "SpyroSettingControl";
        public const string SpyroOverlayControl = "SpyroOverlayControl";

        public const string PaRappaPictureControl = "PaRappaPictureControl";
        public const string PaRappaSettingControl = "PaRappaSettingControl";
        public const string PaRappaOverlayControl = "PaRappaOverlayControl";

        public const string RatchetPictureControl = "RatchetPictureControl";
        public const string RatchetSettingControl = "RatchetSettingControl";
        public const string RatchetOverlayControl = "RatchetOverlayControl";

        public const string ClankPictureControl = "ClankPictureControl";
        public const string ClankSettingControl = "ClankSettingControl";
        public const string ClankOverlayControl = "ClankOverlayControl";

        public const string DrakePictureControl = "DrakePictureControl";
        public const string DrakeSettingControl = "DrakeSettingControl";
        public const string DrakeOverlayControl = "DrakeOverlayControl";
        public const string DrakeAudioControl = "DrakeAudioControl";

        public const string CrashPictureControl = "CrashPictureControl";
        public const string CrashLightingControl = "CrashLightingControl";
        public const string CrashSettingControl = "CrashSettingControl";
        public const string CrashOverlayControl = "CrashOverlayControl";
        public const string CrashAudioControl = "CrashAudioControl";

        public const string SpikePictureControl = "SpikePictureControl";
        public const string SpikeLightingControl = "SpikeLightingControl";
        public const string SpikeSettingControl = "SpikeSettingControl";
        public const string SpikeOverlayControl = "SpikeOverlayControl";
        public const string SpikeAudioControl = "SpikeAudioControl";

        public const string SlyPictureControl = "SlyPictureControl";
        public const string SlyLightingControl = "SlyLightingControl";
        public const string SlySettingControl = "SlySettingControl";
        public const string SlyOverlayControl = "SlyOverlayControl";
        public const string SlyAudioControl = "SlyAudioControl";

        public const string MegaDrivePictureControl = "MegaDrivePictureControl";
        public const string MegaDriveLightingControl = "MegaDriveLightingControl";
        public const string MegaDriveSettingControl = "MegaDriveSettingControl";
        public const string MegaDriveOverlayControl = "MegaDriveOverlayControl";
        public const string MegaDriveAudioControl = "MegaDriveAudioControl";
        /// <summary>
        /// MegaDrive is the only family with a GearSwitch key, so a routine that walks the common
        /// feature set of these families finds no GearSwitch key for any other family.
        /// </summary>
        public const string MegaDriveGearSwitchControl = "MegaDriveGearSwitchControl";

        public const string SackboyPictureControl = "SackboyPictureControl";
        public const string SackboySettingControl = "SackboySettingControl";
        public const string SackboyOverlayControl = "SackboyOverlayControl";

        public const string PowerOptionControl = "PowerOptionControl";

        /// <summary>
        /// The member name says QuickSetup but the text is OptimizerLauncherControl. Comparisons
        /// match the text, so a search for QuickSetup will not find the value.
        /// </summary>
        public const string QuickSetupControl = "OptimizerLauncherControl";

        public const string GameBoosterControl = "GameBoosterControl";

        public const string SystemCleanerControl = "SystemCleanerControl";

        public const string ArticunoLightingControl = "ArticunoLightingControl";
        public const string SnowballLightingControl = "SnowballLightingControl";
        public const string SnowflakeLightingControl = "SnowflakeLightingControl";

        /// <summary>
        /// The DaisyChain family pairs a Lighting key with a Fan key, unlike the Articuno, Snowball
        /// and Snowflake lines above, which have a Lighting key only.
        /// </summary>
        public const string DaisyChainLightingControl = "DaisyChainLightingControl";
        public const string DaisyChainFanControl = "DaisyChainFanControl";

        public const string AMDCurveOptimizerControl = "AMDCurveOptimizerControl";

        public const string GAME_INFO_CONTROL = "GameInfoControl";

        #region --MenuItem GA:ClickFromWhichLevelMenu Names

        /// <summary>
        /// Its text equals its member name, so renaming the member without changing the string
        /// keeps existing comparisons working.
        /// </summary>
        public const string ClickFromWhichLevelMenu = "ClickFromWhichLevelMenu";

        public const string MarketPlace = "MarketPlace";

        #endregion

        #region Main Menu Images (Home)
        /// <summary>
        /// One image per device family for the main menu. A family with several finishes has one
        /// member per finish, as the Snowball, Snowflake, Orisa and Lapras groups show. All paths
        /// in this region sit under Assets/HomeAssets, so moving that folder breaks each of them.
        /// </summary>
        public const string OmenProductHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/OMEN_Product.png";
        public const string HpProductHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/HP_Product.png";
        public const string CyprusHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Cyprus.png";
        public const string DRXHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/DRX.png";
        public const string DuskersHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Duskers.png";
        public const string DragonsHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Dragons.png";
        public const string GamoraHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Gamora.png";
        public const string HolmesGHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/HolmesG.png";
        public const string HurricaneHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Hurricane.png";
        public const string MarlinsHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Marlins.png";
        public const string MilosHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Milos.png";
        public const string PiratesHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Pirates.png";
        public const string SantoriniHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Santorini.png";
        public const string TracerHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Tracer.png";
        public const string TyphonHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Typhon.png";
        public const string StarmadeHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Starmade.png";
        public const string ValkyrieHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Valkyrie.png";
        public const string MallorcaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Mallorca.png";
        public const string NimbatusHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Nimbatus.png";
        public const string TaffytaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Taffyta.png";
        public const string VanellopeHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Vanellope.png";
        public const string CybugHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Cybug.png";
        public const string RalphHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Ralph.png";
        public const string HendricksHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Hendricks.png";
        public const string NoletsHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Nolets.png";
        public const string Roku_OpihrHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Roku_Opihr.png";
        public const string CalhounHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Calhoun.png";
        public const string ModenaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Modena.png";
        public const string NoctaliHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Noctali.png";
        public const string BigRedHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/BigRed.png";
        public const string BrunoBearHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/BrunoBear.png";
        public const string QuakerHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Quaker.png";
        public const string RoareeHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Roaree.png";
        public const string TheTigerHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/TheTiger.png";
        public const string VocoHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Voco.png";
        public const string RitchieHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Ritchie.png";
        public const string AvidHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Avid.png";
        public const string SnowballWhiteHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Snowball-White.png";
        public const string SnowballPandaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Snowball-Panda.png";
        public const string SnowballBlackHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Snowball-Black.png";
        public const string SnowballBlackGlassHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Snowball-Black-Glass.png";
        public const string SnowflakePandaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Snowflake-Panda.png";
        public const string SnowflakeBlackHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Snowflake-Black.png";
        /// <summary>
        /// OtherImage names no family, in either the member name or the file name.
        /// </summary>
        public const string OtherImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Other.png";
        public const string JolteonHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Jolteon.png";
        public const string DaffyHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Daffy.png";
        public const string Drake2HomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Drake2.png";
        public const string JawaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Jawa.png";
        public const string KimuraHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Kimura.png";
        public const string MeiMousePadHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Mei_MousePad.png";
        public const string OrisaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Orisa.png";
        public const string OrisaPlusHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Orisa_Plus.png";
        public const string OrisaPremiumHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Orisa_Premium.png";
        public const string PerseusHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Perseus.png";
        public const string TurbulenceHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Turbulence.png";
        public const string WoodstockHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Woodstock.png";
        public const string Woody2HomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Woody2.png";
        public const string WinstonHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Winston.png";
        public const string ZazuHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Zazu.png";
        public const string SombraHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/img_sombra_headset@3x.png";
        public const string FoghornHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/img_foghorn_black_headset@3x.png";
        public const string PharahHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Pharah.png";
        public const string ViperHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/img_viper_speaker@3x.png";
        public const string CirrusHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Cirrus.png";
        public const string RathHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Rath.png";
        public const string HypnoHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Hypno.png";
        public const string ReddHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Redd.png";
        public const string NookHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Nook.png";
        public const string KKSliderHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/KKSlider.png";
        public const string GulliverHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Gulliver.png";
        public const string IsabelleHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Isabelle.png";
        public const string BlathersHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Blathers.png";
        public const string ResettiHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Resetti.png";
        public const string JynxHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Jynx.png";
        public const string MewHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Mew.png";
        public const string RaidenHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Raiden.png";
        public const string SpyroHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Spyro.png";
        public const string PaRappaHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/PaRappa.png";
        public const string RatchetHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Ratchet.png";
        public const string ClankHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Clank.png";
        public const string DrakeHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Drake.png";
        public const string CrashHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Crash.png";
        public const string SpikeHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Spike.png";
        public const string SlyHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Sly.png";
        public const string MegaDriveHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/MegaDrive.png";
        public const string SackboyHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Sackboy.png";
        public const string ArtiHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Arti.png";
        public const string ArticunoHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Articuno.png";
        /// <summary>
        /// The Lapras members drop the HomeImage suffix that the other members of this region
        /// carry, although their files sit in the same folder.
        /// </summary>
        public const string Lapras_White_Glass = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Lapras_White_Glass.png";
        public const string Lapras_White_Metal = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Lapras_White_Metal.png";
        public const string Lapras_Black_Glass = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Lapras_Black_Glass.png";
        public const string Lapras_Black_Metal = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/Lapras_Black_Metal.png";
        public const string DaisyChainHomeImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/DaisyChain.png";
        #endregion

        #region System Perf Control
        public const string FirmwareUpdateControl = "FirmwareUpdateControl";
        #endregion

        #region Right Bottom Images
        /// <summary>
        /// One icon per platform. They live under HomeAssets with the home images, not in a folder
        /// of their own.
        /// </summary>
        public const string AndroidImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/icon_android.png";
        public const string IosImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/icon_ios.png";
        public const string WinImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/HomeAssets/icon_win.png";
        #endregion

        #region CPU Page
        public const string PrioritizationImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_prioritization_active@2x.png";
        public const string SettingsImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_settings_active@2x.png";
        public const string CpuImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_active@2x.png";
        public const string PresetImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_active@2x.png";
        public const string MemoryImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/memory_active.png";
        public const string PrioritizationImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_prioritization_inactive@2x.png";
        public const string SettingsImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_settings_inactive@2x.png";
        public const string CpuImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_inactive@2x.png";
        public const string PresetImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_inactive@2x.png";
        public const string MemoryImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/memory_inactive.png";
        public const string TracerSleepModeImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/sleep_mode_Active@3x.png";
        public const string TracerActiveModeImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/active_mode_active@3x.png";
        public const string TracerSleepModeImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/sleep_mode@3x.png";
        public const string TracerActiveModeImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Tracer/active_mode@3x.png";
        public const string DragonExteriorModeImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/exterior_mode@3x.png";
        public const string DragonExteriorModeImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/exterior_mode_active@3x.png";
        public const string DragonKeyboardModeImageActive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/keyboard_mode_Active@3x.png";
        public const string DragonKeyboardModeImageInactive = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/keyboard_mode@3x.png";
        #endregion

        #region User Account
        public const string MyGamesHelp = "MyGamesHelp";
        #endregion

        #region My Stuff My Gear
        public const string FromMenu = "FromMenu";

        /// <summary>
        /// The text MyStuffCardClicked is the same as ServiceFromLaunchPanel's text further down. A
        /// comparison against either one also matches the other.
        /// </summary>
        public const string MYSTUFF_CARD_CLICKED = "MyStuffCardClicked";

        public const string GETGEAR = "GETGEAR";

        /// <summary>
        /// camelCase text; comparisons with == are case-sensitive, so "UserName" would not match.
        /// </summary>
        public const string USERNAME = "userName";

        /// <summary>
        /// These are three region-name keys. MINI_FEATURE_REGION_NAME carries a _NAME suffix the
        /// other two lack, but all three are plain text keys matched by exact value.
        /// </summary>
        public const string ENTIRE_REGION = "EntireRegion";
        public const string FEATURE_REGION = "FeatureRegion";
        public const string MINI_FEATURE_REGION_NAME = "MiniFeatureRegion";
        #endregion

        #region --Version Updates

        /// <summary>
        /// A verbatim string, so the backslash stays a literal character. Written as a regular
        /// literal, \O would be an unrecognized escape and would not compile. The text has no root
        /// part, so it names a subpath rather than a full location.
        /// </summary>
        public const string OMEN_RELEASE_NOTES_PATH = @"Software\OmenReleaseNotes";
        public const string OPT_OUT_SHOW_MODAL = "OptOutShowModal";

        #endregion

        #region -- From Launch Panel --

        /// <summary>
        /// GearFromLaunchPanel holds MyGearCardClicked, and ServiceFromLaunchPanel holds
        /// MyStuffCardClicked, the same text as MYSTUFF_CARD_CLICKED above. Code comparing against
        /// those two cannot tell which one it was given.
        /// </summary>
        public const string GearFromLaunchPanel = "MyGearCardClicked";
        public const string ServiceFromLaunchPanel = "MyStuffCardClicked";
        /// <summary>
        /// The text ends in Clicked, matching the two launch-panel keys above, and not the
        /// bracketed INSTALL tag used for the composed keys.
        /// </summary>
        public const string InstallButton = "InstallButtonClicked";

        #endregion

        #region--Notification Badge

        /// <summary>
        /// The badge font sizes are int constants. A WPF FontSize is a double, and C# converts int
        /// to double implicitly, so these can be assigned to it without a cast.
        /// </summary>
        public const int NotificationCountFontSizeNine = 9;

        public const int NotificationCountFontSizeEight = 8;

        public const int NotificationCountFontSizeTwelve = 12;

        /// <summary>
        /// Also nine, like NotificationCountFontSizeNine, but a separate constant. Changing one
        /// does not change the other.
        /// </summary>
        public const int NotificationMaxCount = 9 ;

        public const string PlusString = "+";
        #endregion

        /// <summary>
        /// static readonly, not const, so callers read the text from this assembly at run time and
        /// see a change without being rebuilt, but the field cannot be a case label. Reading any
        /// such field first runs the class's static initialization, which includes building
        /// NotificationCountFont.
        /// </summary>
        public static readonly string ProfileFeatureName = "Profiles";
        public static readonly string MyGamesModule = "MyGames";

        /// <summary>
        /// Built once during static initialization and shared by every reader, so all badge text
        /// drawn with it uses the same instance. It asks for the family named GothamBook with
        /// normal style, bold weight and medium stretch. The font is looked up by that name rather
        /// than loaded from a file in this class.
        /// </summary>
        public static readonly Typeface NotificationCountFont = new Typeface(new FontFamily("GothamBook"), FontStyles.Normal, FontWeights.Bold, FontStretches.Medium);

        public static readonly string GeForceNowPromo = "GeForceNowPromo";

        /// <summary>
        /// The text is the previous field's text with promo- in front, but it is written out in
        /// full rather than joined from that field. Changing one does not change the other, and
        /// this property returns the same literal on every read.
        /// </summary>
        public static string GeForceNowPromotionalTile => "promo-GeForceNowPromo";

        /// <summary>
        /// Three underscores. Splitting "a___b" on this separator gives "a" and "b", but a part
        /// that itself contains three underscores would split into more pieces than expected.
        /// </summary>
        public static string MarketplaceSeparator => "___";

        /// <summary>
        /// These headings and the Game label are properties returning fixed English text, evaluated
        /// on each read. They hold no translated form.
        /// </summary>
        public static string MinimumSystemRequirements => "Minimum System Requirements";

        public static string RecommendedSystemRequirements => "Recommended System Requirements";

        public static string Game => "Game";

        #region Game Info Control Actions

        /// <summary>
        /// A static property, like the headings above, so it cannot be a case label even though its
        /// text never changes.
        /// </summary>
        public static string SelectChipAction => "SelectChipAction";

        #endregion Game Info Control Actions

        public static readonly string FeedbackControl = "OmenFeedbackControl";

        public static readonly string SupportControl = "SupportControl";

        /// <summary>
        /// MenuControl and NoNavigate are neither const nor readonly, so any code can assign them,
        /// and every later reader in the process sees the new text.
        /// </summary>
        public static string MenuControl = "MenuControl";

        public static string NoNavigate = "NoNavigate";

        #region App Launch Navigation Params
        public static readonly string LaunchControlNavigationParameters = "LaunchControlNavigationParameters";
        #endregion

        public static readonly string OmenCCFeedbackEmail = "app.feedback@example.com";
        /// <summary>
        /// Spaces are stored as %20, which means the text is already percent-encoded for a URI.
        /// Encoding it again would turn each %20 into %2520, and the reader would see the percent
        /// signs.
        /// </summary>
        public static readonly string OmenCCFeedbackEmailSubject = "OMEN%20Gaming%20Hub%20Feedback";

        public const string Friends = "Friends";
        public const string Requests = "Requests";

        public const string MyUploadPage = "MyUploadPage";
        public const string WeGameView = "WeGameView";

        public const string GameStoreControl = "GameStoreControl";
        public const string DealsView = "DealsView";
        public const string MarketPlaceView = "MarketPlaceView";


        public const string UndervoltingGAName = "Undervolting";

        /// <summary>
        /// GalleryMainView starts with a slash, and GalleryModule contains a dot. The @ on the
        /// first changes nothing, since its text has no backslash.
        /// </summary>
        public const string GalleryMainView = @"/Gallery";
        public const string GalleryModule = "Gallery.Gallery";


        #region Virtual Audio & Vituoso Virtual Camera Audio&Camera
        /// <summary>
        /// Two plain keys whose text equals their member names.
        /// </summary>
        public const string VirtualCameraControl = "VirtualCameraControl";
        public const string VirtualAudioControl = "VirtualAudioControl";
        #endregion
    }
}
