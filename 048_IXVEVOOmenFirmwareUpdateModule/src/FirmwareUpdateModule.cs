/*
 * Adds the firmware-update screens to the app when Prism loads this module and keeps a reference
 * to the newest FirmwareUpdateControlViewModel. RegisterTypes makes the control model a container
 * singleton, so both view models share one model instance. OnInitialized subscribes to the view
 * model's change event on the shared Mediator aggregator, places both views in their named regions
 * and pairs each view with its view model type. It then reports the loaded module to analytics and
 * App Center.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities;
using IXVEVO.Omen.FirmwareUpdateModule.ViewModels;
using IXVEVO.Omen.FirmwareUpdateModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;


namespace IXVEVO.Omen.FirmwareUpdateModule
{
    public class FirmwareUpdateModule : IModule
    {
        public FirmwareUpdateControlViewModel FwUpdateControlVM;

        private FirmwareUpdateServer _firmwareUpdateServer;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _firmwareUpdateServer = new FirmwareUpdateServer();

            IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator.GetEvent<FirmwareUpdateControlViewModel.ViewModelChangeEvent>()
                .Subscribe(ViewModelChange);


            var regionManager = containerProvider.Resolve<IRegionManager>();
            var analyticsService = containerProvider.Resolve<IAnalyticsService>();

            // The view is created when the "DeviceInfoRegion" region is shown, and the locator
            // registration below decides which view model it gets.
            regionManager.RegisterViewWithRegion("DeviceInfoRegion", typeof(DeviceItem));
            ViewModelLocationProvider.Register<DeviceItem, DeviceItemViewModel>();
            
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(FirmwareUpdateControl));
            ViewModelLocationProvider.Register<FirmwareUpdateControl, FirmwareUpdateControlViewModel>();
            // GetType().Name gives the runtime class name, so a subclass would report under its
            // own name.
            analyticsService.AddToLoadedModules(GetType().Name);

            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        /// <summary>
        /// Each publish replaces the reference, so only the most recently built control view model
        /// is kept.
        /// </summary>
        public void ViewModelChange(FirmwareUpdateControlViewModel vm)
        {
            FwUpdateControlVM = vm;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
             // A singleton means every resolve of IFirmwareUpdateControlModel returns the same
             // object, so the device list and the control see the same state.
             containerRegistry.RegisterSingleton<IFirmwareUpdateControlModel, FirmwareUpdateControlModel>()
                 ;
        }
    }
}
