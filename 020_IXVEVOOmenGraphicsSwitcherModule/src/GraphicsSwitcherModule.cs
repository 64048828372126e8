/*
 * Prism module that fills the shared feature region with one of two views, chosen by whether the
 * device type supports Smart Access Graphics. It then tags analytics with this module and sends an
 * initialization telemetry event. The control model is registered as a singleton.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.GraphicsSwitcherModule.Models;
using IXVEVO.Omen.GraphicsSwitcherModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.GraphicsSwitcherModule;

public class GraphicsSwitcherModule : IModule
{
	public void OnInitialized(IContainerProvider containerProvider)
	{
		IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
		// The check runs once per initialization, so only one of the two views is ever registered
		// for the region.
		if (SAGHelper.IsSmartAccessGraphicsSupport(DeviceModel.DeviceType.ToString()))
		{
			regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(SmartAccessGraphicsControl));
		}
		else
		{
			regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(GraphicsSwitcherControl));
		}
		AnalyticsLocator.AnalyticsService.CurrentModule = "GraphicSwitcher";
		// The module's runtime class name is the identifier for analytics and telemetry.
		AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
		string name = GetType().Name;
		VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {name}");
	}

	public void RegisterTypes(IContainerRegistry containerRegistry)
	{
		// Every resolve gets the same model instance.
		containerRegistry.RegisterSingleton<IGraphicsSwitcherControlModel, GraphicsSwitcherControlModel>();
	}
}
