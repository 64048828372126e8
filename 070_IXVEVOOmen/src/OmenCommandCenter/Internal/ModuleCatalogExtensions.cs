/*
 * Builds the application's Prism module catalog in several groups: fixed default modules, modules
 * chosen from the current device's feature list, and region modules gated by an IFeatureToggle.
 * Every module goes through the private generic AddModule<TModule>, which registers
 * TimedModule<TModule> in place of the module itself. The wrapper resolves the real module from
 * the container and logs how long its RegisterTypes and OnInitialized calls take. When an
 * analytics name is given, the module is also counted through Analytics.AddToTotalModules. The
 * helper overloads form a chain that ends in one ModuleInfo per module, named after the wrapped
 * module type.
 */
namespace IXVEVO.Omen.OmenCommandCenter.Internal
{
    using System;
    using System.Collections.ObjectModel;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.AppRating.Module;
    using IXVEVO.Omen.Features.Services.Homepage.Menu.Module;
    using IXVEVO.Omen.Features.Services.Homepage.Module;
    using IXVEVO.Omen.Features.Services.Homepage.Prime.Module;
    using IXVEVO.Omen.Features.Services.Homepage.Title.Module;
    using IXVEVO.Omen.Features.Services.Install.Installer.Module;
    using IXVEVO.Omen.Features.Services.Install.Updater.Module;
    using IXVEVO.Omen.Features.Services.Launch.Module;
    using IXVEVO.Omen.Features.Services.Launch.Validation.Module;
    using IXVEVO.Omen.Features.Services.Login.Management;
    using IXVEVO.Omen.Features.Services.Login.Modal;
    using IXVEVO.Omen.ImageGalleryModule;
    using IXVEVO.Omen.AMDCurveOptimizerModule;
    using IXVEVO.Omen.AccessoryHeadsetAudioLabModule;
    using IXVEVO.Omen.AccessoryHeadsetCoolingModule;
    using IXVEVO.Omen.AccessoryHeadsetLightingModule;
    using IXVEVO.Omen.AccessoryHeadsetSettingsModule;
    using IXVEVO.Omen.AccessoryKeyboardLightingModule;
    using IXVEVO.Omen.AccessoryKeyboardMacrosModule;
    using IXVEVO.Omen.AccessoryMonitorLightingModule;
    using IXVEVO.Omen.AccessoryMonitorPictureModule;
    using IXVEVO.Omen.AccessoryMousePadLightingModule;
    using IXVEVO.Omen.AccessoryMouseLightingModule;
    using IXVEVO.Omen.AccessoryMouseLightingModuleV3;
    using IXVEVO.Omen.AccessoryMouseMacroModule;
    using IXVEVO.Omen.AccessoryMouseSettingModule;
    using IXVEVO.Omen.AccessoryPowerModule;
    using IXVEVO.Omen.AutoOverclockingModule;
    using IXVEVO.Omen.DragonLightingModule;
    using IXVEVO.Omen.DraxLightingModule;
    using IXVEVO.Omen.DraxSettingModule;
    using IXVEVO.Omen.DraxWindowMirrorModule;
    using IXVEVO.Omen.DriverDetectModule;
    using IXVEVO.Omen.EmbargoModule;
    using IXVEVO.Omen.FanControlModule;
    using IXVEVO.Omen.FirmwareUpdateModule;
    using IXVEVO.Omen.FourZoneModule;
    using IXVEVO.Omen.GameLauncher;
    using IXVEVO.Omen.GraphicsSwitcherModule;
    using IXVEVO.Omen.ArticunoLightingModule;
    using IXVEVO.Omen.JawaDisplayModule;
    using IXVEVO.Omen.Lumiere2LightingModule;
    using IXVEVO.Omen.LightStudioModule;
    using IXVEVO.Omen.LightSyncModule;
    using IXVEVO.Omen.MacrosModule;
    using IXVEVO.Omen.MiniShellMaskModule;
    using IXVEVO.Omen.NetworkBoosterModule;
    using IXVEVO.Omen.NotificationModule;
    using IXVEVO.Omen.OverclockingAMDModule;
    using IXVEVO.Omen.OverclockingModule;
    using IXVEVO.Omen.PerformanceControlModule;
    using IXVEVO.Omen.PerseusLightingModule;
    using IXVEVO.Omen.TracerLightingModule;
    using IXVEVO.Omen.PowerOptionModule;
    using IXVEVO.Omen.SharedSettings;
    using IXVEVO.Omen.TuringLightingModule;
    using IXVEVO.Omen.TyphonLightingModule;
    using IXVEVO.Omen.WeGame.Utilities;
    using IXVEVO.Omen.WelcomeModule;
    using Prism.Ioc;
    using Prism.Modularity;
    using OmenGAAnalyticsSDK;
    using IXVEVO.Omen.Core.Common.Consts;
    using IXVEVO.Omen.Core.Common.ConsentManager;
    using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
    using DeviceChipsetEnums = IXVEVO.Omen.Core.Model.Device.Models.ChipsetEnums;
    using IXVEVO.Omen.Core.Common.Enums;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Features.Services.Install.Updater.Core.Utils;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Onboarding.Privacy;
    using IXVEVO.Omen.PrivacyModule;
    using OmenFeedback;
    using System.Diagnostics;
    using IXVEVO.UnifiedLogin;
    using IXVEVO.Omen.WeGame;

