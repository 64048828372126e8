/*
 * Holds the fixed name strings shared across the program, plus one helper that converts
 * deserialized payloads. Most names are compile-time constants built by appending a suffix to
 * OmenNamespaceHeader, so DragonLightingStr becomes "IXVEVO.Omen.Background.DragonLighting".
 * Others repeat that prefix, or use a different one, as a full literal. Any two parts of the
 * program that find each other by one of these names must use the same constant, because a single
 * differing character gives a separate name. AllStarsBackgroundPipeStr picks a background name
 * from a DisplayProductEnum at run time. ConvertToObject rebuilds a typed value from a Newtonsoft
 * JToken, or passes through a value that already has the right type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    /// <summary>
    /// Static class, so the constants are reached as CommonStr.Name and ConvertToObject can be
    /// called as an extension method on any object. Most members are const, and the compiler copies
    /// a const value into every assembly that references it, so after changing one those assemblies
    /// must be rebuilt to see the new value.
    /// </summary>
    public static class CommonStr
    {
        /// <summary>
        /// Ends with "://", so appending a path or query to it forms a full URI in this scheme.
        /// </summary>
        public const string OmenCommandCenterUrlName = "omencommandcenter://";
        public const string LAUNCH_BACKGROUND_ONLY = "omenbackgroundapplaunch";
        public const string OmenCommandCenterApp = "IXVEVO.Omen.OmenCommandCenter";
        /// <summary>
        /// "." is the server name that .NET named pipe streams treat as the local computer.
        /// </summary>
        public const string LocalPipeName = ".";

        /// <summary>
        /// Bare folder names with no path separator, so they have to be combined with a base
        /// directory before use.
        /// </summary>
        public const string BackgroundDllFolder = "BG";
        public const string BackgroundDllFolder_Debug = "DebugBG";
        /// <summary>
        /// The trailing dot separates the prefix from each appended suffix; without it the two
        /// would run together, as in "IXVEVO.Omen.BackgroundDragonLighting". Every constant built
        /// with + from this prefix changes along with it, but those written out as full literals,
        /// such as TracerLightingStr, do not.
        /// </summary>
        public const string OmenNamespaceHeader = "IXVEVO.Omen.Background.";
        public const string DragonLightingStr = OmenNamespaceHeader + "DragonLighting";
        public const string NetworkBoostStr = OmenNamespaceHeader + "NetworkBooster";
        public const string MarlinsMacroStr = OmenNamespaceHeader + "MarlinsMacro";
        public const string DragonKBMCUStr = OmenNamespaceHeader + "DragonKBMcu";
        public const string PerseusLightingStr = OmenNamespaceHeader + "PerseusLighting";
        public const string DragonChassisLightingStr = OmenNamespaceHeader + "DragonChassisLighting";
        public const string TyphonChassisLightingStr = OmenNamespaceHeader + "TyphonLightingBg";
        public const string LogHeader = "HPOMENBG";
        /// <summary>
        /// Has the same value as OmenNamespaceHeader + "TracerLightingBg" but is written as a
        /// literal, so it does not follow a change to the prefix.
        /// </summary>
        public const string TracerLightingStr = "IXVEVO.Omen.Background.TracerLightingBg";
        /// <summary>
        /// These two are static readonly rather than const, so they are set when the class is first
        /// initialized and cannot appear in switch case labels, attribute arguments or anywhere
        /// else that needs a compile-time constant. Unlike a const, a change here reaches
        /// referencing assemblies without recompiling them.
        /// </summary>
        public static readonly string ImageGalleryBgStr = "IXVEVO.Omen.Features.Services.Gallery.Background";
        public static readonly string GameStoreBgStr = "IXVEVO.Omen.Features.Services.GameStore.Background";
        /// <summary>
        /// These three names carry no namespace prefix at all.
        /// </summary>
        public const string PerformanceControlFgStr = "PerformanceControlFg";
        public const string PerformanceControlBgStr = "PerformanceControlBg";
        public const string PerformanceControlPerformanceMonitorBgStr = "PerformanceControlPerformanceMonitorBg";
        public const string GameAwarenessBgStr = OmenNamespaceHeader + "GameAwarenessBg";
        public const string GameAwarenessFgStr = OmenNamespaceHeader + "GameAwarenessFg";
        /// <summary>
        /// Uses the Features.Services literal prefix, while its counterpart ProfileFgStr is built
        /// from OmenNamespaceHeader, so the two names of this pair do not share a prefix.
        /// </summary>
        public const string ProfileBgStr = "IXVEVO.Omen.Features.Services.Profiles.Background";
        public const string ProfileFgStr = OmenNamespaceHeader + "ProfileFg";
        public const string NewWallpaperCountBgStr = OmenNamespaceHeader + "NewWallpaperCount";
        public const string NotifyFinishCachingGalleryBgStr = OmenNamespaceHeader + "FinishCachingGallery";
        public const string MenuModulePipeServer = OmenNamespaceHeader + "MenuModuleServer";
        /// <summary>
        /// Uses an "IXVEVO.Omen.Foreground." literal prefix and is not built from
        /// OmenNamespaceHeader.
        /// </summary>
        public const string OmenPublishedNewWallpaperCountFgStr = "IXVEVO.Omen.Foreground.OmenPublishedNewWallpaperCount";
        public const string NotificationBgStr = "IXVEVO.Omen.Features.Services.Notifications.Background";
        public const string FloatingNotificationStr = "IXVEVO.Omen.Background.FloatingNotificationBg";
        /// <summary>
        /// These two NoShow names sit outside the Background prefix and differ only in their last
        /// segment.
        /// </summary>
        public const string UpdateMyUploadOnNoShowNotification = "IXVEVO.Omen.NoShow.MyUploads";
        public const string UpdateGalleryOnNoShowNotification = "IXVEVO.Omen.NoShow.Gallery";
        public const string BACKGROUND_MQTT_NAME = "IXVEVO.Omen.Core.Mqtt.Background";
        public const string MqttFgStr = OmenNamespaceHeader + "MqttFg";
        public const string TuringPipeStr = OmenNamespaceHeader + "TuringBg";
        public const string SystemOptimizerBgStr = OmenNamespaceHeader + "SystemOptimizerBg";
        public const string KeyboardRemapBgStr = OmenNamespaceHeader + "KeyboardRemapBg";
        public const string KeyboardRemapHelperStr = OmenNamespaceHeader + "KeyboardRemapHelper";
        public const string KeyboardRemapUIStr = OmenNamespaceHeader + "KeyboardRemapUI";
        public const string CalvaVelStr = OmenNamespaceHeader + "CalvaVel";
        public const string LCDDisplayBgStr = OmenNamespaceHeader + "LCDDisplayBg";
        public const string LCDDisplayHelperStr = OmenNamespaceHeader + "LCDDisplayHelper";
        /// <summary>
        /// The first of these three has its own literal prefix. The other two are the values of
        /// LCDDisplayBgStr and LCDDisplayHelperStr with ".PerformanceMonitor" appended, e.g.
        /// "IXVEVO.Omen.Background.LCDDisplayBg.PerformanceMonitor". They repeat the suffix text
        /// instead of referencing those constants, so renaming one does not rename the other.
        /// </summary>
        public const string LCDDisplayPerformanceMonitorStr = "IXVEVO.Omen.LCDDisplay.PerformanceMonitor";
        public const string LCDDisplayBgPerformanceMonitorStr = OmenNamespaceHeader + "LCDDisplayBg" + ".PerformanceMonitor";
        public const string LCDDisplayHelperPerformanceMonitorStr = OmenNamespaceHeader + "LCDDisplayHelper" + ".PerformanceMonitor";
        public const string LCDEffectUtilityPerformanceMonitorStr = "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor";
        /// <summary>
        /// VirtualCameraBgStr has the same value as VirtualCameraPipeStr further down,
        /// "IXVEVO.Omen.Background.VirtualCamera", so both fields name the same thing.
        /// VirtualAudioBgStr ends in "VirtualAudioBg" and differs from VirtualAudioPipeStr.
        /// </summary>
        public const string VirtualCameraBgStr = OmenNamespaceHeader + "VirtualCamera";
        public const string VirtualAudioBgStr = OmenNamespaceHeader + "VirtualAudioBg";
        public const string AccessoryMouseMacroStr = OmenNamespaceHeader + "AccessoryMouseMacro";
        public const string AccessoryMousePadLightingStr = OmenNamespaceHeader + "AccessoryMousePadLighting";
        public const string DraxLightingStr = OmenNamespaceHeader + "DraxLightingBg";
        public const string StarmadeLightingStr = OmenNamespaceHeader + "StarmadeLightingBg";
        /// <summary>
        /// The field name and the suffix differ: the value is
        /// "IXVEVO.Omen.Background.NbPerKeyRgbLightingBg", so search by value when tracing its
        /// users.
        /// </summary>
        public const string RalphCybugLightingStr = OmenNamespaceHeader + "NbPerKeyRgbLightingBg";
        public const string ModenaLightingStr = OmenNamespaceHeader + "ModenaLightingBg";
        public const string Lumiere2LightingStr = OmenNamespaceHeader + "Lumiere2Lighting";
        public const string FourZoneLightingStr = OmenNamespaceHeader + "FourZone";

        /// <summary>
        /// From here each product gets one name per role, formed as prefix + product + role; for
        /// example, JawaDisplayPipeStr is "IXVEVO.Omen.Background.JawaDisplay". The set of roles
        /// differs per product: some have only Settings, Overlay and Picture, while others add Bg,
        /// Lighting, Audio or more. Check that a role exists for a product before relying on its
        /// name.
        /// </summary>
        public const string JawaDisplayPipeStr = OmenNamespaceHeader + "JawaDisplay";
        public const string JawaLightingPipeStr = OmenNamespaceHeader + "JawaLighting";
        public const string JawaPicturePipeStr = OmenNamespaceHeader + "JawaPicture";
        public const string HeadsetAudioLabStr = OmenNamespaceHeader + "HeadsetAudioLab";
        public const string HeadsetLightingStr = OmenNamespaceHeader + "HeadsetLighting";

        public const string EwokDisplayPipeStr = OmenNamespaceHeader + "EwokDisplay";
        public const string EwokLightingPipeStr = OmenNamespaceHeader + "EwokLighting";
        public const string EwokPicturePipeStr = OmenNamespaceHeader + "EwokPicture";

        public const string CirrusPicturePipeStr = OmenNamespaceHeader + "CirrusPicture";
        public const string CirrusDisplayPipeStr = OmenNamespaceHeader + "CirrusDisplay";

        public const string RathDisplayPipeStr = OmenNamespaceHeader + "RathDisplay";
        public const string RathPicturePipeStr = OmenNamespaceHeader + "RathPicture";

        public const string HypnoSettingsPipeStr = OmenNamespaceHeader + "HypnoSettings";
        public const string HypnoOverlayPipeStr = OmenNamespaceHeader + "HypnoOverlay";
        /// <summary>
        /// The background role uses the short suffix "Bg", giving "IXVEVO.Omen.Background.HypnoBg",
        /// while roles such as Settings are spelled out.
        /// </summary>
        public const string HypnoBackgroundPipeStr = OmenNamespaceHeader + "HypnoBg";
        public const string HypnoPicturePipeStr = OmenNamespaceHeader + "HypnoPicture";

        public const string ReddSettingsPipeStr = OmenNamespaceHeader + "ReddSettings";
        public const string ReddOverlayPipeStr = OmenNamespaceHeader + "ReddOverlay";
        public const string ReddPicturePipeStr = OmenNamespaceHeader + "ReddPicture";

        public const string NookSettingsPipeStr = OmenNamespaceHeader + "NookSettings";
        public const string NookOverlayPipeStr = OmenNamespaceHeader + "NookOverlay";
        public const string NookPicturePipeStr = OmenNamespaceHeader + "NookPicture";

        public const string KKSliderSettingsPipeStr = OmenNamespaceHeader + "KKSliderSettings";
        public const string KKSliderOverlayPipeStr = OmenNamespaceHeader + "KKSliderOverlay";
        public const string KKSliderPicturePipeStr = OmenNamespaceHeader + "KKSliderPicture";

        public const string GulliverSettingsPipeStr = OmenNamespaceHeader + "GulliverSettings";
        public const string GulliverOverlayPipeStr = OmenNamespaceHeader + "GulliverOverlay";
        public const string GulliverPicturePipeStr = OmenNamespaceHeader + "GulliverPicture";

        public const string IsabelleSettingsPipeStr = OmenNamespaceHeader + "IsabelleSettings";
        public const string IsabelleOverlayPipeStr = OmenNamespaceHeader + "IsabelleOverlay";
        public const string IsabellePicturePipeStr = OmenNamespaceHeader + "IsabellePicture";

        public const string BlathersSettingsPipeStr = OmenNamespaceHeader + "BlathersSettings";
        public const string BlathersOverlayPipeStr = OmenNamespaceHeader + "BlathersOverlay";
        public const string BlathersPicturePipeStr = OmenNamespaceHeader + "BlathersPicture";

        public const string ResettiSettingsPipeStr = OmenNamespaceHeader + "ResettiSettings";
        public const string ResettiOverlayPipeStr = OmenNamespaceHeader + "ResettiOverlay";
        public const string ResettiPicturePipeStr = OmenNamespaceHeader + "ResettiPicture";

        public const string JynxSettingsPipeStr = OmenNamespaceHeader + "JynxSettings";
        public const string JynxOverlayPipeStr = OmenNamespaceHeader + "JynxOverlay";
        /// <summary>
        /// Jynx, Mew and MegaDrive, like Hypno, have their own Bg constant rather than an entry in
        /// AllStarsBackgroundPipeStr.
        /// </summary>
        public const string JynxBackgroundPipeStr = OmenNamespaceHeader + "JynxBg";
        public const string JynxPicturePipeStr = OmenNamespaceHeader + "JynxPicture";

        public const string MewSettingsPipeStr = OmenNamespaceHeader + "MewSettings";
        public const string MewOverlayPipeStr = OmenNamespaceHeader + "MewOverlay";
        public const string MewBackgroundPipeStr = OmenNamespaceHeader + "MewBg";
        public const string MewPicturePipeStr = OmenNamespaceHeader + "MewPicture";
        public const string MewLightingPipeStr = OmenNamespaceHeader + "MewLighting";

        /// <summary>
        /// Raiden, Spyro, PaRappa, Ratchet, Clank, Drake, Crash, Spike, Sly and Sackboy have no Bg
        /// constant among these fields; their background names come from AllStarsBackgroundPipeStr
        /// below.
        /// </summary>
        public const string RaidenSettingsPipeStr = OmenNamespaceHeader + "RaidenSettings";
        public const string RaidenOverlayPipeStr = OmenNamespaceHeader + "RaidenOverlay";
        public const string RaidenPicturePipeStr = OmenNamespaceHeader + "RaidenPicture";

        public const string SpyroSettingsPipeStr = OmenNamespaceHeader + "SpyroSettings";
        public const string SpyroOverlayPipeStr = OmenNamespaceHeader + "SpyroOverlay";
        public const string SpyroPicturePipeStr = OmenNamespaceHeader + "SpyroPicture";

        public const string PaRappaSettingsPipeStr = OmenNamespaceHeader + "PaRappaSettings";
        public const string PaRappaOverlayPipeStr = OmenNamespaceHeader + "PaRappaOverlay";
        public const string PaRappaPicturePipeStr = OmenNamespaceHeader + "PaRappaPicture";

        public const string RatchetSettingsPipeStr = OmenNamespaceHeader + "RatchetSettings";
        public const string RatchetOverlayPipeStr = OmenNamespaceHeader + "RatchetOverlay";
        public const string RatchetPicturePipeStr = OmenNamespaceHeader + "RatchetPicture";

        public const string ClankSettingsPipeStr = OmenNamespaceHeader + "ClankSettings";
        public const string ClankOverlayPipeStr = OmenNamespaceHeader + "ClankOverlay";
        public const string ClankPicturePipeStr = OmenNamespaceHeader + "ClankPicture";

        public const string DrakeSettingsPipeStr = OmenNamespaceHeader + "DrakeSettings";
        public const string DrakeOverlayPipeStr = OmenNamespaceHeader + "DrakeOverlay";
        public const string DrakePicturePipeStr = OmenNamespaceHeader + "DrakePicture";
        public const string DrakeAudioPipeStr = OmenNamespaceHeader + "DrakeAudio";

        public const string CrashSettingsPipeStr = OmenNamespaceHeader + "CrashSettings";
        public const string CrashOverlayPipeStr = OmenNamespaceHeader + "CrashOverlay";
        public const string CrashPicturePipeStr = OmenNamespaceHeader + "CrashPicture";
        public const string CrashLightingPipeStr = OmenNamespaceHeader + "CrashLighting";
        public const string CrashAudioPipeStr = OmenNamespaceHeader + "CrashAudio";

        public const string SpikeSettingsPipeStr = OmenNamespaceHeader + "SpikeSettings";
        public const string SpikeOverlayPipeStr = OmenNamespaceHeader + "SpikeOverlay";
        public const string SpikePicturePipeStr = OmenNamespaceHeader + "SpikePicture";
        public const string SpikeLightingPipeStr = OmenNamespaceHeader + "SpikeLighting";
        public const string SpikeAudioPipeStr = OmenNamespaceHeader + "SpikeAudio";

        public const string SlySettingsPipeStr = OmenNamespaceHeader + "SlySettings";
        public const string SlyOverlayPipeStr = OmenNamespaceHeader + "SlyOverlay";
        public const string SlyPicturePipeStr = OmenNamespaceHeader + "SlyPicture";
        public const string SlyLightingPipeStr = OmenNamespaceHeader + "SlyLighting";
        public const string SlyAudioPipeStr = OmenNamespaceHeader + "SlyAudio";

        public const string MegaDriveSettingsPipeStr = OmenNamespaceHeader + "MegaDriveSettings";
        public const string MegaDriveOverlayPipeStr = OmenNamespaceHeader + "MegaDriveOverlay";
        public const string MegaDriveBackgroundPipeStr = OmenNamespaceHeader + "MegaDriveBg";
        public const string MegaDrivePicturePipeStr = OmenNamespaceHeader + "MegaDrivePicture";
        public const string MegaDriveLightingPipeStr = OmenNamespaceHeader + "MegaDriveLighting";
        public const string MegaDriveAudioPipeStr = OmenNamespaceHeader + "MegaDriveAudio";
        /// <summary>
        /// The two gear switch names differ only in the final Ui or Usb.
        /// </summary>
        public const string MegaDriveGearSwitchUiPipeStr = OmenNamespaceHeader + "MegaDriveGearSwitchUi";
        public const string MegaDriveGearSwitchUsbPipeStr = OmenNamespaceHeader + "MegaDriveGearSwitchUsb";

        public const string SackboySettingsPipeStr = OmenNamespaceHeader + "SackboySettings";
        public const string SackboyOverlayPipeStr = OmenNamespaceHeader + "SackboyOverlay";
        public const string SackboyPicturePipeStr = OmenNamespaceHeader + "SackboyPicture";

        /// <summary>
        /// Here the "Bg" suffix marks MemoryLightingStr, and the name without it belongs to
        /// MemoryLightingUiPipeStr.
        /// </summary>
        public const string MemoryLightingStr = OmenNamespaceHeader + "MemoryLightingBg";
        public const string MemoryLightingUiPipeStr = OmenNamespaceHeader + "MemoryLighting";

        public const string OrisaLightingStr = OmenNamespaceHeader + "OrisaLightingBg";

        public const string ArticunoLightingStr = OmenNamespaceHeader + "ArticunoLightingBg";

        public const string NoctaliLightingStr = OmenNamespaceHeader + "NoctaliLightingBg";

        public const string SnowballLightingBgStr = OmenNamespaceHeader + "SnowballLightingBg";
        public const string SnowballLightingUiStr = OmenNamespaceHeader + "SnowballLighting";

        public const string DojoLightingUiStr = OmenNamespaceHeader + "DojoLighting";
        public const string DojoLightingBgStr = OmenNamespaceHeader + "DojoLightingBg";

        public const string DaisyChainFanPerformanceMonitorStr = "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor";
        /// <summary>
        /// The appended suffix itself ends in "Str", so the value is
        /// "IXVEVO.Omen.Background.DaisyChainFanBgStr". The PerformanceMonitor variant below
        /// repeats that text and adds ".PerformanceMonitor"; DaisyChainLightingUiStr likewise ends
        /// in "Str".
        /// </summary>
        public const string DaisyChainFanBgStr = OmenNamespaceHeader + "DaisyChainFanBgStr";
        public const string DaisyChainFanBgPerformanceMonitorStr = OmenNamespaceHeader + "DaisyChainFanBgStr" + ".PerformanceMonitor";
        public const string DaisyChainLightingBgStr = OmenNamespaceHeader + "DaisyChainLightingBg";
        public const string DaisyChainLightingUiStr = OmenNamespaceHeader + "DaisyChainLightingUiStr";
        /// <summary>
        /// Short names with no prefix; PowerOptionPipeStr and PowerOptionPipeStr2 are different
        /// strings and do not match each other.
        /// </summary>
        public const string PowerOptionPipeBgStr = "PerformanceControlBgToPowerOptionUi";
        public const string PowerOptionPipeStr = "PowerOptionUiToBg";
        public const string PowerOptionPipeStr2 = "PowerOptionUiToPerformanceControlBg";

        public const string IpcStorageStr = "Ipc";

        public const string FirmwareUpdateBgStr = OmenNamespaceHeader + "FirmwareUpdateBg";
        public const string FanControlStr = OmenNamespaceHeader + "FanControl";


        public const string VirtualCameraPipeStr = OmenNamespaceHeader + "VirtualCamera";
        public const string VirtualAudioPipeStr = OmenNamespaceHeader + "VirtualAudio";


        public const string PROTOCOL_ACTIVATION_ARGUMENTS = "IXVEVO.Omen.Protocol.ActivationArguments";

        /// <summary>
        /// Two-letter upper-case codes in ISO 3166-1 alpha-2 form, which is why the United Kingdom
        /// is "GB" rather than "UK".
        /// </summary>
        public const string CountryCodeChina = "CN";
        public const string CountryCodeSouthKorea = "KR";
        public const string CountryCodeUnitedStates = "US";
        public const string CountryCodeUnitedKingdom = "GB";
        public const string CountryCodeMexico = "MX";
        public const string CountryCodeIndia = "IN";
        public const string CountryCodeBelgium = "BE";



        /// <summary>
        /// Maps a product to its background name; for example, DrakeBetaV32Pack6 gives
        /// "IXVEVO.Omen.Background.DrakeBg". It holds ten entries, and reading an unlisted product
        /// through the indexer throws KeyNotFoundException, so use TryGetValue when the product
        /// could be any DisplayProductEnum value. The field is readonly, but the Dictionary itself
        /// can still be changed and is shared by all callers, and Dictionary does not support
        /// modification while other threads read it.
        /// </summary>
        public static readonly Dictionary<DisplayProductEnum, string> AllStarsBackgroundPipeStr = new Dictionary<DisplayProductEnum, string>()
        {
           {DisplayProductEnum.RaidenBetaV32Pack6, OmenNamespaceHeader + "RaidenBg"},
           {DisplayProductEnum.SpyroBetaV32Pack6, OmenNamespaceHeader + "SpyroBg"},
           {DisplayProductEnum.PaRappaBetaV32Pack6, OmenNamespaceHeader + "PaRappaBg"},
           {DisplayProductEnum.RatchetBetaV32Pack6, OmenNamespaceHeader + "RatchetBg"},
           {DisplayProductEnum.ClankBetaV32Pack6, OmenNamespaceHeader + "ClankBg"},
           {DisplayProductEnum.DrakeBetaV32Pack6, OmenNamespaceHeader + "DrakeBg"},
           {DisplayProductEnum.CrashBetaV32Pack6, OmenNamespaceHeader + "CrashBg"},
           {DisplayProductEnum.SpikeBetaV32Pack6, OmenNamespaceHeader + "SpikeBg"},
           {DisplayProductEnum.SlyBetaV32Pack6, OmenNamespaceHeader + "SlyBg"},
           {DisplayProductEnum.SackboyTablet, OmenNamespaceHeader + "SackboyBg"}
        };

        public const string EulaSubkeyValue = "EULAAgreeChecked2";
        public const string EulaSubkeyCNValue = "EULAAgreeCheckedCN";
        public const string PipeNameResetStr = "PipeNameReset";

        #region Featurer Toggle
        /// <summary>
        /// The Bg and Fg suffixes are the only difference between the two feature toggle names.
        /// </summary>
        public const string FeatureToggleStrBg = OmenNamespaceHeader + "FeatureToggleBg";
        public const string FeatureToggleStrFg = OmenNamespaceHeader + "FeatureToggleFg";
        #endregion

        /// <summary>
        /// These gallery names are built from OmenNamespaceHeader, unlike ImageGalleryBgStr above,
        /// which has the Features.Services literal prefix and is static readonly.
        /// </summary>
        public const string ImageGalleryStrFg = OmenNamespaceHeader + "ImageGalleryStrFg";
        public const string ImageGalleryStrRefresh = OmenNamespaceHeader + "ImageGalleryStrRefresh";
        public const string ImageGalleryStrUILaunch = OmenNamespaceHeader + "ImageGalleryStrUILaunch";
        public const string SystemTrayRefresh = OmenNamespaceHeader + "SystemTray";
        public const string UserNotificationSettings = OmenNamespaceHeader + "UserNotificationSettings";
        public const string SyncUserNotifications = OmenNamespaceHeader + "SyncUserNotifications";
        public const string SubmitShownAnalytics = OmenNamespaceHeader + "SubmitShownAnalytics";
        /// <summary>
        /// The value ends in "UpdateImageLikeCount", not in the field's own name.
        /// </summary>
        public const string UpdateImageLikeDetails = OmenNamespaceHeader + "UpdateImageLikeCount";
        public const string UpdateArtworkWallpaperSection = OmenNamespaceHeader + "UpdateArtworkWallpaperSection";
        public const string UpdateGlobalWallpaperSection = OmenNamespaceHeader + "UpdateGlobalWallpaperSection";
        public const string UpdateFeaturedCollectionSection = OmenNamespaceHeader + "UpdateFeaturedCollectionSection";
        public const string NotificationBadgeUpdate = OmenNamespaceHeader + "NotificationBadgeUpdate";
        public const string NotificationBoostAllUpdate = OmenNamespaceHeader + "NotificationBoostAllUpdate";


        /// <summary>
        /// These three SystemOptimizer names use their own "IXVEVO.Omen.SystemOptimizer." prefix
        /// and are separate from SystemOptimizerBgStr, which is built from OmenNamespaceHeader.
        /// </summary>
        public const string SystemOptimizerDesktopAppPipeStr = "IXVEVO.Omen.SystemOptimizer.DesktopApp";
        public const string SystemOptimizerUIPipeStr = "IXVEVO.Omen.SystemOptimizer.UI";
        public const string SystemOptimizerBGPipeStr = "IXVEVO.Omen.SystemOptimizer.BG";

        public const string PublisherCacheUpdateStr = "IXVEVO.Omen.Background.UpdatePublisherCache";
        public const string PIPE_UNSEEN_NOTIFICATION_COUNT = "NamePipe_UnseenNotificationCount";
        #region ---- VirtualAudio ----
        /// <summary>
        /// These repeat the OmenNamespaceHeader text as literals and then add two segments, such as
        /// ".VirtualAudio.BG". None of the three equals VirtualAudioBgStr or VirtualAudioPipeStr.
        /// </summary>
        public const string VirtualAudioBGPipeStr = "IXVEVO.Omen.Background.VirtualAudio.BG";
        public const string VirtualAudioUIPipeStr = "IXVEVO.Omen.Background.VirtualAudio.UI";
        public const string VirtualAudioHelperPipeStr = "IXVEVO.Omen.Background.VirtualAudio.Helper";
        #endregion

        public const string OverlayBgStr = "IXVEVO.Omen.Background.OverlayBg";
        public const string OverlayHelperDesktopAppPipeStr = "IXVEVO.Omen.OverlayHelper.DesktopApp";
        public const string OverlaySelectorAppGAPipeStr = "IXVEVO.Omen.Overlay.BG.GA";
        public const string OmenInstallMonitorStr = "IXVEVO.Omen.OmenInstallMonitor";

        #region Overlay PerformanceMonitor
        /// <summary>
        /// Base name for the performance monitor. Each metric below appends ".&lt;metric&gt;" and
        /// then either ".Registration" or ".Degegistration", so the two names for one metric differ
        /// only in the last segment. They repeat this base as a literal rather than referencing
        /// this constant, although the values match.
        /// </summary>
        public const string PerformanceMonitorBgStr = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg";
        public const string PerformanceMonitorBgStr_CPU_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU" + ".Registration";
        public const string PerformanceMonitorBgStr_CPU_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU" + ".Degegistration";
        public const string PerformanceMonitorBgStr_GPU_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".GPU" + ".Registration";
        public const string PerformanceMonitorBgStr_GPU_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".GPU" + ".Degegistration";
        public const string PerformanceMonitorBgStr_NET_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".NET" + ".Registration";
        public const string PerformanceMonitorBgStr_NET_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".NET" + ".Degegistration";
        public const string PerformanceMonitorBgStr_CPU_POWER_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU_POWER" + ".Registration";
        public const string PerformanceMonitorBgStr_CPU_POWER_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU_POWER" + ".Degegistration";
        public const string PerformanceMonitorBgStr_CPU_ARCH_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU_ARCH" + ".Registration";
        public const string PerformanceMonitorBgStr_CPU_ARCH_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU_ARCH" + ".Degegistration";
        /// <summary>
        /// Detail and hardware-specific entries insert extra segments, as in
        /// "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Detail.Registration", and the
        /// segment order is part of the name.
        /// </summary>
        public const string PerformanceMonitorBgStr_CPU_Detail_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU" + ".Detail" + ".Registration";
        public const string PerformanceMonitorBgStr_CPU_Detail_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".CPU" + ".Detail" + ".Degegistration";
        public const string PerformanceMonitorBgStr_GPU_Detail_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".GPU" + ".Detail" + ".Registration";
        public const string PerformanceMonitorBgStr_GPU_Detail_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".GPU" + ".Detail" + ".Degegistration";
        public const string PerformanceMonitorBgStr_Fan_NB_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Fan" + ".NB" + ".Registration";
        public const string PerformanceMonitorBgStr_Fan_NB_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Fan" + ".NB" + ".Degegistration";
        public const string PerformanceMonitorBgStr_Fan_DT_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Fan" + ".DT" + ".Registration";
        public const string PerformanceMonitorBgStr_Fan_DT_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Fan" + ".DT" + ".Degegistration";
        public const string PerformanceMonitorBgStr_Ir_Temp_NB_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Ir" + ".Temp" + ".NB" + ".Registration";
        public const string PerformanceMonitorBgStr_Ir_Temp_NB_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Ir" + ".Temp" + ".NB" + ".Degegistration";
        public const string PerformanceMonitorBgStr_Ambient_Temp_DT_Registration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Ambient" + ".Temp" + ".DT" + ".Registration";
        public const string PerformanceMonitorBgStr_Ambient_Temp_DT_Degegistration = "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg" + ".Ambient" + ".Temp" + ".DT" + ".Degegistration";
        public const string PerformanceControlPluginStr = "IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin";
        /// <summary>
        /// The client id below is derived from this value, so changing this server id changes both.
        /// </summary>
        public const string OVERLAY_FANMONITOR_PIPE_SERVER_ID = "IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin";
        /// <summary>
        /// The client id is the server id plus ".BG", for example
        /// "IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin.BG".
        /// </summary>
        public const string OVERLAY_FANMONITOR_PIPE_CLIENT_ID = OVERLAY_FANMONITOR_PIPE_SERVER_ID + ".BG";
        #endregion


        public const string SystemOptimizerBgInitPipeStr = "IXVEVO.Omen.SystemOptimizer.Background.Init";

        public const string SupportInfoBgStr = "IXVEVO.Omen.Background.Supports.Background";

        public const string NotificationGamePassPipeStr = "IXVEVO.Omen.Notification.GamsPass";
        public const string NotificationGamePassBgPipeStr = "IXVEVO.Omen.Notification.GamsPassBg";

        public const string PIPE_OMENOVERCLOCKING_UI_CPUINTEL = "IXVEVO.Omen.OMENOverclockingModule.CPUIntel";
        public const string PIPE_CALVAVEL_CPUINTEL = "IXVEVO.Omen.Background.CalvaVel.CPUIntel";



        public const string LaunchModeQuery = "lm";

        /// <summary>
        /// Converts a payload of unknown static type into T. A JToken, which is what Newtonsoft
        /// leaves in object-typed members after deserializing, is turned into T using
        /// jsonSerializer, or Newtonsoft's default settings when it is null. A value that already
        /// is a T is cast, and anything else, including null, gives default(T). A conversion that
        /// throws is logged and also gives default(T), so callers cannot tell a failure from a real
        /// default such as 0 or null.
        /// </summary>
        public static T ConvertToObject<T>(this object obj, JsonSerializer jsonSerializer = null)
        {
            T ret;
            try
            {
                // The JToken test runs first, so a JObject is deserialized into T rather than
                // cast. The other path does no numeric conversion: a boxed long 5 with T = int
                // fails the "is T" test and yields 0, while a JValue 5 with T = int converts to 5.
                ret = obj is JToken ? jsonSerializer == null ? ((JToken)obj).ToObject<T>() : ((JToken)obj).ToObject<T>(jsonSerializer) :
                                       obj is T                                         ? (T)obj : default;
            }
            catch
            {
                // Only the JToken branch can throw, so obj is non-null here and GetType does not
                // throw. The null-conditional makes the serializer part empty when none was
                // passed, and {obj} writes the token's JSON text.
                OMENEventSource.Log.Error($"$$$$$$-&&&-ConvertToObject object {obj}, type {obj.GetType()}, serilizer {jsonSerializer?.GetType()}");

                            // The exception is not rethrown; the caller only sees default(T).
                            return default;
            }

            return ret;
        }
    }
}
