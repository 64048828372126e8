/*
 * Prism module that, once initialized, attaches the mask control to the "MiniMaskRegion" region
 * and creates the separate mask window only when the second-display launch flag is set. It then
 * records the module as loaded and sends a UI activity event. RegisterTypes registers nothing.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.MiniShellMaskModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Windows;

namespace IXVEVO.Omen.MiniShellMaskModule
{
    public class MiniShellMaskModule : IModule
    {
        public MiniShellMaskModule()
        {

        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            var analyticsService = containerProvider.Resolve<IAnalyticsService>();

            regionManager.RegisterViewWithRegion("MiniMaskRegion", typeof(MiniShellMaskControl));
            // The launch flag must be in the application properties before this runs, because
            // unboxing a missing entry to bool throws.
            if ((bool)Application.Current.Properties["omencommandcenter:LaunchOnDrax2ndDisplay"])
            {
                // The window is not stored; its constructor subscribes it to the toggle event and
                // to the main window's Closed event.
                _ = new MiniShellMaskWindow();
            }

            analyticsService.AddToLoadedModules(GetType().Name);
            string message = $"Module initialized: {GetType().Name}";
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", message);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
        
    }
}