    /// <summary>
    /// Extension methods that only fill the catalog; the order of calls here is the order in which
    /// ModuleInfo entries are added.
    /// </summary>
    internal static class ModuleCatalogExtensions
    {
        /// <summary>
        /// No analytics name is passed for these two modules, so neither one is counted by
        /// Analytics.AddToTotalModules.
        /// </summary>
        internal static void AddDefaultModules(this IModuleCatalog moduleCatalog)
        {
            AddModule<TitleModule>(moduleCatalog);
            AddModule<MiniShellMaskModule>(moduleCatalog);
        }

        /// <summary>
        /// Adds one startup module for each recognised device feature, then a fixed set of
        /// on-demand accessory modules that does not depend on the device.
        /// </summary>
        internal static void AddDeviceFeatureModules(this IModuleCatalog moduleCatalog)
        {
            // This check runs before the feature loop and does not look at the device type, so the
            // Turing module can be added even when the type is NONE.
            if (DeviceModel.IsTuringExist())
            {
                AddModule<TuringLightingModule>(moduleCatalog, analyticsName: "TuringLightingControl");
            }

            // A device type of NONE has no feature list, so it skips every device feature module;
            // the accessory and firmware on-demand modules below are still added.
            DeviceEnums.DeviceType sel_dev_type = DeviceModel.DeviceType;

            foreach (DeviceEnums.DeviceFeature feature in sel_dev_type == DeviceEnums.DeviceType.NONE ? new Collection<DeviceEnums.DeviceFeature>() : DeviceModel.Instance.GetDeviceFeatures(sel_dev_type))
            {
                // Each feature adds at most one module, and features with no case fall through to
                // default and add nothing. AutoOverclockingModule can be reached from three cases
                // (Intel Overclocking, UndervoltageOnCustomerPlatform, X3DAutoOC), and each adds
                // the same catalog name under a different analytics name.
                switch (feature)
                {
                    case DeviceEnums.DeviceFeature.HOME:
                        AddModule<HomeModule>(moduleCatalog, analyticsName: "HomeControl");
                        break;
                    case DeviceEnums.DeviceFeature.DragonLighting:
                        AddModule<DragonLightingModule>(moduleCatalog, analyticsName: "DragonLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.PerseusLighting:
                        AddModule<PerseusLightingModule>(moduleCatalog, analyticsName: "PerseusLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.TyphonLighting:
                        AddModule<TyphonLightingModule>(moduleCatalog, analyticsName: "TyphonLightingControlV2");
                        break;
                    // The module is chosen by the platform's chipset vendor, not by the feature
                    // alone.
                    case DeviceEnums.DeviceFeature.Overclocking:
                        // ADD OC which class type allow to add by filter CPU vendor
                        switch (DeviceModel.OmenPlatform.ChipsetVendor)
                        {
                            case DeviceChipsetEnums.ChipsetType.AMD:
                                AddModule<OverclockingAMDModule>(moduleCatalog, analyticsName: "OverclockingAMDControl");
                                break;
                            // A PREDATOR_DESKTOP always gets the manual OverclockingModule. Any
                            // other Intel device gets AutoOverclockingModule only when
                            // OmenHsaClient.IsAutoOCSupported() is true, and falls back to the
                            // manual module otherwise.
                            case DeviceChipsetEnums.ChipsetType.INTEL:

                                // [PC-8175] Disable OC for Intelligent OC supported platforms
                                if (sel_dev_type == DeviceEnums.DeviceType.PREDATOR_DESKTOP || !OmenHsaClient.IsAutoOCSupported())
                                    AddModule<OverclockingModule>(moduleCatalog, analyticsName: "OverclockingControl");
                                else
                                    AddModule<AutoOverclockingModule>(moduleCatalog, analyticsName: "Intelligent_OC");
                                break;
                            // Any vendor other than AMD or INTEL gets the AMD module, and the
                            // platform name is logged at info level so the case can be traced.
                            default:
                                // for unknown case, we add AMD module to prevent crash
                                AddModule<OverclockingAMDModule>(moduleCatalog, analyticsName: "OverclockingAMDControl");
                                OMENEventSource.Log.Info($"{nameof(AddDeviceFeatureModules)} - [{DeviceModel.OmenPlatform.Name}] Chipset Vendor not supported");
                                break;
                        }

                        break;
                    case DeviceEnums.DeviceFeature.NetworkBooster:
                        AddModule<NetworkBoosterModule>(moduleCatalog, analyticsName: "NetworkBoosterControl");
                        break;
                    case DeviceEnums.DeviceFeature.UndervoltageOnCustomerPlatform:
                        // The undervolting module is added only when the device model reports no
                        // Intel overclocking chipset. Otherwise this feature adds nothing.
                        if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(DeviceChipsetEnums.ChipsetType.INTEL))
                        {
                            AddModule<AutoOverclockingModule>(moduleCatalog, analyticsName: "Undervolting");
                        }

                        break;
                    case DeviceEnums.DeviceFeature.X3DAutoOC:
                        AddModule<AutoOverclockingModule>(moduleCatalog, analyticsName: "Undervolting");
                        break;
                    case DeviceEnums.DeviceFeature.Macro:
                        AddModule<MacrosModule>(moduleCatalog, analyticsName: "MacrosControl");
                        break;
                    case DeviceEnums.DeviceFeature.FourZoneLighting:
                        AddModule<FourZoneModule>(moduleCatalog, analyticsName: "FourZoneControl");
                        break;
                    case DeviceEnums.DeviceFeature.PerformanceControl:
                        // The analytics name depends on DeviceModel.IsDesktop; for example, a
                        // laptop is counted as "PerformanceControl".
                        AddModule<PerformanceControlModule>(moduleCatalog,
                                analyticsName: DeviceModel.IsDesktop 
                                ? "PerformanceControl_Desktop" 
                                : "PerformanceControl");
                        break;
                    case DeviceEnums.DeviceFeature.Tracer:
                        AddModule<TracerLightingModule>(moduleCatalog, analyticsName: "TracerLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.DraxPredator:
                        // If the feature is listed but the device type is not PREDATOR_DESKTOP,
                        // nothing is added.
                        if (sel_dev_type == DeviceEnums.DeviceType.PREDATOR_DESKTOP)
                        {
                            AddModule<DraxSettingModule>(moduleCatalog, analyticsName: "DraxSettingControl");
                        }

                        break;
                    case DeviceEnums.DeviceFeature.DraxPredatorWindowMirror:
                        AddModule<DraxWindowMirrorModule>(moduleCatalog, analyticsName: "DraxWindowMirrorControl");
                        break;
                    case DeviceEnums.DeviceFeature.DraxLighting:
                        AddModule<DraxLightingModule>(moduleCatalog, analyticsName: "DraxLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.Lumiere2LightingControl:
                        AddModule<Lumiere2LightingModule>(moduleCatalog, analyticsName: "Lumiere2LightingControl");
                        break;
                    // Three lighting features share one module and one analytics name.
                    case DeviceEnums.DeviceFeature.ArticunoLighting:
                    case DeviceEnums.DeviceFeature.ArticunoLightingPred:
                    case DeviceEnums.DeviceFeature.ArticunoProLighting:
                        AddModule<ArticunoLightingModule>(moduleCatalog, analyticsName: "ArticunoLightingControl");
                        break;
                    case DeviceEnums.DeviceFeature.GraphicsSwitcher:
                        AddModule<GraphicsSwitcherModule>(moduleCatalog, analyticsName: "GraphicsSwitcherControl");
                        break;
                    case DeviceEnums.DeviceFeature.FanControl:
                        AddModule<FanControlModule>(moduleCatalog, analyticsName: "FanControl");
                        break;
                    case DeviceEnums.DeviceFeature.PowerOption:
                        AddModule<PowerOptionModule>(moduleCatalog, analyticsName: "PowerOptionControl");
                        break;
                    case DeviceEnums.DeviceFeature.AmdCurveOptimizer:
                        AddModule<AMDCurveOptimizerModule>(moduleCatalog, analyticsName: "AMDCurveOptimizerControl");
                        break;
                    default:
                        break;
                }
            }

            // These accessory modules are always registered as OnDemand, whatever the device type;
            // they are not initialized at startup and are loaded only when requested.
            AddOnDemandModule<AccessoryMouseLightingModuleV3>(moduleCatalog);
            AddOnDemandModule<LightSyncModule>(moduleCatalog);
            AddOnDemandModule<LightStudioModule>(moduleCatalog);
            AddOnDemandModule<AccessoryKeyboardLightingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryKeyboardMacrosModule>(moduleCatalog);
            AddOnDemandModule<AccessoryMouseLightingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryMouseMacroModule>(moduleCatalog);
            AddOnDemandModule<AccessoryMouseSettingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryPowerModule>(moduleCatalog);
            AddOnDemandModule<AccessoryHeadsetLightingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryHeadsetCoolingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryMonitorLightingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryMonitorPictureModule>(moduleCatalog);
            AddOnDemandModule<JawaDisplayModule>(moduleCatalog);
            AddOnDemandModule<AccessoryMousePadLightingModule>(moduleCatalog);
            AddOnDemandModule<AccessoryHeadsetAudioLabModule>(moduleCatalog);
            AddOnDemandModule<AccessoryHeadsetSettingsModule>(moduleCatalog);
            // FirmwareUpdateModule is the only module in this on-demand group that passes an
            // analytics name, so it is the only one here that adds to the analytics total.
            AddOnDemandModule<FirmwareUpdateModule>(moduleCatalog, analyticsName: GaConstants.UPDATESModuleName);
        }

        /// <summary>
        /// Adds modules common to all regions. Which privacy and welcome modules are added, and
        /// how, depends on the country code from the feature toggle, which is read synchronously by
        /// blocking on the async call.
        /// </summary>
        internal static void AddEntireRegionModules(this IModuleCatalog moduleCatalog,IFeatureToggle featureToggle)
        {
            AddModule<EmbargoModule>(moduleCatalog);
            // A non-empty ConfigurationOptions array for the country selects the
            // privacy-onboarding branch. An empty array adds WelcomeModule and PrivacyModule at
            // startup, each gated by its own toggle.
            if (PrivacyOnboardingFileService.GetPrivacyOnboarding(featureToggle.GetCountryCodeAsync().GetAwaiter().GetResult()).ConfigurationOptions.Length!=0)
            {
                var consentData = new ConsentDataStore();
                consentData.PrivacySeen = true;

                // The null-conditional ToUpper turns a null country code into a failed comparison,
                // so a null code takes the on-demand branch.
                if (featureToggle.GetCountryCodeAsync().Result?.ToUpper() == "KR")
                {
                    // For KR, PrivacyModule initializes when available. In every other country it
                    // is registered OnDemand and loads only when requested.
                    AddModule<PrivacyModule>(moduleCatalog, featureToggle.ShouldEnablePrivacyModule());
                }
                else
                {
                    AddOnDemandModule<PrivacyModule>(moduleCatalog, featureToggle.ShouldEnablePrivacyModule());
                }
            }
            else
            {
                AddModule<WelcomeModule>(moduleCatalog, featureToggle.ShouldEnableWelcomeModule());
                AddModule<PrivacyModule>(moduleCatalog, featureToggle.ShouldEnablePrivacyModule());
            }

            AddModule<SuperInstallerModule>(moduleCatalog);
            AddModule<StoreUpdateModule>(moduleCatalog);
            AddModule<ValidationModule>(moduleCatalog);
            AddModule<NotificationModule>(moduleCatalog);
            // PrimeModule is counted in analytics under the name "Profiles", not under its type
            // name.
            AddModule<PrimeModule>(moduleCatalog, analyticsName: "Profiles");
            AddOnDemandModule<OmenFeedbackModule>(moduleCatalog);
            // The bool overload skips registration completely when the toggle is false, so a
            // disabled module is neither in the catalog nor counted.
            AddModule<AppRatingModule>(moduleCatalog, featureToggle.ShouldEnableAppRating());
        }

        /// <summary>
        /// Adds login, account, rewards, game-launcher and launch modules. Several of these are
        /// present only when their feature toggle returns true.
        /// </summary>
        internal static void AddFeatureRegionModules(
            this IModuleCatalog moduleCatalog, IFeatureToggle featureToggle)
        {
            AddModule<DriverDetectModule>(moduleCatalog);
            AddModule<LoginModalModule>(moduleCatalog);
            AddModule<UnifiedLogin>(moduleCatalog);

            // Account management is gated, while the two login modules above it are always added.
            AddModule<LoginManagementModule>(moduleCatalog, featureToggle.ShouldEnableAccountManagement());
            // The WeGame registration runs only when the toggle enables WeGame.
            if (featureToggle.ShouldEnableWeGame())
            {
                moduleCatalog.AddModule<WeGameModule>(WeGameStatics.WeGame);
            }

            if (featureToggle.ShouldEnableRewards())
            {
                AddOnDemandModule<RewardsModule.RewardsModule>(moduleCatalog, analyticsName: "Rewards");
                // Reading Value forces the single RewardsNotifyPipeManager to be created now.
                // Later reads return the same instance, and it is never created when rewards are
                // disabled.
                _ = _rewardsNotifyPipeInstance.Value;
            }

            // The game launcher stays out of the catalog when its toggle is off, and when present
            // it loads only on demand.
            AddOnDemandModule<GameLauncherModule>(moduleCatalog, featureToggle.ShouldEnableGameLauncher());
            AddOnDemandModule<ImageGalleryModule>(moduleCatalog);
            AddModule<LaunchModule>(moduleCatalog);
        }

        /// <summary>
        /// Conditional wrapper. It always uses the default WhenAvailable mode, because it forwards
        /// only the analytics name.
        /// </summary>
        private static void AddModule<TModule>(this IModuleCatalog moduleCatalog, bool shouldAddModule, string analyticsName = "") where TModule : class, IModule
        {
            if (shouldAddModule)
            {
                moduleCatalog.AddModule<TModule>(analyticsName: analyticsName);
            }
        }

        /// <summary>
        /// Lazy&lt;T&gt; with its default constructor builds the manager on first access through
        /// its parameterless constructor and caches it for the rest of the process.
        /// </summary>
        private static readonly Lazy<RewardsNotifyPipeManager> _rewardsNotifyPipeInstance = new Lazy<RewardsNotifyPipeManager>();

        /// <summary>
        /// The central overload. Every typed registration, including the on-demand ones, ends up
        /// here.
        /// </summary>
        private static void AddModule<TModule>(this IModuleCatalog moduleCatalog,
            InitializationMode initializationMode = InitializationMode.WhenAvailable,
            string analyticsName = "", params string[] dependsOn) where TModule : class, IModule
        {
            // The catalog holds TimedModule<TModule>, not TModule, so Prism constructs the
            // wrapper, and the wrapper resolves the real module.
            moduleCatalog.AddModule(typeof(TimedModule<TModule>), initializationMode, dependsOn);

            if (!string.IsNullOrEmpty(analyticsName))
            {
                // The module is counted only after it has been added to the catalog, and only for
                // a non-empty name. Calls with the default "" are not counted.
                Analytics.AddToTotalModules(analyticsName);
            }
        }

        private static void AddModule(this IModuleCatalog moduleCatalog, Type moduleType,
             InitializationMode initializationMode = InitializationMode.WhenAvailable,
             params string[] dependsOn)
        {
            // A type with exactly one generic argument is named after that argument, so
            // TimedModule<HomeModule> is catalogued as "HomeModule". A non-generic type keeps its
            // own name. Names passed in dependsOn therefore refer to the wrapped module names.
            moduleCatalog.AddModule(moduleType.GenericTypeArguments.Length == 1 ? moduleType.GenericTypeArguments[0].Name : moduleType.Name,
                moduleType.AssemblyQualifiedName, initializationMode, dependsOn);
        }

        private static void AddModule(this IModuleCatalog moduleCatalog, string moduleName, string moduleType,
            InitializationMode initializationMode, params string[] dependsOn)
        {
            // With no dependsOn values the params array is empty, so the module gets an empty
            // DependsOn list.
            moduleCatalog.AddModule(
                new ModuleInfo(moduleName, moduleType)
                {
                    DependsOn = new Collection<string>(dependsOn),
                    InitializationMode = initializationMode
                });
        }

        /// <summary>
        /// shouldAddModule defaults to true, so a call with no flag always registers the module,
        /// with InitializationMode.OnDemand.
        /// </summary>
        private static void AddOnDemandModule<TModule>(this IModuleCatalog moduleCatalog,
            bool shouldAddModule = true, string analyticsName = "", params string[] dependsOn) where TModule : class, IModule
        {
            if (shouldAddModule)
            {
                moduleCatalog.AddModule<TModule>(InitializationMode.OnDemand, analyticsName, dependsOn);
            }
        }
    }

    /// <summary>
    /// Wrapper that Prism instantiates in place of TModule. It forwards both IModule calls to the
    /// resolved instance and logs the time each call takes.
    /// </summary>
    internal sealed class TimedModule<TModule> : IModule
        where TModule : class, IModule
    {
        /// <summary>
        /// Set once in the constructor, and used by both RegisterTypes and OnInitialized.
        /// </summary>
        private readonly IModule _moduleInstance;
        private readonly string _typeName = typeof(TModule).Name;
        /// <summary>
        /// One stopwatch is shared by both timed calls. Restart clears any earlier reading, so each
        /// log line covers only its own call.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public TimedModule(IContainerExtension containerExtension)
        {
            try
            {
                // TModule is resolved when the wrapper is constructed, before RegisterTypes runs,
                // so TModule's own constructor dependencies must already be resolvable from the
                // container at that point.
                _moduleInstance = containerExtension.Resolve<TModule>();
            }
            catch (Exception ex)
            {
                this.LogException(ex, $"Unable to resolve {_typeName}");
                // After logging which module type failed, the original exception is rethrown with
                // its stack trace intact, so module loading fails just as it would without the
                // wrapper.
                throw;
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            _stopwatch.Restart();

            // If the inner call throws, the stopwatch is not stopped and no timing line is
            // written; the exception passes straight through to the caller.
            _moduleInstance.RegisterTypes(containerRegistry);

            _stopwatch.Stop();
            // Elapsed is a TimeSpan, so the log reads like "Finished in 00:00:00.0421337" under
            // the module's type name.
            LoggingExtensions.LogInfo(_typeName, $"Finished in {_stopwatch.Elapsed}");
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _stopwatch.Restart();

            // The same timing rules apply here: Restart before the call, and stop and log only
            // after the call returns normally.
            _moduleInstance.OnInitialized(containerProvider);

            _stopwatch.Stop();
            LoggingExtensions.LogInfo(_typeName, $"Finished in {_stopwatch.Elapsed}");
        }
    }
}
