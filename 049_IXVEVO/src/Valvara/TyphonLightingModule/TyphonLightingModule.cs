/*
 * Registers this module's views with Prism regions once the module is initialized, then records
 * the module as loaded for analytics and sends a telemetry event. The feature view goes into
 * FeatureRegion before any pairs from the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.TyphonLightingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.TyphonLightingModule
{
    public partial class TyphonLightingModule : IModule
    {
        /// <summary>
        /// Pairs of region name and view type, registered after the feature view.
        /// </summary>
        readonly List<Tuple<string, Type>> registerViewsWithRegions = new List<Tuple<string, Type>>();
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            var TyphonLightingControlv2 = Type.GetType("IXVEVO.Omen.TyphonLightingModule.Views.TyphonLightingControlV2");
            regionManager.RegisterViewWithRegion("FeatureRegion", TyphonLightingControlv2);
            foreach (var regionView in registerViewsWithRegions)
            {
                regionManager.RegisterViewWithRegion(regionView.Item1, regionView.Item2);
            }

            // Runtime class name, for example TyphonLightingModule unless a subclass is loaded.
            string ModuleName = this.GetType().Name;
            ModuleAnalyticsBase.AddToLoadedModules(ModuleName);

            IXVEVO.Omen.Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + ModuleName);
        }
    }
}
