using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.UI.Common;
using DeviceFeature = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceFeature;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models
{
    /// <summary>
    /// The pages of the menu and the catalog module that registers each of them: a page is the view
    /// name shown in FeatureRegion, a module the name the app's module catalog gives it.
    /// </summary>
    public static class MenuPages
    {
        /// <summary>
        /// Device feature to its page, one candidate per module the catalog may add for it (the
        /// overclocking module depends on the chipset); the first whose module is in the catalog wins.
        /// </summary>
        private static readonly (DeviceFeature Feature, string Page, string Module)[] _featurePages =
        {
            (DeviceFeature.Scenes, "HomeControl", "HomeControl"),
            (DeviceFeature.PerformanceControl, "PerformanceControl", "PerformanceControlModule"),
            (DeviceFeature.FanControl, "FanControl", "FanControl"),
            (DeviceFeature.PowerModeControl, "PowerOptionControl", "PowerOptionControl"),
            (DeviceFeature.Overclocking, "AutoOverclockingControl", "Intelligent_OC"),
            (DeviceFeature.Overclocking, "OverclockingControl", "OverclockingControl"),
            (DeviceFeature.Overclocking, "OverclockingAMDControl", "OverclockingAMDControl"),
            (DeviceFeature.OverclockingControl, "AutoOverclockingControl", "Intelligent_OC"),
            (DeviceFeature.OverclockingControl, "OverclockingControl", "OverclockingControl"),
            (DeviceFeature.OverclockingControl, "OverclockingAMDControl", "OverclockingAMDControl"),
            (DeviceFeature.OMENOverclocking, "CPUIntelMainControl", "OMENOverclockingMainControl"),
            (DeviceFeature.ThermalUndervolting, "AutoUnderVoltageControl", "Undervolting"),
            (DeviceFeature.SoftwareUndervolt, "AutoUnderVoltageControl", "Undervolting"),
            (DeviceFeature.AMDCurveOptimizer, "AMDCurveOptimizerControl", "AMDCurveOptimizerControl"),
            (DeviceFeature.NetworkBooster, "NetworkBoosterControl", "NetworkBoosterControl"),
            (DeviceFeature.GpuSwitcher, "GraphicsSwitcherControl", "GraphicsSwitcherControl"),
            (DeviceFeature.MultiZone5, "DragonLightingControl", "DragonLightingControl"),
            (DeviceFeature.Zone3, "PerseusLightingControl", "PerseusLightingControl"),
            (DeviceFeature.MultiZone22, "TyphonLightingControlV2", "TyphonLightingControlV2"),
            (DeviceFeature.MultiZone4, "FourZoneControl", "FourZoneControl"),
            (DeviceFeature.LEDZone, "TracerLightingControl", "TracerLightingControl"),
            (DeviceFeature.Lumiere2Lighting, "Lumiere2LightingControl", "Lumiere2LightingControl"),
            (DeviceFeature.ArticunoOne, "ArticunoLightingControl", "ArticunoLightingControl"),
            (DeviceFeature.ArticunoTwo, "ArticunoLightingControl", "ArticunoLightingControl"),
            (DeviceFeature.ArticunoThree, "ArticunoLightingControl", "ArticunoLightingControl"),
            (DeviceFeature.Macros, "MacrosControl", "MacrosControl"),
            (DeviceFeature.RemapKeys, "KeyboardRemapControl", "KeyboardRemapControl"),
            (DeviceFeature.DrugDetection, CommonUIConsts.DraxSettingV2UI, "DraxSettingControl"),
            (DeviceFeature.WindowMirror, "DraxWindowMirrorControl", "DraxWindowMirrorControl"),
            (DeviceFeature.DrugLighting, "DraxLightingControl", "DraxLightingControl"),
            (DeviceFeature.DojoLighting, "DraxLightingControl", "DojoLightingUI"),
        };

        /// <summary>
        /// Device pages the catalog adds from a hardware probe rather than a feature, and the
        /// performance page of its toggle.
        /// </summary>
        private static readonly (string Page, string Module)[] _probedPages =
        {
            ("PerformancePageControl", "PerformanceModule"),
            ("TuringLightingControl", "TuringLightingControl"),
            ("LCDDisplayControl", "LCDDisplayControl"),
        };

        /// <summary>
        /// The service entries: page, catalog module, and the pages shown under the entry.
        /// </summary>
        private static readonly (string Page, string Module, string[] SubPages)[] _servicePages =
        {
            ("GameLauncherControl", "GameLauncherModule", new string[0]),
            ("OptimizerLauncherControl", "SystemOptimizerModule", new[] { "GameBoosterControl", "SystemCleanerControl" }),
            ("ImageGalleryControl", "ImageGalleryModule", new string[0]),
            ("DealsView", "DealsModule", new string[0]),
            ("RewardsV3", "RewardsModule", new string[0]),
            ("GameStoreControl", "GameStoreModule", new string[0]),
            ("WeGameView", "WeGame", new string[0]),
        };

        /// <summary>
        /// Pages reached from links, toasts and tiles only, with the module that registers them.
        /// </summary>
        private static readonly Dictionary<string, string> _otherPages = new Dictionary<string, string>
        {
            { "GameBoosterControl", "SystemOptimizerModule" },
            { "SystemCleanerControl", "SystemOptimizerModule" },
            { "ImageGalleryControlV2", "ImageGalleryModule" },
            { "ImageUploadControl", "ImageGalleryModule" },
            { "FirmwareUpdateControl", "FirmwareUpdateModule" },
            { "LoginManagementControl", "LoginManagementModule" },
            { "DaisyChainFanControl", "DaisyChainFanModule" },
            { "LightSyncControl", "LightSyncModule" },
            { "LightStudioControl", "LightStudioModule" },
            { "JawaDisplayControl", "JawaDisplayModule" },
            { "AccessoryMouseSettingControl", "AccessoryMouseSettingModule" },
            { "AccessoryMouseLightingControl", "AccessoryMouseLightingModule" },
            { "AccessoryMouseMacroControl", "AccessoryMouseMacroModule" },
            { "AccessoryKeyboardLightingControl", "AccessoryKeyboardLightingModule" },
            { "AccessoryKeyboardMacrosControl", "AccessoryKeyboardMacrosModule" },
            { "AccessoryMousePadLightingControl", "AccessoryMousePadLightingModule" },
            { "AccessoryHeadsetLightingControl", "AccessoryHeadsetLightingModule" },
            { "AccessoryHeadsetCoolingControl", "AccessoryHeadsetCoolingModule" },
            { "AccessoryHeadsetAudioLabControl", "AccessoryHeadsetAudioLabModule" },
            { "Daffy2LightingControl", "AccessoryMouseLightingModuleV3" },
            { "Drake2LightingControl", "AccessoryMouseLightingModuleV3" },
            { "JolteonLightingControl", "AccessoryMouseLightingModuleV3" },
            { "AccessoryHeadsetZazuSettingsControl", "AccessoryHeadsetSettingsModule" },
            { "AccessoryHeadsetPharahSettingsControl", "AccessoryHeadsetSettingsModule" },
            { "AccessoryHeadsetZazuLightingControl", "AccessoryHeadsetLightingModule" },
            { "AccessoryHeadsetPharahLightingControl", "AccessoryHeadsetLightingModule" },
            { "AccessorySpeakerViperLightingControl", "AccessoryHeadsetLightingModule" },
            { "AccessoryHeadsetZazuCoolingControl", "AccessoryHeadsetCoolingModule" },
            { "AccessoryHeadsetZazuAudioLabControl", "AccessoryHeadsetAudioLabModule" },
            { "AccessoryHeadsetSombraAudioLabControl", "AccessoryHeadsetAudioLabModule" },
            { "AccessoryHeadsetFoghornAudioLabControl", "AccessoryHeadsetAudioLabModule" },
            { "AccessorySpeakerViperAudioLabControl", "AccessoryHeadsetAudioLabModule" },
            { "AccessoryMouseLightingV2Control", "AccessoryMouseLightingModuleV2" },
            { CommonUIConsts.DaisyChainLightingControl, "DaisyChainLightingModule" },
            // Keyboard lighting pages (not the monitor lighting module their ending names).
            { "Woody2LightingControl", "AccessoryKeyboardLightingModuleV3" },
            { "WinstonLightingControl", "AccessoryKeyboardLightingModuleV3" },
            { "Woody2MacroControl", "AccessoryKeyboardMacrosModuleV3" },
            { "WinstonMacroControl", "AccessoryKeyboardMacrosModuleV3" },
            { "WinstonSettingControl", "AccessoryKeyboardSettingModule" },
            { CommonUIConsts.AccessoryMouseMacroV2Control, "AccessoryMouseMacroModuleV2" },
            { "Daffy2MacroControl", "AccessoryMouseMacroModuleV3" },
            { "Drake2MacroControl", "AccessoryMouseMacroModuleV3" },
            { "JolteonMacroControl", "AccessoryMouseMacroModuleV3" },
            { "Daffy2SettingControl", "AccessoryMouseSettingModuleV3" },
            { "Drake2SettingControl", "AccessoryMouseSettingModuleV3" },
            { "JolteonSettingControl", "AccessoryMouseSettingModuleV3" },
            { "AccessoryMouseSettingV2Control", "AccessoryMouseSettingModuleV2" },
            { "AccessoryDisplayPerformanceControl", "AccessoryDisplayPerformanceModule" },
            { "TurbulencePerformanceControl", "TurbulencePerformanceModule" },
            { "MegaDriveGearSwitchControl", "AccessoryMonitorGearSwitchModule" },
            { CommonUIConsts.VirtualCameraControl, "PritaTor" },
        };

        /// <summary>
        /// Accessory features whose page is not the feature name + "Control": the view name the
        /// accessory's module adds.
        /// </summary>
        private static readonly Dictionary<string, string> _accessoryFeaturePages = new Dictionary<string, string>
        {
            { "DisplayLighting", CommonUIConsts.AccessoryDisplayLightingControl },
            { "DisplayPicture", CommonUIConsts.AccessoryDisplayPictureControl },
            { "DisplayPerformance", "AccessoryDisplayPerformanceControl" },
            { "HeadsetLighting", "AccessoryHeadsetLightingControl" },
            { "Cooling", "AccessoryHeadsetCoolingControl" },
            { "HeadsetZazuLighting", "AccessoryHeadsetZazuLightingControl" },
            { "HeadsetZazuCooling", "AccessoryHeadsetZazuCoolingControl" },
            { "HeadsetZazuSettings", "AccessoryHeadsetZazuSettingsControl" },
            { "HeadsetZazuAudioLab", "AccessoryHeadsetZazuAudioLabControl" },
            { "HeadsetSombraAudioLab", "AccessoryHeadsetSombraAudioLabControl" },
            { "HeadsetFoghornAudioLab", "AccessoryHeadsetFoghornAudioLabControl" },
            { "SpeakerViperAudioLab", "AccessorySpeakerViperAudioLabControl" },
            { "SpeakerViperLighting", "AccessorySpeakerViperLightingControl" },
            { "HeadsetPharahPower", "PharahPowerControl" },
            { "HeadsetPharahAudioLab", "AccessoryHeadsetAudioLabControl" },
            { "HeadsetPharahLighting", "AccessoryHeadsetPharahLightingControl" },
            { "HeadsetPharahSettings", "AccessoryHeadsetPharahSettingsControl" },
            { "KeyboardLighting", "AccessoryKeyboardLightingControl" },
            { "KeyboardMacros", "AccessoryKeyboardMacrosControl" },
            { "MouseLighting", "AccessoryMouseLightingControl" },
            { "MouseMacros", "AccessoryMouseMacroControl" },
            { "MouseSetting", "AccessoryMouseSettingControl" },
            { "MousePadLighting", "AccessoryMousePadLightingControl" },
            { "McCreeLighting", "AccessoryMouseLightingV2Control" },
            { "McCreeMacro", CommonUIConsts.AccessoryMouseMacroV2Control },
            { "McCreeSetting", "AccessoryMouseSettingV2Control" },
            { "ArticunoChassisLighting", "ArticunoLightingControl" },
            { "DaisyChainFanControl", CommonUIConsts.DaisyChainFanControl },
        };

        /// <summary>
        /// Modules that add a page for each attached accessory and skip the pages they already added,
        /// so they are initialized again for an accessory that arrives later.
        /// </summary>
        private static readonly HashSet<string> _perAccessoryModules = new HashSet<string>
        {
            "AccessoryMonitorLightingModule", "AccessoryMonitorPictureModule", "AccessoryPowerModule",
            "AccessoryMouseLightingModuleV3", "AccessoryHeadsetSettingsModule",
            "AccessoryHeadsetLightingModule", "AccessoryHeadsetCoolingModule", "AccessoryHeadsetAudioLabModule",
            "AccessoryKeyboardLightingModuleV3", "AccessoryKeyboardMacrosModuleV3", "AccessoryKeyboardSettingModule",
            "AccessoryMouseMacroModuleV3", "AccessoryMouseSettingModuleV3",
            "AccessoryMonitorDisplayModule", "AccessoryMonitorAudioModule", "AccessoryMonitorGearSwitchModule",
        };

        /// <summary>
        /// Other view names that stand for a page: the module picks one of them for the device or
        /// the toggles (e.g. PerformanceControlV2 for PerformanceControl).
        /// </summary>
        private static readonly Dictionary<string, string[]> _pageViews = new Dictionary<string, string[]>
        {
            { "PerformanceControl", new[] { "PerformanceControlV2", "PerformanceControlV2CustomFanCurve", "PerformanceControlV2Unleashed", "PerformanceControlDesktop", "PerformanceControlDesktopCustomFanCurveNew" } },
            { "AutoOverclockingControl", new[] { "AutoOverclockingGettingStartControl" } },
            { "CPUIntelMainControl", new[] { "CPUAMDMainControl" } },
            { "GraphicsSwitcherControl", new[] { "SmartAccessGraphicsControl" } },
            { "ArticunoLightingControl", new[] { "SnowballLightingControl", "SnowflakeLightingControl" } },
            { "ImageGalleryControl", new[] { "ImageGalleryControlV2" } },
        };

        /// <summary>
        /// Accessory feature name endings and the on-demand module that shows those pages.
        /// </summary>
        private static readonly (string Ending, string Module)[] _accessoryModules =
        {
            ("Lighting", "AccessoryMonitorLightingModule"),
            ("Picture", "AccessoryMonitorPictureModule"),
            ("Power", "AccessoryPowerModule"),
            ("Display", "AccessoryMonitorDisplayModule"),
            ("Setting", "AccessoryMonitorDisplayModule"),
            ("Overlay", "AccessoryMonitorDisplayModule"),
            ("Audio", "AccessoryMonitorAudioModule"),
        };

        /// <summary>
        /// The device gear's pages for the device's features, in feature order, once each: for each
        /// feature the first candidate whose module the catalog holds, then the probed pages.
        /// </summary>
        public static IList<string> DevicePages(IEnumerable<DeviceFeature> features, ICollection<string> catalogModules)
        {
            var pages = new List<string>();
            foreach (var feature in features)
            {
                var match = _featurePages.FirstOrDefault(p => p.Feature == feature && catalogModules.Contains(p.Module));
                if (match.Page != null && !pages.Contains(match.Page))
                {
                    pages.Add(match.Page);
                }
            }
            pages.AddRange(_probedPages.Where(p => catalogModules.Contains(p.Module)).Select(p => p.Page));
            return pages;
        }

        /// <summary>
        /// The service entries (page and the pages under it) whose module the catalog holds.
        /// </summary>
        public static IList<(string Page, string[] SubPages)> ServicePages(ICollection<string> catalogModules)
        {
            return _servicePages.Where(s => catalogModules.Contains(s.Module)).Select(s => (s.Page, s.SubPages)).ToList();
        }

        /// <summary>
        /// An accessory's pages: each feature's page (the view its module adds, else feature name +
        /// "Control", a display's "Settings" feature giving its "SettingControl") whose module the
        /// catalog holds.
        /// </summary>
        public static IList<string> AccessoryPages(IEnumerable<string> features, ICollection<string> catalogModules)
        {
            return features.Select(AccessoryPageOf).Where(p => catalogModules.Contains(ModuleOf(p) ?? string.Empty)).Distinct().ToList();
        }

        private static string AccessoryPageOf(string feature)
        {
            if (_accessoryFeaturePages.TryGetValue(feature, out var page))
            {
                return page;
            }
            return feature.EndsWith("Settings") ? feature.Substring(0, feature.Length - 1) + "Control" : feature + "Control";
        }

        /// <summary>
        /// The catalog name of the module that registers <paramref name="page"/>, or null when no
        /// module is known for it.
        /// </summary>
        public static string ModuleOf(string page)
        {
            if (string.IsNullOrEmpty(page))
            {
                return null;
            }
            var feature = _featurePages.FirstOrDefault(p => p.Page == page);
            if (feature.Page != null)
            {
                return feature.Module;
            }
            var probed = _probedPages.FirstOrDefault(p => p.Page == page);
            if (probed.Page != null)
            {
                return probed.Module;
            }
            var service = _servicePages.FirstOrDefault(s => s.Page == page);
            if (service.Page != null)
            {
                return service.Module;
            }
            if (_otherPages.TryGetValue(page, out var module))
            {
                return module;
            }
            return _accessoryModules.FirstOrDefault(a => page.EndsWith(a.Ending + "Control")).Module;
        }

        /// <summary>
        /// The module of a page the device gear may show under another candidate: for a page of a
        /// feature, the catalog module among that feature's candidates (a tile asking for
        /// OverclockingControl reaches the AMD page's module on an AMD machine).
        /// </summary>
        public static string ModuleOf(string page, ICollection<string> catalogModules)
        {
            var features = _featurePages.Where(p => p.Page == page).Select(p => p.Feature).ToList();
            var match = _featurePages.FirstOrDefault(p => features.Contains(p.Feature) && catalogModules.Contains(p.Module));
            return match.Module ?? ModuleOf(page);
        }

        /// <summary>
        /// The page the menu shows for <paramref name="page"/>: itself when the menu holds it, else
        /// the menu's page of the same feature, else itself.
        /// </summary>
        public static string MenuPageOf(string page, ICollection<string> menuPages)
        {
            if (menuPages.Contains(page))
            {
                return page;
            }
            var features = _featurePages.Where(p => p.Page == page).Select(p => p.Feature).ToList();
            return _featurePages.Where(p => features.Contains(p.Feature)).Select(p => p.Page).FirstOrDefault(menuPages.Contains) ?? page;
        }

        /// <summary>
        /// The page a FeatureInitiatedNavigationEvent shows, and the NavigateToKey it hands on: the
        /// second-level data when it names a page (a tile's page, the gallery's upload page, the
        /// cleaner), else the feature's page, which reads the second-level data (RewardsV3's tab).
        /// </summary>
        public static (string Page, string NavigateToKey) RouteOf(string feature, string submenuData)
        {
            if (string.IsNullOrEmpty(submenuData))
            {
                return (feature, null);
            }
            var isPage = ModuleOf(submenuData) != null || _pageViews.Values.Any(views => views.Contains(submenuData));
            return isPage ? (submenuData, null) : (feature, submenuData);
        }

        /// <summary>
        /// True for a module that adds the page of each attached accessory when initialized again.
        /// </summary>
        public static bool AddsPagesPerAccessory(string module)
        {
            return _perAccessoryModules.Contains(module);
        }

        /// <summary>
        /// The page followed by the other view names that stand for it.
        /// </summary>
        public static IEnumerable<string> ViewNames(string page)
        {
            yield return page;
            if (_pageViews.TryGetValue(page, out var views))
            {
                foreach (var view in views)
                {
                    yield return view;
                }
            }
        }
    }
}
