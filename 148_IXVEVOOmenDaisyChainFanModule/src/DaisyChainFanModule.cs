/*
 * Registers one shared fan control model in the container and places the fan control view in the
 * feature region once the module is initialized.
 */
using System;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.DaisyChainFanModule.Models;
using IXVEVO.Omen.DaisyChainFanModule.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.DaisyChainFanModule
{
    public class DaisyChainFanModule : IModule
    {
        /// <summary>
        /// Init
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The region manager is resolved from the container here, when the module starts.
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(DaisyChainFanControl));
        }

        /// <summary>
        /// Register Type
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton registration means every resolution of IDaisyChainFanControlModel
            // returns the same DaisyChainFanControlModel instance.
            containerRegistry.RegisterSingleton<IDaisyChainFanControlModel, DaisyChainFanControlModel>();
        }
    }
}
