/*
 * Prism module that, on initialization, resolves the region manager and registers three views into
 * FeatureRegion; it adds no container registrations of its own.
 */
using IXVEVO.Omen.PritaTor.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;


namespace IXVEVO.Omen.PritaTor;

public class PritaTor : IModule
{
	public virtual IRegionManager? GetRegionManager(IContainerProvider containerProvider)
	{
		// A null provider yields null, and the null-conditional calls in OnInitialized then
		// register nothing.
		if (containerProvider == null)
		{
			return null;
		}

		return containerProvider.Resolve<IRegionManager>();
	}
	public void OnInitialized(IContainerProvider containerProvider)
	{
		IRegionManager? regionManager = GetRegionManager(containerProvider);

        regionManager?.RegisterViewWithRegion("FeatureRegion", typeof(VirtualCameraControl));
        regionManager?.RegisterViewWithRegion("FeatureRegion", typeof(VirtualAudioControl));
        regionManager?.RegisterViewWithRegion("FeatureRegion", typeof(VirtualDriverCheckControl));
    }

	public void RegisterTypes(IContainerRegistry containerRegistry)
	{

	}
}
