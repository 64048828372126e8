/*
 * Plugs the WeGame page into the application: the view is registered for navigation with its view
 * model and shown in the shared feature region, and the module records itself in the loaded and
 * total module analytics lists.
 */
using System.Diagnostics.CodeAnalysis;

using IXVEVO.Omen.Core.Common.Modularity;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.WeGame.Utilities;
using IXVEVO.Omen.WeGame.ViewModels;
using IXVEVO.Omen.WeGame.Views;
using Prism.Ioc;
using Prism.Regions;

namespace IXVEVO.Omen.WeGame
{
    /// <summary>
    /// WeGame Module for Omen App.
    /// </summary>
    public sealed class WeGameModule : OmenModuleBase<WeGameModule>
    {
        /// <inheritdoc />
        protected override bool ShouldAddToLoadedModules => false;

        /// <inheritdoc />
        protected override bool ShouldSendModuleInitializedActivityEvent => false;

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        protected override void InitializeModule(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // Places the view in the feature region, where it is built with the view model paired
            // with it in RegisterTypes.
            regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(WeGameView));

            // The boolean results, which report whether each add succeeded, are discarded.
            WeGameAnalytics.AddToLoadedModules();
            WeGameAnalytics.AddToTotalModules();
        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<WeGameView, WeGameViewModel>();
        }
    }
}
