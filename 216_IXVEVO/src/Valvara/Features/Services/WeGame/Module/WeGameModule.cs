/*
 * Prism module for the WeGame feature. RegisterTypes maps WeGameView to WeGameViewModel for
 * navigation. InitializeModule places the view in the shared feature region, then records the
 * module under the WeGame name in the loaded and total module analytics, ignoring the returned
 * flags.
 */
using IXVEVO.Omen.Features.Services.WeGame.Module.Views;
using IXVEVO.Omen.Core.Common.Modularity;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Ioc;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.WeGame.Module.Utilities;

namespace IXVEVO.Omen.Features.Services.WeGame.Module
{
    /// <summary>
    /// WeGame module.
    /// </summary>
    public sealed class WeGameModule : OmenModuleBase<WeGameModule>
    {
        protected override bool ShouldAddToLoadedModules => false;

        protected override bool ShouldSendModuleInitializedActivityEvent => false;

        protected override void InitializeModule(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, 
                typeof(WeGameView));
            WeGameAnalytics.AddToLoadedModules();
            WeGameAnalytics.AddToTotalModules();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<WeGameView, ViewModels.WeGameViewModel>();
        }
    }
}
