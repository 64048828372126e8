/*
 * Prism module for tracer lighting: RegisterTypes makes the tracer lighting model a container
 * singleton, and OnInitialized places TracerLightingControl in "FeatureRegion" and sends a
 * module-initialized UI activity event.
 */
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;


namespace IXVEVO.Omen.TracerLightingModule
{
	public class TracerLightingModule : IModule
	{
		public void OnInitialized(IContainerProvider containerProvider)
		{
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
			regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.TracerLightingControl));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {GetType().Name}");
		}

		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			containerRegistry.RegisterSingleton<Models.ITracerLightingControlModel, Models.TracerLightingControlModel>();
		}
	}
}
