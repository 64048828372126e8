/*
 * Fills a Prism module catalog in groups: two default modules, device feature modules picked from
 * the detected device type, its feature list, chipset vendor and a few hardware probes, and then
 * the service modules, several of them gated by an IFeatureToggle. Most registrations go through
 * the private AddModule and AddOnDemandModule overloads at the bottom. Those overloads wrap each
 * module type in TimedModule<TModule>, keep the inner type's name as the module name, and set the
 * initialization mode and dependencies. They also report a non-empty analytics name to the
 * analytics service. Nothing is loaded here: Prism later starts WhenAvailable entries itself and
 * OnDemand entries only when they are requested.
 */
using IXVEVO.Omen.AccessoryDisplayPerformanceModule;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule;
using IXVEVO.Omen.AccessoryHeadsetLightingModule;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule;
using IXVEVO.Omen.AccessoryKeyboardLightingModule;
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule;
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3;
using IXVEVO.Omen.AccessoryKeyboardSettingModule;
using IXVEVO.Omen.AccessoryMonitorAudioModule;
using IXVEVO.Omen.AccessoryMonitorDisplayModule;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule;
using IXVEVO.Omen.AccessoryMonitorLightingModule;
using IXVEVO.Omen.AccessoryMonitorPictureModule;
using IXVEVO.Omen.AccessoryMousePadLightingModule;
using IXVEVO.Omen.AccessoryMouseLightingModule;
using IXVEVO.Omen.AccessoryMouseLightingModuleV2;
using IXVEVO.Omen.AccessoryMouseLightingModuleV3;
using IXVEVO.Omen.AccessoryMouseMacroModule;
using IXVEVO.Omen.AccessoryMouseMacroModuleV2;
using IXVEVO.Omen.AccessoryMouseMacroModuleV3;
using IXVEVO.Omen.AccessoryMouseSettingModule;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3;
using IXVEVO.Omen.AccessoryPowerModule;
using IXVEVO.Omen.AMDCurveOptimizerModule;
using IXVEVO.Omen.ArticunoLightingModule;
using IXVEVO.Omen.AutoOverclockingModule;
using IXVEVO.Omen.DaisyChainFanModule;
using IXVEVO.Omen.DragonLightingModule;
using IXVEVO.Omen.DriverDetectModule;
using IXVEVO.Omen.DraxLightingModule;
using IXVEVO.Omen.DraxSettingModule;
using IXVEVO.Omen.DraxWindowMirrorModule;
using IXVEVO.Omen.Features.Hardware.LightStudio.Module;
using IXVEVO.Omen.Features.Services.AppRating.Module;
using IXVEVO.Omen.Features.Services.Deals.Module;
using IXVEVO.Omen.Features.Services.Gallery.Module;
using IXVEVO.Omen.Features.Services.GameStore.Module;
using IXVEVO.Omen.Features.Services.Games.Module;
using IXVEVO.Omen.Features.Services.Homepage.Module;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module;
using IXVEVO.Omen.Features.Services.Homepage.Title.Module;
using IXVEVO.Omen.Features.Services.Install.Installer.Module;
using IXVEVO.Omen.Features.Services.Install.Updater.Module;
using IXVEVO.Omen.Features.Services.Launch.Module;
using IXVEVO.Omen.Features.Services.Launch.Validation.Module;
using IXVEVO.Omen.Features.Services.Login.Management;
using IXVEVO.Omen.Features.Services.Login.Modal;
using IXVEVO.Omen.Features.Services.Notifications.Module;
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module;
using IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module;
using IXVEVO.Omen.Features.Services.Performance.Module;
using IXVEVO.Omen.Features.Services.WeGame.Module;
using IXVEVO.Omen.Features.Services.WeGame.Module.Utilities;
using IXVEVO.Omen.FanControlModule;
using IXVEVO.Omen.FirmwareUpdateModule;
using IXVEVO.Omen.FourZoneModule;
using IXVEVO.Omen.GraphicsSwitcherModule;
using IXVEVO.Omen.JawaDisplayModule;
using IXVEVO.Omen.KeyboardRemapModule;
using IXVEVO.Omen.Lumiere2LightingModule;
using IXVEVO.Omen.LCDDisplayModule;
using IXVEVO.Omen.LightSyncModule;
using IXVEVO.Omen.MacrosModule;
using IXVEVO.Omen.MiniShellMaskModule;
using IXVEVO.Omen.NetworkBoosterModule;
using IXVEVO.Omen.OmenBroadcastModule;
using IXVEVO.Omen.OMENOverclockingModule;
using IXVEVO.Omen.OverclockingAMDModule;
using IXVEVO.Omen.OverclockingModule;
using IXVEVO.Omen.PerformanceControlModule;
using IXVEVO.Omen.PerseusLightingModule;
using IXVEVO.Omen.PowerOptionModule;
using IXVEVO.Omen.SharedSettings;
using IXVEVO.Omen.SystemOptimizerModule;
using IXVEVO.Omen.TracerLightingModule;
using IXVEVO.Omen.TurbulencePerformanceModule;
using IXVEVO.Omen.TuringLightingModule;
using IXVEVO.Omen.TyphonLightingModule;
using IXVEVO.UnifiedLogin;
using Prism.Modularity;
using System;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Common.Privacy;

