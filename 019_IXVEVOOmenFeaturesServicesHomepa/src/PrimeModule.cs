using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    public partial class PrimeModule : IModule
    {
        /// <summary>
        /// Places the Prime bar beside the window's title buttons and sends one activity event per
        /// module start, named after the runtime type.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion(CommonRegionConsts.TitleRegion, typeof(PrimeBarControlV2));
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"Module initialized: {moduleName}");
        }
    }
}
