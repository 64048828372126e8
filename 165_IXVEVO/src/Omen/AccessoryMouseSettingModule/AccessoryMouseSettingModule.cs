using IXVEVO.Omen.AccessoryMouseSettingModule.Models;
using IXVEVO.Omen.AccessoryMouseSettingModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseSettingModule
{
    ///<summary>
    ///AccessoryMouseSettingModule class is responsible for initializing the module by registering the view with the specified region, registering types and adding the module to the analytics service.
    ///</summary>
    public class AccessoryMouseSettingModule : IModule
    {
        ///<summary>
        ///OnInitialized method is used to register the view with the specified region, add the module to the analytics service and log the event.
        /// <param name="containerProvider"></param>
        ///</summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // The region name must match the host's region name exactly; the control is created
            // when that region is populated, not at this call.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryMouseSettingControl));
            
            // The class name is the module's identifier both here and in the logged event below.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", string.Concat("Module initialized: ", moduleName));            

        }

        ///<summary>
        ///RegisterTypes method is used to register types.
        ///<param name="containerRegistry"></param>
        ///</summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singleton registration means every resolve of the interface returns the same model
            // instance, so panel state is shared and kept for the app's lifetime.
            containerRegistry.RegisterSingleton<IAccessoryMouseSettingControlModel, AccessoryMouseSettingControlModel>();
        }
    }
}
