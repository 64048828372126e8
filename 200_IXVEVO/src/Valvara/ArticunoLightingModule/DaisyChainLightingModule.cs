/*
 * Prism module for daisy-chained lighting. It puts the daisy-chain main view in the common feature
 * region, then fills the daisy-chain preset, feature and colour picker regions, mostly with
 * Snowball view types. Each region gets two views through AddViewToRegion. After that it sends a
 * UI activity event naming the module. RegisterTypes binds the shared lighting model interface to
 * the daisy-chain model.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Linq;

namespace IXVEVO.Omen.ArticunoLightingModule
{
    public class DaisyChainLightingModule : IModule
    {
        public virtual IRegionManager GetRegionManager(IContainerProvider containerProvider)
        {
            return containerProvider.Resolve<IRegionManager>();
        }
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = GetRegionManager(containerProvider);
            regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(Views.DaisyChain.DaisyChainLightingControl));

            // Looks up the region by name before registering; a region that does not exist yet
            // gets the view registered for when it is created.
            AddViewToRegion(regionManager,"DaisyChainPresetRegion", typeof(Views.Snowball.EmptyPageControl));
            AddViewToRegion(regionManager,"DaisyChainPresetRegion", typeof(Views.Snowball.SnowballChassisLightingControl));

            AddViewToRegion(regionManager, "DaisyChainFeatureRegion", typeof(Views.DaisyChain.DaisyChainLightingFeatureControl));
            AddViewToRegion(regionManager, "DaisyChainFeatureRegion", typeof(Views.Snowball.EmptyPageControl));
            AddViewToRegion(regionManager,"DaisyChainFeatureColorPickerRegion", typeof(Views.Snowball.SnowballColorPickerControl));
            AddViewToRegion(regionManager,"DaisyChainFeatureColorPickerRegion", typeof(Views.Snowball.SnowballCustomColorPicker));

            // The runtime type name is used, so a subclass would be reported under its own name.
            string referenceName = this.GetType().Name;

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {referenceName}");
        }
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Anything that resolves IArticunoLightingControlModel while this module's
            // registration is in effect receives the daisy-chain model as a single shared
            // instance.
            containerRegistry.RegisterSingleton<IArticunoLightingControlModel, DaisyChainLightingControlModel>();
        }
        /// <summary>
        /// Registration is skipped only when the region already exists and holds a view whose exact
        /// runtime type equals the given type. A subclass instance does not count as a match, and
        /// neither does a view that has only been registered but not yet created.
        /// </summary>
        void AddViewToRegion(IRegionManager regionManager, string name, Type type)
        {
            if (!regionManager.Regions.ContainsRegionWithName(name) || !regionManager.Regions[name].Views.Any(v => v.GetType() == type))
            {
                regionManager.RegisterViewWithRegion(name, type);
            }
        }
    }
}
