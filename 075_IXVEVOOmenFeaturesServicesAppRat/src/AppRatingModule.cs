/*
 * Prism module for the rating dialog. Prism calls RegisterTypes first, which pairs
 * AppRatingControl with its view model for the dialog service. OnInitialized then also registers
 * the same view with the entire-window region and logs a UI activity event carrying the module's
 * class name.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.AppRating.Module.ViewModels;
using Prism.Modularity;
using Prism.Ioc;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.AppRating.Module
{
    public class AppRatingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager manager = containerProvider.Resolve<IRegionManager>();
            manager.RegisterViewWithRegion(CommonRegionConsts.EntireRegion, typeof(AppRatingControl));
            var moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterDialog<AppRatingControl, AppRatingControlViewModel>();
        }
    }
}
