using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module
{
    /// <summary>
    /// Prism module of the left navigation: one MenuControlViewModel shared by the menu in
    /// MenuRegion and the tab menu (SubMenuControl) of the main window.
    /// </summary>
    public class MenuModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<MenuControlViewModel>();
            ViewModelLocationProvider.Register<MenuControl, MenuControlViewModel>();
            ViewModelLocationProvider.Register<SubMenuControl, MenuControlViewModel>();
            // The main window moves the menu between MenuRegion and MiniMenuRegion under this name.
            containerRegistry.RegisterForNavigation<MenuControl>("MenuControlV2");
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion(CommonRegionConsts.MenuRegion, typeof(MenuControl));

            // The menu is the last module of the catalog: once it is built, the home page gets the
            // gear and service lists and the shell shows the menu and the feature region.
            var menu = containerProvider.Resolve<MenuControlViewModel>();
            menu.PublishMenuLists();
            menu.StartMenuPipeServer();
            OmenPubSubEventBase<ShowFeatureRegionEvent>.Instance.Publish();
        }
    }
}
