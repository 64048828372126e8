/*
 * A Prism module that registers DealsView for navigation and places it in the shared feature
 * region when the module initializes. Its two overrides set both base-class flags to false. A
 * separate static entry point starts the deals metadata update.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Modularity;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Features.Services.Deals.Module
{
    public sealed class DealsModule : OmenModuleBase<DealsModule>
    {
        protected override bool ShouldAddToLoadedModules => false;
        protected override bool ShouldSendModuleInitializedActivityEvent => false;

        protected override void InitializeModule(IContainerProvider containerProvider)
        {
            // Registering the view with the region makes the region manager create DealsView when
            // the feature region is populated.
            containerProvider.Resolve<Prism.Regions.IRegionManager>().RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(DealsView));
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<DealsView, ViewModels.DealsViewModel>();
        }

        public static async Task<bool> SetUp()
        {
            // Returns true once the metadata update completes. An exception from the update
            // reaches the caller instead of a result.
            await DealsRegHelper.RegHelper.StartUpdateDealsMetadata();
            return true;
        }
    }
}
