using Ixvevo.Omen.SDKs.CylaNex;
namespace IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA
{
    /// <summary>
    /// Analytics names shared by the accessory and feature modules. Module and screen names are the
    /// ones the analytics library constants hold; the rest are the common categories, actions and
    /// custom dimension indexes.
    /// </summary>
    public static class GaConstants
    {
        public const string LabelNA = "N/A";

        public const string CategoryDisplay = "Display";
        public const string CategoryHeadset = "Headset";
        public const string CategoryKeyboard = "Keyboard";
        public const string CategoryMouse = "Mouse";
        public const string CategorySpeaker = "Speaker";
        public const string CategoryUpdates = "Updates";

        public const string ActionApplyClicked = "ApplyClicked";
        public const string ActionDiscardClicked = "DiscardClicked";
        public const string ActionResetToDefaultClicked = "ResetClicked";
        public const string ActionSaveClicked = "SaveClicked";
        public const string ActionSaveAsClicked = "SaveAsClicked";
        public const string ActionCheckForUpdatesClicked = "CheckForUpdatesClicked";
        public const string ActionFirmwareUpdateClicked = "FirmwareUpdateClicked";
        public const string ActionFirmwareUpdateAllClicked = "FirmwareUpdateAllClicked";
        public const string ActionCurrentDeviceFirmwareReturned = "CurrentDeviceFirmwareReturned";
        public const string ActionAvailableDeviceFirmwareReturned = "AvailableDeviceFirmwareReturned";

        public const string ScreenNameAudioLab = "Audio_Lab";
        public const string ScreenNameFirmwareUpdates = "Firmware_Updates";
        public const string ScreenNameLighting = "Lighting";
        public const string ScreenNameMacro = "Macros";
        public const string ScreenNamePower = "Power";
        public const string ScreenNameSetting = "Settings";

        public const int Cd19_ModuleName = 19;
        public const int Cd29_DelayType = 29;
        public const int Cd71_Function = 71;
        public const int Cd72_Mode = 72;
        public const int Cd73_Step = 73;
        public const int Cd74_NumberOfLoop = 74;
        public const int Cd75_LightingMode = 75;
        public const int Cd76_LightingColorSequence = 76;

        public const string AccessoryMonitorAudioModuleNameView = "Audio";
        public const string AccessoryMonitorGearSwitchModuleNameView = "Gear_Switch";
        public const string AccessoryMonitorOverlayModuleNameView = "Overlay";
        public const string AccessoryMonitorSettingsModuleNameView = "Settings";
        public const string DealsModule = "Deals";
        public const string Drake2ModuleName = AnalyticsLibraryConstants.AccessoryMouseDrake2ModuleName;
        public const string GalleryMyPageModuleNameView = "/GalleryMyPage";
        public const string GalleryMyUploadModuleNameView = "/GalleryMyUpload";
        public const string GraphicsSwitcherModuleName = "GraphicsSwitcher";
        public const string LCDDisplayModuleName = "LCDDisplay";
        public const string MarketPlaceModule = "MarketPlace";
        public const string OptimizerBoosterModuleNameView = "/OptimizerBooster";
        public const string OptimizerCleanerModuleNameView = "/OptimizerCleaner";
        public const string OptimizerQuickSetupModuleNameView = "/OptimizerQuickSetup";
        public const string UPDATESModuleName = "UPDATES";
        public const string ViewTrack_Keyboard = "/Keyboard";
        public const string ViewTrack_Mouse = "/Mouse";

