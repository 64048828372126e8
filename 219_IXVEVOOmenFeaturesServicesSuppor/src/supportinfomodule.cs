/*
 * Prism module for the support feature. It registers one shared support info model and two view
 * models with the container, and on initialization it resolves the region manager when a container
 * provider is given.
 */
using IXVEVO.Omen.Core.Common.Modularity;
using IXVEVO.Omen.Features.Services.Supports.Module.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.ViewModels;
using Prism.Ioc;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Supports.Module
{
    public class SupportInfoModule : OmenModuleBase<SupportInfoModule>
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            InitializeModule(containerProvider);
        }

        protected override void InitializeModule(IContainerProvider containerProvider)
        {
            if (containerProvider != null)
            {
                containerProvider.Resolve<IRegionManager>();
            }
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered as a singleton, so every consumer resolving ISupportInfoModel shares one
            // SupportInfoModel; the two view models below get a new instance per resolve.
            containerRegistry.RegisterSingleton<ISupportInfoModel, SupportInfoModel>();
            containerRegistry.Register<SupportInfoControlViewModel>();
            containerRegistry.Register<VideoControlViewModel>();
        }
    }
}
