using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Homepage.Title.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Homepage.Title.Module
{
    /// <summary>
    /// Prism module of the main window's title bar: TitleControlV2 in TitleRegion.
    /// </summary>
    public class TitleModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion(CommonRegionConsts.TitleRegion, typeof(TitleControlV2));
        }
    }
}
