using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Launch.Module.Views;
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Launch.Module
{
    /// <summary>
    /// Prism module for the home screen. It registers nothing itself, so the views and services it
    /// uses must be set up elsewhere.
    /// </summary>
    public class LaunchModule : IModule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LaunchModule()
        {       
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
