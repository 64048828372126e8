/*
 * A Prism module that connects the privacy UI to the application. RegisterTypes registers the
 * dialog view with its view model. OnInitialized places PrivacyControl in the shared entire
 * region, adds the module to the analytics service's loaded modules and logs an initialization
 * event.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.PrivacyModule.ViewModels;
using IXVEVO.Omen.PrivacyModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.PrivacyModule
{
    public sealed class PrivacyModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<Prism.Regions.IRegionManager>().RegisterViewWithRegion(
                CommonRegionConsts.EntireRegion, typeof(PrivacyControl));
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(nameof(PrivacyModule));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Module initialized: " + nameof(PrivacyModule));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Lets the dialog service open PrivacyControlDialog with a
            // PrivacyControlDialogViewModel resolved by the container.
            containerRegistry.RegisterDialog<PrivacyControlDialog, PrivacyControlDialogViewModel>();
        }
    }
}
