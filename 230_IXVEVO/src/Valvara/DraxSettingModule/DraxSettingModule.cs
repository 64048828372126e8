using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.DraxSettingModule.Models;
using IXVEVO.Omen.DraxSettingModule.Properties;
using IXVEVO.Omen.DraxSettingModule.ViewModels;
using IXVEVO.Omen.DraxSettingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Windows.Resources;

namespace IXVEVO.Omen.DraxSettingModule
{
    /// <summary>
    /// Prism module for the settings page, which puts one view into each shell area and the
    /// System and Wallpaper tabs into the inner region.
    /// </summary>
    public class DraxSettingModule : IModule
    {
        #region Implementation of IModule

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regustry = containerProvider.Resolve<IRegionManager>();//regionmanager
           
            // Each of the regular and the compact regions gets its own control instance, since a
            // WPF element can have only one visual parent. The compact one gets its own region
            // manager scope, since each instance hosts a DraxSettingRegion.
            DraxSettingV2UI v2Control = new DraxSettingV2UI();
            regustry.AddToRegion(Core.UI.Common.CommonRegionConsts.FeatureRegion, v2Control);
            regustry.Regions[Core.UI.Common.CommonRegionConsts.MiniFeatureRegion].Add(new DraxSettingV2UI(), null, true);
            // Registration order sets the order of the tabs in the region, so the System tab is
            // the first view.
            regustry.RegisterViewWithRegion("DraxSettingRegion", typeof(SettingControl));
            regustry.RegisterViewWithRegion("DraxSettingRegion", typeof(WallpaperControl));

            // Analytics records the class name, so renaming this type changes the reported module
            // name.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(this.GetType().Name);
            var moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);


        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton, so every resolve in the container shares one model instance.
            containerRegistry.RegisterSingleton<IDraxSettingControlModel, DraxSettingControlModel>();
        }

        #endregion
    }
}
