/*
 * Collects fixed values for analytics reporting: module names paired with view or screen paths,
 * device display names, timeouts, privacy consent codes, separators, user agent parts and a
 * default window size. The class has no state and no methods, so callers read the members
 * directly. Most members are const, which C# compiles into the code that reads them, while the
 * static readonly ones are looked up from this class at run time. ProgramWidth and ProgramHeight
 * feed the default viewport of AnalyticsProviderArgs.
 */
using System;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    /// <summary>
    /// The attribute has only a message and no error flag, so code that names this class still
    /// compiles and gets a warning.
    /// </summary>
    [Obsolete("Constants args are no longer supported inside Analytics Library. Please add the values you need inside the analtyicsLibrary in your app")]
    public static class AnalyticsLibraryConstants
    {

        /// <summary>
        /// The two invalid patterns are plain values and nothing here matches them, so whether a
        /// caller tests equality, containment or a prefix decides what counts as a match.
        /// </summary>
        public const string INVALID_CID_PATTERN = "%00%00%00%00%00%00";
        public const string INVALID_CID_DOT_PATTERN = ".";

        /// <summary>
        /// Module names repeat across features, as here where audio lab and lighting share one
        /// value, so a module name alone cannot tell the feature apart; it must be paired with its
        /// view value.
        /// </summary>
        public const string AccessoryHeadsetAudioLabModuleName = "D&A_MINDFRAME";
        public const string AccessoryHeadsetAudioLabModuleNameView = "Audio_Lab";
        /// <summary>
        /// The Zazu variants keep the same view strings as the plain ones and differ only in module
        /// name.
        /// </summary>
        public const string AccessoryHeadsetAudioLabZazuModuleName = "D&A_MINDFRAMEPRIME";
        public const string AccessoryHeadsetAudioLabZazuModuleNameView = "Audio_Lab";
        public const string AccessoryHeadsetCoolingModuleName = "AccessoryHeadsetCooling";
        /// <summary>
        /// View values are not uniform: some start with a slash and some do not, so code that joins
        /// or compares them must take each as it stands rather than adding or stripping a slash.
        /// </summary>
        public const string AccessoryHeadsetCoolingModuleNameView = "/AccessoryHeadsetCooling";
        public const string AccessoryHeadsetLightingModuleName = "D&A_MINDFRAME";
        public const string AccessoryHeadsetLightingModuleNameView = "Lighting";
        public const string AccessoryHeadsetLightingZazuModuleName = "D&A_MINDFRAMEPRIME";
        public const string AccessoryHeadsetLightingZazuModuleNameView = "Lighting";

        /// <summary>
        /// Sombra and Foghorn have a module name each and no screen or view constants in this
        /// class.
        /// </summary>
        public const string AccessoryHeadsetSombraModuleName = "D&A_X1000";

        public const string AccessoryHeadsetFoghornModuleName = "D&A_BLAST";

        /// <summary>
        /// The Pharah screen names are bare words with no slash; the same texts Power, Audio_Lab,
        /// Lighting and Settings repeat under other devices.
        /// </summary>
        public const string AccessoryHeadsetPharahModuleName = "D&A_FREQUENCY_WIRELESS";
        public const string AccessoryHeadsetPowerPharahScreenName = "Power";
        public const string AccessoryHeadsetAudioLabPharahScreenName = "Audio_Lab";
        public const string AccessoryHeadsetLightingPharahScreenName = "Lighting";
        public const string AccessoryHeadsetSettingsPharahScreenName = "Settings";

        public const string AccessorySpeakerViperModuleName = "D&A_GAMING_SPEAKERS_X1000";

        /// <summary>
        /// Keyboard lighting uses a two-segment view path, while the Winston screens below are
        /// single words.
        /// </summary>
        public const string AccessoryKeyboardLightingModuleName = "D&A_SEQUENCER";
        public const string AccessoryKeyboardLightingModuleNameView = "/Keyboard/Lighting";
        public const string AccessoryKeyboardMacrosModuleName = "AccessoryKeyboardMacros";
        public const string AccessoryKeyboardMacrosModuleNameView = "/Keyboard/Macros";
        public const string AccessoryKeyboardWinstonModuleName = "D&A_SPACER";
        public const string AccessoryKeyboardWinstonPowerScreenName = "Power";
        public const string AccessoryKeyboardWinstonLightingScreenName = "Lighting";
        public const string AccessoryKeyboardWinstonMacrosScreenName = "Macros";
        public const string AccessoryKeyboardWinstonSettingsScreenName = "Settings";

        /// <summary>
        /// Woody2 keyboard macros and Woody2 lighting further down share one module name and differ
        /// only by screen or view.
        /// </summary>
        public const string AccessoryKeyboardWoody2ModuleName = "D&A_ENCODER";
        public const string AccessoryKeyboardWoody2MacrosScreenName = "Macros";

        /// <summary>
        /// Display, lighting and picture module names for the same monitor hold one identical
        /// string, so only the shared monitor view constants (Display_Mode, Lighting, Picture_Mode)
        /// tell the three apart.
        /// </summary>
        public const string AccessoryMonitorCirrusModuleName = "D&A_OMEN_X_24c";
        public const string AccessoryMonitorDisplayModuleNameView = "Display_Mode";
        public const string AccessoryMonitorEwokDisplayModuleName = "D&A_OMEN_27i";
        public const string AccessoryMonitorEwokLightingModuleName = "D&A_OMEN_27i";
        public const string AccessoryMonitorEwokPictureModuleName = "D&A_OMEN_27i";
        public const string AccessoryMonitorJawaDisplayModuleName = "D&A_OMEN_X_27";
        public const string AccessoryMonitorJawaLightingModuleName = "D&A_OMEN_X_27";
        public const string AccessoryMonitorJawaPictureModuleName = "D&A_OMEN_X_27";
        /// <summary>
        /// Kimura, Cirrus and Turbulence each have one module name and no view constants of their
        /// own.
        /// </summary>
        public const string AccessoryMonitorKimuraDisplayModuleName = "D&A_X_65";
        public const string AccessoryMonitorLightingModuleNameView = "Lighting";
        public const string AccessoryMonitorPictureModuleNameView = "Picture_Mode";
        public const string AccessoryMonitorTurbulenceModuleName = "D&A_OMEN_X_25f";

        /// <summary>
        /// The base mouse lighting view carries a leading slash while the V2 lighting view does
        /// not.
        /// </summary>
        public const string AccessoryMouseModuleName = "D&A_REACTOR";
        public const string AccessoryMouseLightingModuleNameView = "/Lighting";
        public const string AccessoryMouseLightingV2ModuleName = "D&A_PHOTON";
        public const string AccessoryMouseLightingV2ModuleNameView = "Lighting";
        public const string AccessoryMouseDaffy2ModuleName = "D&A_VECTOR";
        /// <summary>
        /// Daffy2, Drake2 and Jolteon each get their own lighting, macros and settings screen
        /// constants with identical text, so a changed screen name means changing each copy.
        /// </summary>
        public const string AccessoryMouseDrake2ModuleName = "D&A_VECTORESSENTIAL"; 
        public const string AccessoryMouseJolteonModuleName = "D&A_VECTOR_WIRELESS";
        public const string AccessoryMouseJolteonPowerScreenName = "Power";
        public const string AccessoryMouseDaffy2LightingScreenName = "Lighting";
        public const string AccessoryMouseDrake2LightingScreenName = "Lighting";
        public const string AccessoryMouseJolteonLightingScreenName = "Lighting";
        public const string AccessoryMouseMacroModuleName = "AccessoryMouseMacro";
        public const string AccessoryMouseMacroModuleNameView = "/Mouse/Macro";
        public const string AccessoryMouseDaffy2MacrosScreenName = "Macros";
        public const string AccessoryMouseDrake2MacrosScreenName = "Macros";
        public const string AccessoryMouseJolteonMacrosScreenName = "Macros"; 
        /// <summary>
        /// MacroV2, LightingV2 and McCreePower hold the same module string and are split only by
        /// view.
        /// </summary>
        public const string AccessoryMouseMacroV2ModuleName = "D&A_PHOTON";
        public const string AccessoryMouseMacroV2ModuleNameView = "Macros";
        public const string AccessoryMousePadLightingModuleName = "D&A_OUTPOST";
        public const string AccessoryMousePadLightingModuleNameView = "/MousePad/Lighting";
        public const string McCreePowerModuleName = "D&A_PHOTON";
        public const string McCreePowerModuleNameView = "Power";
        public const string AccessoryMouseSettingModuleName = "AccessoryMouseSetting";
        public const string AccessoryMouseSettingModuleNameView = "/Mouse/Setting";
        /// <summary>
        /// The V2 setting pair holds exactly the same values as the plain setting pair.
        /// </summary>
        public const string AccessoryMouseV2SettingModuleName = "AccessoryMouseSetting";
        public const string AccessoryMouseV2SettingModuleNameView = "/Mouse/Setting";
        public const string AccessoryMouseDaffy2SettingsScreenName = "Settings";
        public const string AccessoryMouseDrake2SettingsScreenName = "Settings";
        public const string AccessoryMouseJolteonSettingsScreenName = "Settings";

        public const string AccessoryWoody2LightingModuleName = "D&A_ENCODER";
        public const string AccessoryWoody2LightingModuleNameView = "/Woody2/Lighting";

        /// <summary>
        /// Milliseconds: 10000 is 10 seconds, five times StartAnalayticsTriggerTimeoutMS.
        /// </summary>
        public const int AnalyticsNetworkCommandsTriggerTimeoutMS = 10000;

        /// <summary>
        /// AppId and AppName are const, so callers that read them have the values fixed into their
        /// own build; a new value only reaches those callers once they are rebuilt.
        /// </summary>
        public const string AppId = "000000000";
        public const string AppName = "OmenCommandCenter";
        public const string AppRatingView = "/apprating";
        /// <summary>
        /// These rewards views are static readonly rather than const, so they are read at run time
        /// and cannot appear where C# needs a compile-time constant, such as a switch case label or
        /// an optional parameter default.
        /// </summary>
        public static readonly string RewardsChallengeJoinedErrorView = "/rewards_challenge_joined_error";
        public static readonly string RewardsChallengeJoinedView = "/rewards_challenge_joined";
        public static readonly string RewardsClaimPrizeView = "/rewards_prize";
        public static readonly string RewardsDashboardCompleteView = "/rewards_dashboard_complete";
        public static readonly string RewardsDashboardInProgressView = "/rewards_dashboard_inprogress";
        public static readonly string RewardsDashboardChallenges = "/rewards_dashboard_challenges";
        public static readonly string RewardsDashboardNewView = "/rewards_dashboard_new";

        public const string AvatarEdit = "/editavatar";



        /// <summary>
        /// The separators include their surrounding spaces: joining a and b with Comma gives "a,
        /// b", with Caret "a ^ b".
        /// </summary>
        public const string Comma = ", ";
        public const string Caret = " ^ ";
        public const string ForwardSlash = "/";

        /// <summary>
        /// Pairs like this hold a bare name and the same name with a leading slash, one as the name
        /// and one as the view.
        /// </summary>
        public const string CreateUserName = "create_username";
        public const string CreateUserNameView = "/create_username";

        /// <summary>
        /// True and False match the text bool.ToString() returns, so a bool's string form compares
        /// equal to them.
        /// </summary>
        public const string False = "False";

        /// <summary>
        /// FourZone, Tracer and Typhon lighting all share the view "/lighting", so the view value
        /// alone cannot tell them apart.
        /// </summary>
        public const string FourZoneModuleName = "FourZone";
        public const string FourZoneModuleNameView = "/lighting";

        public const string GatheringScreen = "gathering";
        public const string GatheringScreenView = "/gathering";

        /// <summary>
        /// Two home pairs exist, SystemVitals and HomePage, with distinct names and views.
        /// </summary>
        public const string HomeModuleName = "SystemVitals";
        public const string HomeModuleNameView = "/SystemVitals";

        public const string HomeModuleV2Name = "HomePage";
        public const string HomeModuleV2NameView = "/HomePage";

        public const string WELVAVELSignInPromptView = "/signin_prompt";

        public const string HpOmen = "HPOMEN";

        public const string KeyboardModuleName = "Keyboard";
        public const string KeyboardModuleNameView = "/Keyboard";

        public const string LightingDragonModule = "LightingDragon";
        public const string LightingDragonModuleNameView = "/LightingDragon";

        public const string LightingModuleName = "Lighting";
        public const string LightingModuleNameView = "/Lighting";

        public const string LogFileName = "LogFile.log";

        public const string Lumiere2LightingControlModuleName = "Lumiere2Lightingl";
        public const string Lumiere2LightingModuleNameView = "/Lumiere2Lighting";

        public const string MacroKeysModule = "MacroKeys";

        public const string MacrosModuleName = "Macros";
        public const string MacrosModuleNameView = "/Macros";

        public const string MyAccountModuleNameView = "/myaccount";

        /// <summary>
        /// MyGames has one module name, two view paths and four labels; only the views carry a
        /// slash.
        /// </summary>
        public const string MyGamesGameTimeModuleNameView = "/MyGamesGameTime";
        public const string MyGamesLast24Hours = "Last24Hours";
        public const string MyGamesLast7Days = "Last7Days";
        public const string MyGamesModule = "MyGames";
        public const string MyGamesModuleNameView = "/MyGamesLauncher";
        public const string MyGamesRecent = "Recent";
        public const string MyGamesTimeSpent = "TimeSpent";

        public const string NetworkBoosterModuleName = "NetworkBooster";
        public const string NetworkBoosterModuleNameView = "/NetworkBooster";

        public const string SetGamerhandleName = "setgamerhandle";
        public const string SetGamerhandleNameView = "/setgamerhandle";

        public const string OasisModuleName = "Oasis";
        public const string OasisInstallationView = "/oasisinstallation";
        public const string OasisInstallingView = "/oasisinstalling";
        public const string OasisInstallCancelView = "/oasisinstallcancel";
        public const string OasisInstallErrorView = "/oasisinstallerror";

        /// <summary>
        /// Several code names map to the same display string, for example Hurricaine and OrisaIa,
        /// so a display string cannot be turned back into one code name.
        /// </summary>
        public const string OmenDesktopHurricaineName = "OMEN_Desktop";
        public const string OmenDesktopOrisaIaName = "OMEN_Desktop";
        public const string OmenDesktopPerseusName = "OMEN_X_Compact_Desktop";
        public const string OmenDesktopTracerName = "OMEN_Obelisk";
        public const string OmenDesktopTyphonName = "OMEN_X_Desktop";
        public const string OmenLaptopDragonsName = "OMEN_X_17_Laptop";
        public const string OmenLaptopDrxName = "OMEN_X_25_Laptop";
        public const string OmenLaptopGamoraName = "OMEN_15_Laptop";
        public const string OmenLaptopMarlinsName = "OMEN_17_Laptop";
        public const string OmenLaptopMilosName = "OMEN_15_Laptop";
        public const string OmenLaptopPiratesName = "OMEN_15_Laptop";
        public const string OmenLaptopSantoriniName = "OMEN_17_Laptop";
        public const string OmenLaptopStarmadeName = "OMEN_15_Laptop";
        public const string OmenLaptopValkyrieName = "OMEN_15_Laptop";

        public const string OverclockingAMDModuleName = "OverclockingAMD";
        public const string OverclockingAMDModuleNameView = "/OverclockingAMD";

        public const string OverclockingModuleName = "Overclocking";
        public const string OverclockingModuleNameView = "/Overclocking";

        /// <summary>
        /// Cyprus and Duskers likewise share one display string.
        /// </summary>
        public const string PavilionDesktopHolmesName = "HP_Pavilion_Gaming_Desktop";
        public const string PavilionLaptopCyprusName = "HP_Pavilion_Gaming_15_Laptop";
        public const string PavilionLaptopDuskersName = "HP_Pavilion_Gaming_15_Laptop";
        public const string PavilionLaptopMallorcaName = "HP_Pavilion_Gaming_17_Laptop";
        public const string PavilionLaptopNimbatusName = "HP_Pavilion_Gaming_16_Laptop";

        public const string PerformanceControlModuleName = "PerformanceControl";
        public const string PerformanceControlModuleNameView = "/performance_control";

        public const string PerseusLightingModuleName = "PerseusLighting";
        public const string PerseusLightingModuleNameView = "/PerseusLighting";

        /// <summary>
        /// Unlike the millisecond timeouts, this one is in seconds: 2 here means 2000 ms.
        /// </summary>
        public const int PolicyServiceTimeoutSeconds = 2;

        /// <summary>
        /// Represents no user consent has been given by user
        /// </summary>
        public const int PrivacyConsentNo = 0;
        /// <summary>
        /// The consent codes around this line are 0, 1, 2 and 4, each a distinct bit, so they can
        /// be combined with OR and tested with a mask; for example 6 holds both the gaming and GA
        /// bits. PreInstall is a separate text label.
        /// </summary>
        public const string PreInstall = "Pre-Installed";
        /// <summary>
        /// Represents user consent for GA has been given by user
        /// </summary>
        public const int PrivacyGAConsentYes = 4;

        /// <summary>
        /// Represents user consent for Gaming consent has been given by user
        /// </summary>
        public const int PrivacyGamingConsentYes = 2;

        public const string PrivacyModuleName = "Privacy";
        public const string PrivacyModuleNameView = "/Privacy";

        /// <summary>
        /// The same "/privacy_settings" text appears again as the static readonly
        /// PrivacySettingsScreen near the end of the class.
        /// </summary>
        public const string PrivacySettingsModuleNameView = "/privacy_settings";

        /// <summary>
        /// Represents user consent for Versus consent has been given by user
        /// </summary>
        public const int PrivacyVersusConsentYes = 1;

        public const string ProfileCreateEditScreenName = "/CreateEditProfile";

        public const string ProfileFeatureName = "Profiles";

        public const string ProfileMainScreenName = "/ProfilesMain";

        /// <summary>
        /// AnalyticsProviderArgs takes these as its default viewport size.
        /// </summary>
        public const int ProgramHeight = 912;

        /// <summary>
        /// ProgramWidth must stay const because it is an optional parameter default, which C#
        /// requires to be a compile-time constant.
        /// </summary>
        public const int ProgramWidth = 1280;

        public const string RewardsDashboard = "rewards_dashboard";
        public const string RewardsDashboardView = "/rewards_dashboard";
        public const string RewardsDetailsView = "/rewards_view_detail";
        public const string RewardsModule = "Rewards";
        public const string RewardsNeedLocation = "rewards_need_location";
        public const string RewardsNeedLocationView = "/rewards_need_location";
        public const string RewardsOnboardingConsent = "rewards_onboarding_consent";
        public const string RewardsOnboardingConsentView = "/rewards_onboarding_consent";
        public const string RewardsOnboardingDateOfBirth = "rewards_onboarding_date_of_birth";
        public const string RewardsOnboardingDateOfBirthView = "/rewards_onboarding_date_of_birth";
        public const string RewardsOnboardingLearnMore = "rewards_onboarding_learn_more";
        public const string RewardsOnboardingLearnMoreView = "/rewards_onboarding_learn_more";
        public const string RewardsOnboardingNotEligible = "rewards_onboarding_not_eligible";
        public const string RewardsOnboardingNotEligibleView = "/rewards_onboarding_not_eligible";
        public const string RewardsOnboardingNotThisLocation = "rewards_onboarding_not_this_location";
        public const string RewardsOnboardingNotThisLocationView = "/rewards_onboarding_not_this_location";
        public const string RewardsTurnOnLocationPermission = "rewards_turn_on_location_permission";
        public const string RewardsTurnOnLocationPermissionView = "/rewards_turn_on_location_permission";
        /// <summary>
        /// Internal, so only this assembly can read it, while the other rewards screens are public.
        /// </summary>
        internal static readonly string RewardNoLongerAvailableNoOthersScreen = "/reward_nolonger_available_no_others";

        public const string ShellModuleName = "Shell";
        public const string ShellModuleNameView = "/Shell";

        public const string SignInView = "/signin";

        public const string SocialPrivacy = "/socialprivacy";

        /// <summary>
        /// Source is held as the text "1", not a number, so it only compares equal to a string.
        /// </summary>
        public const string Source = "1";

        public const string SplashModule = "splash";
        public const string SplashModuleView = "/splash";
        /// <summary>
        /// InstallationError and Errors carry no slash and are static readonly like the rewards
        /// views.
        /// </summary>
        public static readonly string InstallationError = "InstallationError";
        public static readonly string Errors = "Errors";

        public const int StartAnalayticsTriggerTimeoutMS = 2000;
        public const string STEP_LABEL = "NA";

        public const string TracerLightingModuleName = "TracerLighting";
        public const string TracerLightingModuleNameView = "/lighting";

        public const string True = "True";

        public const string TyphonLightingModuleName = "TyphonLighting";
        public const string TyphonLightingModuleNameView = "/lighting";

        /// <summary>
        /// Typed long, so assigning it to an int needs an explicit cast.
        /// </summary>
        public const long Unknown = 0;

        /// <summary>
        /// The first part ends with an open parenthesis and the second starts with a semicolon and
        /// closes it, so a middle piece goes between them to form one string.
        /// </summary>
        public const string UserAgentString1 = "Mozilla/5.0 (";
        public const string UserAgentString2 = "; WOW64; Trident/7.0; rv:11.0) like Gecko";
        //for /social pages we use a different category for modules and time tracking
        //this is for screen tracking only
        public const string Social = "Social";
        /// <summary>
        /// Ends with an underscore, so appending an index gives a value such as
        /// HomePageCarouselBanner_2.
        /// </summary>
        public static readonly string HomePageCarouselBanner = "HomePageCarouselBanner_";

        /// <summary>
        /// Two of these privacy screens start with a slash; the standalone and manage options ones
        /// do not.
        /// </summary>
        public static readonly string PrivacyNoticeScreen = "/privacy_notice";
        public static readonly string PrivacyPreferenceScreen = "/privacy_preferences";
        public static readonly string PrivacySettingsScreen = "/privacy_settings";
        public static readonly string PrivacyStandaloneScreen = "StandalonePrivacy";
        public static readonly string PrivacyManageOptionsScreen = "ManageOptions";

    }
}
