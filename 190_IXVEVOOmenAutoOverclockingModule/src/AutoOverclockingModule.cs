/*
 * Wires the auto-overclocking feature into a Prism shell. It adds named views to the
 * "EntireRegion" region and registers views for discovery in the feature, settings info and main
 * content regions. OnInitialized picks one of two view sets: an undervolting set when DeviceModel
 * reports no Intel overclocking chipset, otherwise an overclocking set. Inside the undervolting
 * set, GetOCUVViewInModule uses the device feature lists to choose the main content and test-mask
 * views. RegisterTypes, which Prism runs before OnInitialized, supplies the shared control model.
 * Both paths end by recording the loaded module for analytics and sending an initialization event.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Linq;


namespace IXVEVO.Omen.AutoOverclockingModule
{
    public class AutoOverclockingModule : IModule
    {

        public void OnInitialized (IContainerProvider containerProvider)
        {

            // Both values are overwritten in each branch below; they only carry the analytics
            // module name and event label to the shared tail of the method.
            string eventName = string.Empty;
            string moduleName = string.Empty;

            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService analyticsService = containerProvider.Resolve<IAnalyticsService>();

            // Views added to this region use their type name as the key, so they can later be
            // activated by that name. The null check skips every such addition when the region is
            // absent, but the discovery registrations still happen.
            IRegion centerRegion = regionManager.Regions["EntireRegion"];
            if (centerRegion != null)
            {
                centerRegion.Add(new AutoOverclockingConfirmOCControl(), nameof(AutoOverclockingConfirmOCControl));
                centerRegion.Add(new AutoOverclockingRunningOCControl(), nameof(AutoOverclockingRunningOCControl));
                centerRegion.Add(new AutoOverclockingCreatePreset(), nameof(AutoOverclockingCreatePreset));
            }

            // Computed once before the branch, although only the undervolting path reads it.
            var ocuvView = GetOCUVViewInModule();

            //If it is auto undervolting+
            if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
            {
                regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AutoUnderVoltageControl));


                // GetOCUVViewInModule only returns CPUOC, BIOSOC or BIOSUndervolting, so exactly
                // one main content view is registered here: the standard undervolting view for the
                // first two and the BIOS variant for the third.
                if(ocuvView == OCUVGUIView.CPUOC || ocuvView == OCUVGUIView.BIOSOC)
                {
                    regionManager.RegisterViewWithRegion("OCMainContentRegion", typeof(AutoUnderVoltageMainControl));

                }else if(ocuvView == OCUVGUIView.BIOSUndervolting)
                {
                    regionManager.RegisterViewWithRegion("OCMainContentRegion", typeof(AutoUnderVoltageMainBIOSControl));
                }

                if (centerRegion != null)
                {
                    // A BIOSOC result adds UnderVoltageTestMask, while CPUOC and BIOSUndervolting
                    // both add UnderVoltageTestMaskBIOS.
                    if (ocuvView == OCUVGUIView.BIOSOC)
                    {
                        centerRegion.Add(new UnderVoltageTestMask(), nameof(UnderVoltageTestMask));
                    }
                    else
                    {
                        centerRegion.Add(new UnderVoltageTestMaskBIOS(), nameof(UnderVoltageTestMaskBIOS));
                    }

                }

                eventName = "Undervolting";
                moduleName = "Intelligent_Undervolting";
            }
            else
            {

                if (centerRegion != null)
                {
                    // On the overclocking path, the tutorial, benchmark prompt and progress views
                    // go into the center region by name. The feature, settings info and CPU and
                    // memory content views are registered for discovery.
                    centerRegion.Add(new AutoOverclockingTutorialControl(), nameof(AutoOverclockingTutorialControl));
                    centerRegion.Add(new AutoOverclockingRunBenchmarkFirst(), nameof(AutoOverclockingRunBenchmarkFirst));
                    centerRegion.Add(new AutoOverclockingBenchmarkProgress(), nameof(AutoOverclockingBenchmarkProgress));
                }
                regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AutoOverclockingControl));
                regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AutoOverclockingGettingStartControl));
                regionManager.RegisterViewWithRegion("SettingInfoRegion", typeof(CPUCustomControl));
                regionManager.RegisterViewWithRegion("SettingInfoRegion", typeof(CPUInfoControl));
                regionManager.RegisterViewWithRegion("OCMainContentRegion", typeof(AutoOverclockingCpuControl));
                regionManager.RegisterViewWithRegion("OCMainContentRegion", typeof(AutoOverclockingMemoryControl));

                moduleName = "Intelligent_OC";
                // The label here is the runtime class name, whereas the undervolting path uses the
                // fixed string "Undervolting".
                eventName = GetType().Name;

            }


            // The preset view is registered for main content on both paths, after the
            // path-specific content views.
            regionManager.RegisterViewWithRegion("OCMainContentRegion", typeof(AutoOverclockingPresetControl));
            analyticsService.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {eventName}");

        }

        public void RegisterTypes (IContainerRegistry containerRegistry)
        {
            // As a singleton, every consumer resolving IAutoOverclockingControlModel shares one
            // AutoOverclockingControlModel instance.
            containerRegistry.RegisterSingleton<IAutoOverclockingControlModel, AutoOverclockingControlModel>();
        }

        /// <summary>
        /// Starts from CPUOC and lets later checks override it, so the BIOSUndervolting check has
        /// the last word. A platform listing both OverclockingBIOS and BIOSUndervolting yields
        /// BIOSUndervolting, and one listing neither yields CPUOC.
        /// </summary>
        private OCUVGUIView GetOCUVViewInModule()
        {
            var ocuvView = OCUVGUIView.CPUOC;

            // Finds the product entry whose SSID equals this system's ID; its pluggable features
            // add to the platform-wide Feature list.
            var ssidInfo = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(DeviceModel.ThisSystemID));

            // && binds tighter than ||, so the platform Feature list is checked on its own even
            // when PlugAbleFeatures is null.
            if(ssidInfo.PlugAbleFeatures != null && 
                ssidInfo.PlugAbleFeatures.Contains(DeviceFeature.OverclockingBIOS.ToString()) || 
                DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.OverclockingBIOS.ToString()))
            {
                // A device with BIOS overclocking starts at BIOSOC and moves to BIOSUndervolting
                // when either flag below is set.
                ocuvView = OCUVGUIView.BIOSOC;
                //Turn on Standard mode & disable overclocking mode when VBS enable
                if (UtilitySingleton.Instance.IsVBSEnable || AutoOverclockingSingletonModel.Instance.IsIntelTGLI5)
                {
                    ocuvView = OCUVGUIView.BIOSUndervolting;
                }
            }

            // Runs whatever the previous check decided, so this feature overrides both BIOSOC and
            // CPUOC.
            if(ssidInfo.PlugAbleFeatures!=null && 
                ssidInfo.PlugAbleFeatures.Contains(DeviceFeature.BIOSUndervolting.ToString())||
                DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.BIOSUndervolting.ToString()))
            {
                ocuvView = OCUVGUIView.BIOSUndervolting;
            }

            return ocuvView;
        }



    }
}