namespace IXVEVO.Omen.Application.Foreground.App.Internal
{
    internal static class ModuleCatalogExtensions
    {
        /// <summary>
        /// Registers TitleModule and MiniShellMaskModule WhenAvailable through the timed overload
        /// with no analytics name, so neither is counted toward the analytics total.
        /// </summary>
        internal static void AddDefaultModules(this IModuleCatalog moduleCatalog)
        {

            moduleCatalog.AddModule<TitleModule>();
            moduleCatalog.AddModule<MiniShellMaskModule.MiniShellMaskModule>();
        }

        internal static void AddDeviceFeatureModules(this IModuleCatalog moduleCatalog)
        {
            // The Turing module depends only on DeviceModel.IsTuringExist() being true, not on the
            // device type or the feature list below.
            if (DeviceModel.IsTuringExist())
            {
                // A lone string argument fits none of this class's own generic overloads, whose
                // first parameter is a bool or an InitializationMode. This call therefore binds to
                // Prism's AddModule<T>(string) extension: the string becomes the module name, and
                // the module is registered WhenAvailable without the TimedModule wrapper or an
                // analytics count. The same holds for every named registration in the switch
                // below.
                moduleCatalog.AddModule<TuringLightingModule.TuringLightingModule>("TuringLightingControl");
            }
            // LCD support is only probed on non-IXVEVO machines or on desktops.
            if (!DeviceModel.IsHP || DeviceModel.IsDesktop)
            {
                if (LCDDisplayUtility.GetLCDDisplaySuppot())
                {
                    moduleCatalog.AddModule<LCDDisplayModule.LCDDisplayModule>("LCDDisplayControl");
                }
            }

            // Daisy-chain fan and lighting modules are registered on demand for every device,
            // before and apart from the feature list, so Prism loads them only when something
            // requests them.
            moduleCatalog.AddOnDemandModule<DaisyChainFanModule.DaisyChainFanModule>();
            moduleCatalog.AddOnDemandModule<DaisyChainLightingModule>();

            // Read once and reused for the None check, the feature lookup, and the C0D12SA special
            // cases in the Intel overclocking and DrugDetection branches.
            var deviceType = DeviceModel.DeviceType;
            // An unknown device type has no feature list, so it skips every feature module; the
            // accessory modules below are still added.
            // The same module type can be reached from two features; AutoOverclockingModule comes
            // from Overclocking, ThermalUndervolting and SoftwareUndervolt, so a device reporting
            // more than one would add it twice under the same name.
            foreach (var feature in deviceType == DeviceEnums.DeviceType.None ? new Collection<DeviceEnums.DeviceFeature>() : DeviceModel.Instance.GetDeviceFeatures(deviceType))
            {
                // A feature with no case here registers nothing. Each matched case adds at most
                // one module, but several features can map to the same module type.
                switch (feature)
                {
                    case DeviceEnums.DeviceFeature.Scenes:
                        moduleCatalog.AddModule<HomeModule>("HomeControl");
                        break;
                    case DeviceEnums.DeviceFeature.MultiZone5:
                        moduleCatalog.AddModule<DragonLightingModule.DragonLightingModule>("DragonLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.Zone3:
                        moduleCatalog.AddModule<PerseusLightingModule.PerseusLightingModule>("PerseusLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.MultiZone22:
                        moduleCatalog.AddModule<TyphonLightingModule.TyphonLightingModule>("TyphonLightingControlV2");
                        break;
                    case DeviceEnums.DeviceFeature.Overclocking:
                        // Chosen by platform vendor, so one Overclocking feature yields exactly
                        // one of three module types.
                        var chipsetType = DeviceModel.OmenPlatform.ChipsetVendor;
                        switch (chipsetType)
                        {
                            case ChipsetType.Intel:
                            {
                                // On Intel the auto-overclocking module replaces the plain one
                                // unless the device is C0D12SA. Because && short-circuits,
                                // OmenHsaClient.IsAutoOCSupported() is never called on C0D12SA.
                                // Example: another Intel device whose check returns true registers
                                // "Intelligent_OC"; one returning false gets
                                // "OverclockingControl".
                                if (deviceType != DeviceEnums.DeviceType.C0D12SA &&
                                    OmenHsaClient.IsAutoOCSupported())
                                {
                                    moduleCatalog.AddModule<AutoOverclockingModule.AutoOverclockingModule>
                                        ("Intelligent_OC");
                                }
                                else
                                {
                                    moduleCatalog.AddModule<OverclockingModule.OverclockingModule>("OverclockingControl");
                                }

                                break;
                            }
                            case ChipsetType.AMD:
                            {
                                moduleCatalog.AddModule<OverclockingAMDModule.OverclockingAMDModule>("OverclockingAMDControl");
                                break;
                            }
                            // A vendor other than Intel or AMD still gets the AMD overclocking
                            // module, and an info log records the platform name.
                            default:
                            {
                                moduleCatalog.AddModule<OverclockingAMDModule.OverclockingAMDModule>("OverclockingAMDControl");
                                OMENEventSource.Log.Info(
                                    "AddDeviceFeatureModules - [" + DeviceModel.OmenPlatform.Name +
                                    "] Chipset Vendor not supported"
                                );
                                break;
                            }
                        }

                        break;
                    case DeviceEnums.DeviceFeature.NetworkBooster:
                        moduleCatalog.AddModule<NetworkBoosterModule.NetworkBoosterModule>("NetworkBoosterControl");
                        break;
                    case DeviceEnums.DeviceFeature.ThermalUndervolting:
                        // ThermalUndervolting adds the auto-overclocking module as "Undervolting"
                        // only when IsOverclockingChipsetAvailable(ChipsetType.Intel) returns
                        // false; otherwise this feature adds nothing.
                        if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
                        {
                            moduleCatalog.AddModule<AutoOverclockingModule.AutoOverclockingModule>
                                ("Undervolting");
                        }

                        break;
                    case DeviceEnums.DeviceFeature.SoftwareUndervolt:
                        // SoftwareUndervolt registers the same type under the same name, with no
                        // condition.
                        moduleCatalog.AddModule<AutoOverclockingModule.AutoOverclockingModule>("Undervolting");
                        break;
                    case DeviceEnums.DeviceFeature.OMENOverclocking:
                        moduleCatalog.AddModule<OMENOverclockingModule.OMENOverclockingModule>("OMENOverclockingMainControl");
                        break;
                    case DeviceEnums.DeviceFeature.Macros:
                        moduleCatalog.AddModule<MacrosModule.MacrosModule>("MacrosControl");
                        break;
                    case DeviceEnums.DeviceFeature.RemapKeys:
                        moduleCatalog.AddModule<KeyboardRemapModule.KeyboardRemapModule>("KeyboardRemapControl");
                        break;
                    case DeviceEnums.DeviceFeature.MultiZone4:
                        moduleCatalog.AddModule<FourZoneModule.FourZoneModule>("FourZoneControl");
                        break;
                    case DeviceEnums.DeviceFeature.PerformanceControl:
                        // Unlike the other feature cases, this one is on demand and passes no
                        // name. The module therefore goes through the timed path under its own
                        // type name, PerformanceControlModule, and loads only when requested.
                        moduleCatalog.AddOnDemandModule<PerformanceControlModule.PerformanceControlModule>();
                        break;
                    case DeviceEnums.DeviceFeature.LEDZone:
                        moduleCatalog.AddModule<TracerLightingModule.TracerLightingModule>("TracerLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.DrugDetection:
                        // DrugDetection registers a module only on C0D12SA; any other device type
                        // reporting this feature gets nothing from it.
                        if (deviceType == DeviceEnums.DeviceType.C0D12SA)
                        {
                            moduleCatalog.AddModule<DraxSettingModule.DraxSettingModule>("DraxSettingControl");
                        }

                        break;
                    case DeviceEnums.DeviceFeature.WindowMirror:
                        moduleCatalog.AddModule<DraxWindowMirrorModule.DraxWindowMirrorModule>("DraxWindowMirrorControl");
                        break;
                    case DeviceEnums.DeviceFeature.DrugLighting:
                        moduleCatalog.AddModule<DraxLightingModule.DraxLightingModule>("DraxLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.DojoLighting:
                        // DojoLighting reuses the Drax lighting module type under a different
                        // module name. A device listing both DrugLighting and DojoLighting
                        // therefore gets two catalog entries for one type.
                        moduleCatalog.AddModule<DraxLightingModule.DraxLightingModule>("DojoLightingUI");
                        break;
                    case DeviceEnums.DeviceFeature.Lumiere2Lighting:
                        moduleCatalog.AddModule<Lumiere2LightingModule.Lumiere2LightingModule>("Lumiere2LightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.ArticunoOne:
                    case DeviceEnums.DeviceFeature.ArticunoTwo:
                    case DeviceEnums.DeviceFeature.ArticunoThree:
                        // Three Articuno features share one module name, so a device reporting
                        // more than one of them would add "ArticunoLightingControl" more than
                        // once.
                        moduleCatalog.AddModule<ArticunoLightingModule.ArticunoLightingModule>("ArticunoLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.GpuSwitcher:
                        moduleCatalog.AddModule<GraphicsSwitcherModule.GraphicsSwitcherModule>("GraphicsSwitcherControl");
                        break;
                    case DeviceEnums.DeviceFeature.FanControl:
                        moduleCatalog.AddModule<FanControlModule.FanControlModule>("FanControl");
                        break;
                    case DeviceEnums.DeviceFeature.PowerModeControl:
                        moduleCatalog.AddModule<PowerOptionModule.PowerOptionModule>("PowerOptionControl");
                        break;
                    case DeviceEnums.DeviceFeature.AMDCurveOptimizer:
                        moduleCatalog.AddModule<AMDCurveOptimizerModule.AMDCurveOptimizerModule>("AMDCurveOptimizerControl");
                        break;
                }
            }

            // From here every accessory module is registered on demand for every device, including
            // DeviceType.None, because none of them depends on the feature loop. None is loaded
            // until requested.
            moduleCatalog.AddOnDemandModule<AccessoryMouseLightingModuleV3.AccessoryMouseLightingModuleV3>();
            moduleCatalog.AddOnDemandModule<LightSyncModule.LightSyncModule>();
            moduleCatalog.AddOnDemandModule<LightStudioModule>();
            moduleCatalog.AddOnDemandModule<AccessoryKeyboardLightingModule.AccessoryKeyboardLightingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryKeyboardMacrosModule.AccessoryKeyboardMacrosModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseLightingModule.AccessoryMouseLightingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseMacroModule.AccessoryMouseMacroModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseSettingModule.AccessoryMouseSettingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryPowerModule.AccessoryPowerModule>();
            moduleCatalog.AddOnDemandModule<AccessoryHeadsetLightingModule.AccessoryHeadsetLightingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryHeadsetCoolingModule.AccessoryHeadsetCoolingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMonitorLightingModule.AccessoryMonitorLightingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMonitorPictureModule.AccessoryMonitorPictureModule>();
            moduleCatalog.AddOnDemandModule<JawaDisplayModule.JawaDisplayModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMousePadLightingModule.AccessoryMousePadLightingModule>();
            // McCree's lighting page, which the mouse pad's sync page also navigates to.
            moduleCatalog.AddOnDemandModule<AccessoryMouseLightingModuleV2.AccessoryMouseLightingModuleV2>();
            // The pages of Woody2, Winston, McCree, Daffy2, Drake2 and Jolteon that their own modules add.
            moduleCatalog.AddOnDemandModule<AccessoryKeyboardLightingModuleV3.AccessoryKeyboardLightingModuleV3>();
            moduleCatalog.AddOnDemandModule<AccessoryKeyboardMacrosModuleV3.AccessoryKeyboardMacrosModuleV3>();
            moduleCatalog.AddOnDemandModule<AccessoryKeyboardSettingModule.AccessoryKeyboardSettingModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseMacroModuleV2.AccessoryMouseMacroModuleV2>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseMacroModuleV3.AccessoryMouseMacroModuleV3>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseSettingModuleV3.AccessoryMouseSettingModuleV3>();
            moduleCatalog.AddOnDemandModule<AccessoryMouseSettingModuleV2.AccessoryMouseSettingModuleV2>();
            // The displays' performance, settings, overlay, input-switch and audio pages.
            moduleCatalog.AddOnDemandModule<AccessoryDisplayPerformanceModule.AccessoryDisplayPerformanceModule>();
            moduleCatalog.AddOnDemandModule<TurbulencePerformanceModule.TurbulencePerformanceModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMonitorDisplayModule.AccessoryMonitorDisplayModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMonitorGearSwitchModule.AccessoryMonitorGearSwitchModule>();
            moduleCatalog.AddOnDemandModule<AccessoryMonitorAudioModule.AccessoryMonitorAudioModule>();
            moduleCatalog.AddOnDemandModule<AccessoryHeadsetAudioLabModule.AccessoryHeadsetAudioLabModule>();
            moduleCatalog.AddOnDemandModule<AccessoryHeadsetSettingsModule.AccessoryHeadsetSettingsModule>();
            // The only accessory module here given an analytics name. Counting happens at
            // registration, so it reaches AddToTotalModules whenever that name is non-empty, even
            // if the module is never loaded.
            moduleCatalog.AddOnDemandModule<FirmwareUpdateModule.FirmwareUpdateModule>(analyticsName: GaConstants.UPDATESModuleName);

        }

        /// <summary>
        /// Registers device-independent modules. The welcome and app rating entries are
        /// conditional, feedback is on demand, and the rest are always added WhenAvailable.
        /// </summary>
        internal static void AddEntireRegionModules(this IModuleCatalog moduleCatalog, IFeatureToggle featureToggle)
        {
            moduleCatalog.AddModule<EmbargoModule>();

            var privacyConfiguration = PrivacyConfigurationSingleton.Instance;
            // The combined condition goes to the bool overload. Once the privacy configuration is
            // complete, the welcome module is skipped, and since && short-circuits,
            // ShouldEnableWelcomeModule is not even asked. Example: IsComplete false with the
            // toggle true registers it; flipping either leaves it out.
            moduleCatalog.AddModule<WelcomeModule>(!privacyConfiguration.IsComplete && featureToggle.ShouldEnableWelcomeModule());
            moduleCatalog.AddModule<Features.Services.Onboarding.Privacy.Module.PrivacyModule>();
            moduleCatalog.AddModule<SuperInstallerModule>();
            moduleCatalog.AddModule<StoreUpdateModule>();
            moduleCatalog.AddModule<ValidationModule>();
            moduleCatalog.AddModule<Features.Services.Notifications.Module.NotificationModule>();
            // "Profiles" is a module name taken by the Prism string extension, not an analytics
            // name, so PrimeModule is neither timed nor counted.
            moduleCatalog.AddModule<PrimeModule>("Profiles");

            moduleCatalog.AddModule<SharedSettingModule>();
            moduleCatalog.AddOnDemandModule<OmenFeedback.OmenFeedbackModule>();
            // When the toggle is off, AppRatingModule is absent from the catalog, not merely left
            // unloaded.
            moduleCatalog.AddModule<AppRatingModule>(featureToggle.ShouldEnableAppRating());
        }

        /// <summary>
        /// Registers login, store, launcher and other service modules, several behind feature
        /// toggles, and adds LaunchModule last.
        /// </summary>
        internal static void AddFeatureRegionModules(this IModuleCatalog moduleCatalog, IFeatureToggle featureToggle)
        {
            moduleCatalog.AddModule<DriverDetectModule.DriverDetectModule>();
            moduleCatalog.AddModule<LoginModalModule>();
            moduleCatalog.AddModule<UnifiedLogin.UnifiedLogin>();
            // Account management is registered WhenAvailable only when its toggle allows it; the
            // other login modules above are added unconditionally.
            moduleCatalog.AddModule<LoginManagementModule>(
                featureToggle.ShouldEnableAccountManagement()
            );

            if (featureToggle.ShouldEnableDealsFeature())
            {
                // "Deals" is the analytics name.
                moduleCatalog.AddOnDemandModule<DealsModule>(analyticsName: "Deals");
            }

            // We can only launch WeGame, OR another launcher, but not both
            if (featureToggle.ShouldEnableGameStoreFeature())
            {
                // GameStore takes precedence. When its toggle is on, ShouldEnableWeGame is never
                // consulted, and WeGameModule stays out even if that toggle is on too.
                moduleCatalog.AddModule<GameStoreModule>();
            }
            else if (featureToggle.ShouldEnableWeGame())
            {
                moduleCatalog.AddModule<WeGameModule>(WeGameStatics.WeGame);
            }

            if (featureToggle.ShouldEnableRewards())
            {
                // Counted under "Rewards" only when its toggle is on; when the toggle is off, the
                // module is neither registered nor counted.
                moduleCatalog.AddOnDemandModule<RewardsModule.RewardsModule>(analyticsName: "Rewards");
            }

            // The toggle result goes into shouldAddModule, so false leaves GameLauncherModule out
            // of the catalog; no analytics name is passed.
            moduleCatalog.AddOnDemandModule<GameLauncherModule>(featureToggle.ShouldEnableGameLauncher());
            // The menu tells it the page (SetInitializeView) before it loads it.
            moduleCatalog.AddOnDemandModule<SystemOptimizerModule.SystemOptimizerModule>();

            moduleCatalog.AddOnDemandModule<Features.Services.Gallery.Module.ImageGalleryModule>();
            // The broadcast pages (camera, audio, driver check), opened by the broadcast argument and
            // the broadcast check.
            moduleCatalog.AddOnDemandModule<PritaTor.PritaTor>();
            moduleCatalog.AddModule<LaunchModule>();
        }

        /// <summary>
        /// Conditional form of the timed registration. False registers nothing and skips the
        /// analytics count; true forwards with WhenAvailable and no dependencies.
        /// </summary>
        private static void AddModule<TModule>(this IModuleCatalog moduleCatalog, bool shouldAddModule, string analyticsName = "") where TModule : class, IModule
        {
            if (shouldAddModule)
            {
                moduleCatalog.AddModule<TModule>(analyticsName: analyticsName);
            }
        }

        /// <summary>
        /// Registers TimedModule&lt;TModule&gt; rather than TModule, so Prism creates the wrapper,
        /// which resolves the real module and times its two phases. The analytics name is reported
        /// as soon as the module is cataloged. An empty or null name is skipped, which is why calls
        /// without one are not counted.
        /// </summary>
        private static void AddModule<TModule>(this IModuleCatalog moduleCatalog, InitializationMode initializationMode = InitializationMode.WhenAvailable, string? analyticsName = "", params string[]? dependsOn) where TModule : class, IModule
        {
            moduleCatalog.AddModule(typeof(TimedModule<TModule>), initializationMode, dependsOn);
            if (!string.IsNullOrEmpty(analyticsName))
            {
                AnalyticsLocator.AnalyticsService.AddToTotalModules(analyticsName);
            }
        }

        /// <summary>
        /// A type with exactly one generic argument takes that argument's name. For example,
        /// TimedModule&lt;TitleModule&gt; is cataloged as "TitleModule", so dependsOn lists can
        /// keep using inner type names. Any other type keeps its own Name. The assembly-qualified
        /// name is the string Prism later uses to find the type.
        /// </summary>
        private static void AddModule(this IModuleCatalog moduleCatalog, Type moduleType, InitializationMode initializationMode = InitializationMode.WhenAvailable, params string[]? dependsOn)
        {
            moduleCatalog.AddModule(moduleType.GenericTypeArguments.Length == 1 ? moduleType.GenericTypeArguments[0].Name : moduleType.Name, moduleType.AssemblyQualifiedName!, initializationMode, dependsOn);
        }

        /// <summary>
        /// Builds the ModuleInfo directly so that name, type string, mode and dependencies are set
        /// before it enters the catalog. dependsOn must be non-null, since the
        /// Collection&lt;string&gt; constructor throws on a null list. Callers that pass no
        /// dependencies get an empty params array.
        /// </summary>
        private static void AddModule(this IModuleCatalog moduleCatalog, string moduleName, string moduleType, InitializationMode initializationMode, params string[]? dependsOn)
        {
            moduleCatalog.AddModule(new ModuleInfo(moduleName, moduleType)
            {
                DependsOn = new Collection<string>(dependsOn),
                InitializationMode = initializationMode
            });
        }

        /// <summary>
        /// The same timed registration, but with OnDemand mode. shouldAddModule defaults to true,
        /// so most calls register unconditionally, while a false toggle drops the module entirely.
        /// </summary>
        private static void AddOnDemandModule<TModule>(this IModuleCatalog moduleCatalog, bool shouldAddModule = true, string? analyticsName = "", params string[]? dependsOn) where TModule : class, IModule
        {
            if (shouldAddModule)
            {
                moduleCatalog.AddModule<TModule>(InitializationMode.OnDemand, analyticsName, dependsOn);
            }
        }
    }
}