        public const string AccessoryHeadsetAudioLabModuleName = AnalyticsLibraryConstants.AccessoryHeadsetAudioLabModuleName;
        public const string AccessoryHeadsetAudioLabModuleNameView = AnalyticsLibraryConstants.AccessoryHeadsetAudioLabModuleNameView;
        public const string AccessoryHeadsetAudioLabPharahScreenName = AnalyticsLibraryConstants.AccessoryHeadsetAudioLabPharahScreenName;
        public const string AccessoryHeadsetAudioLabZazuModuleName = AnalyticsLibraryConstants.AccessoryHeadsetAudioLabZazuModuleName;
        public const string AccessoryHeadsetAudioLabZazuModuleNameView = AnalyticsLibraryConstants.AccessoryHeadsetAudioLabZazuModuleNameView;
        public const string AccessoryHeadsetCoolingModuleNameView = AnalyticsLibraryConstants.AccessoryHeadsetCoolingModuleNameView;
        public const string AccessoryHeadsetFoghornModuleName = AnalyticsLibraryConstants.AccessoryHeadsetFoghornModuleName;
        public const string AccessoryHeadsetLightingModuleName = AnalyticsLibraryConstants.AccessoryHeadsetLightingModuleName;
        public const string AccessoryHeadsetLightingModuleNameView = AnalyticsLibraryConstants.AccessoryHeadsetLightingModuleNameView;
        public const string AccessoryHeadsetLightingPharahScreenName = AnalyticsLibraryConstants.AccessoryHeadsetLightingPharahScreenName;
        public const string AccessoryHeadsetLightingZazuModuleName = AnalyticsLibraryConstants.AccessoryHeadsetLightingZazuModuleName;
        public const string AccessoryHeadsetLightingZazuModuleNameView = AnalyticsLibraryConstants.AccessoryHeadsetLightingZazuModuleNameView;
        public const string AccessoryHeadsetPharahModuleName = AnalyticsLibraryConstants.AccessoryHeadsetPharahModuleName;
        public const string AccessoryHeadsetPowerPharahScreenName = AnalyticsLibraryConstants.AccessoryHeadsetPowerPharahScreenName;
        public const string AccessoryHeadsetSettingsPharahScreenName = AnalyticsLibraryConstants.AccessoryHeadsetSettingsPharahScreenName;
        public const string AccessoryHeadsetSombraModuleName = AnalyticsLibraryConstants.AccessoryHeadsetSombraModuleName;
        public const string AccessoryKeyboardLightingModuleName = AnalyticsLibraryConstants.AccessoryKeyboardLightingModuleName;
        public const string AccessoryKeyboardLightingModuleNameView = AnalyticsLibraryConstants.AccessoryKeyboardLightingModuleNameView;
        public const string AccessoryKeyboardMacrosModuleName = AnalyticsLibraryConstants.AccessoryKeyboardMacrosModuleName;
        public const string AccessoryKeyboardMacrosModuleNameView = AnalyticsLibraryConstants.AccessoryKeyboardMacrosModuleNameView;
        public const string AccessoryKeyboardWinstonLightingScreenName = AnalyticsLibraryConstants.AccessoryKeyboardWinstonLightingScreenName;
        public const string AccessoryKeyboardWinstonMacrosScreenName = AnalyticsLibraryConstants.AccessoryKeyboardWinstonMacrosScreenName;
        public const string AccessoryKeyboardWinstonModuleName = AnalyticsLibraryConstants.AccessoryKeyboardWinstonModuleName;
        public const string AccessoryKeyboardWinstonPowerScreenName = AnalyticsLibraryConstants.AccessoryKeyboardWinstonPowerScreenName;
        public const string AccessoryKeyboardWinstonSettingsScreenName = AnalyticsLibraryConstants.AccessoryKeyboardWinstonSettingsScreenName;
        public const string AccessoryKeyboardWoody2MacrosScreenName = AnalyticsLibraryConstants.AccessoryKeyboardWoody2MacrosScreenName;
        public const string AccessoryKeyboardWoody2ModuleName = AnalyticsLibraryConstants.AccessoryKeyboardWoody2ModuleName;
        public const string AccessoryMonitorDisplayModuleNameView = AnalyticsLibraryConstants.AccessoryMonitorDisplayModuleNameView;
        public const string AccessoryMonitorEwokDisplayModuleName = AnalyticsLibraryConstants.AccessoryMonitorEwokDisplayModuleName;
        public const string AccessoryMonitorEwokLightingModuleName = AnalyticsLibraryConstants.AccessoryMonitorEwokLightingModuleName;
        public const string AccessoryMonitorEwokPictureModuleName = AnalyticsLibraryConstants.AccessoryMonitorEwokPictureModuleName;
        public const string AccessoryMonitorJawaDisplayModuleName = AnalyticsLibraryConstants.AccessoryMonitorJawaDisplayModuleName;
        public const string AccessoryMonitorJawaLightingModuleName = AnalyticsLibraryConstants.AccessoryMonitorJawaLightingModuleName;
        public const string AccessoryMonitorJawaPictureModuleName = AnalyticsLibraryConstants.AccessoryMonitorJawaPictureModuleName;
        public const string AccessoryMonitorKimuraDisplayModuleName = AnalyticsLibraryConstants.AccessoryMonitorKimuraDisplayModuleName;
        public const string AccessoryMonitorLightingModuleNameView = AnalyticsLibraryConstants.AccessoryMonitorLightingModuleNameView;
        public const string AccessoryMonitorPictureModuleNameView = AnalyticsLibraryConstants.AccessoryMonitorPictureModuleNameView;
        public const string AccessoryMonitorTurbulenceModuleName = AnalyticsLibraryConstants.AccessoryMonitorTurbulenceModuleName;
        public const string AccessoryMouseDaffy2LightingScreenName = AnalyticsLibraryConstants.AccessoryMouseDaffy2LightingScreenName;
        public const string AccessoryMouseDaffy2MacrosScreenName = AnalyticsLibraryConstants.AccessoryMouseDaffy2MacrosScreenName;
        public const string AccessoryMouseDaffy2ModuleName = AnalyticsLibraryConstants.AccessoryMouseDaffy2ModuleName;
        public const string AccessoryMouseDaffy2SettingsScreenName = AnalyticsLibraryConstants.AccessoryMouseDaffy2SettingsScreenName;
        public const string AccessoryMouseDrake2LightingScreenName = AnalyticsLibraryConstants.AccessoryMouseDrake2LightingScreenName;
        public const string AccessoryMouseDrake2MacrosScreenName = AnalyticsLibraryConstants.AccessoryMouseDrake2MacrosScreenName;
        public const string AccessoryMouseDrake2ModuleName = AnalyticsLibraryConstants.AccessoryMouseDrake2ModuleName;
        public const string AccessoryMouseDrake2SettingsScreenName = AnalyticsLibraryConstants.AccessoryMouseDrake2SettingsScreenName;
        public const string AccessoryMouseJolteonLightingScreenName = AnalyticsLibraryConstants.AccessoryMouseJolteonLightingScreenName;
        public const string AccessoryMouseJolteonMacrosScreenName = AnalyticsLibraryConstants.AccessoryMouseJolteonMacrosScreenName;
        public const string AccessoryMouseJolteonModuleName = AnalyticsLibraryConstants.AccessoryMouseJolteonModuleName;
        public const string AccessoryMouseJolteonPowerScreenName = AnalyticsLibraryConstants.AccessoryMouseJolteonPowerScreenName;
        public const string AccessoryMouseJolteonSettingsScreenName = AnalyticsLibraryConstants.AccessoryMouseJolteonSettingsScreenName;
        public const string AccessoryMouseLightingModuleNameView = AnalyticsLibraryConstants.AccessoryMouseLightingModuleNameView;
        public const string AccessoryMouseLightingV2ModuleName = AnalyticsLibraryConstants.AccessoryMouseLightingV2ModuleName;
        public const string AccessoryMouseLightingV2ModuleNameView = AnalyticsLibraryConstants.AccessoryMouseLightingV2ModuleNameView;
        public const string AccessoryMouseMacroModuleName = AnalyticsLibraryConstants.AccessoryMouseMacroModuleName;
        public const string AccessoryMouseMacroModuleNameView = AnalyticsLibraryConstants.AccessoryMouseMacroModuleNameView;
        public const string AccessoryMouseMacroV2ModuleName = AnalyticsLibraryConstants.AccessoryMouseMacroV2ModuleName;
        public const string AccessoryMouseMacroV2ModuleNameView = AnalyticsLibraryConstants.AccessoryMouseMacroV2ModuleNameView;
        public const string AccessoryMouseModuleName = AnalyticsLibraryConstants.AccessoryMouseModuleName;
        public const string AccessoryMousePadLightingModuleNameView = AnalyticsLibraryConstants.AccessoryMousePadLightingModuleNameView;
        public const string AccessoryMouseSettingModuleNameView = AnalyticsLibraryConstants.AccessoryMouseSettingModuleNameView;
        public const string AccessoryMouseV2SettingModuleName = AnalyticsLibraryConstants.AccessoryMouseV2SettingModuleName;
        public const string AccessorySpeakerViperModuleName = AnalyticsLibraryConstants.AccessorySpeakerViperModuleName;
        public const string AccessoryWoody2LightingModuleNameView = AnalyticsLibraryConstants.AccessoryWoody2LightingModuleNameView;
        public const string FourZoneModuleNameView = AnalyticsLibraryConstants.FourZoneModuleNameView;
        public const string HomeModuleName = AnalyticsLibraryConstants.HomeModuleName;
        public const string HomeModuleNameView = AnalyticsLibraryConstants.HomeModuleNameView;
        public const string HomeModuleV2Name = AnalyticsLibraryConstants.HomeModuleV2Name;
        public const string HomeModuleV2NameView = AnalyticsLibraryConstants.HomeModuleV2NameView;
        public const string KeyboardModuleNameView = AnalyticsLibraryConstants.KeyboardModuleNameView;
        public const string LightingDragonModule = AnalyticsLibraryConstants.LightingDragonModule;
        public const string LightingModuleNameView = AnalyticsLibraryConstants.LightingModuleNameView;
        public const string Lumiere2LightingModuleNameView = AnalyticsLibraryConstants.Lumiere2LightingModuleNameView;
        public const string MacroKeysModule = AnalyticsLibraryConstants.MacroKeysModule;
        public const string MacrosModuleNameView = AnalyticsLibraryConstants.MacrosModuleNameView;
        public const string McCreePowerModuleName = AnalyticsLibraryConstants.McCreePowerModuleName;
        public const string McCreePowerModuleNameView = AnalyticsLibraryConstants.McCreePowerModuleNameView;
        public const string MyGamesGameTimeModuleNameView = AnalyticsLibraryConstants.MyGamesGameTimeModuleNameView;
        public const string MyGamesModule = AnalyticsLibraryConstants.MyGamesModule;
        public const string NetworkBoosterModuleNameView = AnalyticsLibraryConstants.NetworkBoosterModuleNameView;
        public const string OverclockingAMDModuleNameView = AnalyticsLibraryConstants.OverclockingAMDModuleNameView;
        public const string OverclockingModuleNameView = AnalyticsLibraryConstants.OverclockingModuleNameView;
        public const string PerformanceControlModuleNameView = AnalyticsLibraryConstants.PerformanceControlModuleNameView;
        public const string PerseusLightingModuleNameView = AnalyticsLibraryConstants.PerseusLightingModuleNameView;
        public const string TracerLightingModuleNameView = AnalyticsLibraryConstants.TracerLightingModuleNameView;
        public const string TyphonLightingModuleNameView = AnalyticsLibraryConstants.TyphonLightingModuleNameView;
    }
}
