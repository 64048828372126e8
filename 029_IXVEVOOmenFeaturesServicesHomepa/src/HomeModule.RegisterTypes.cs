using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Homepage.Module
{
    public partial class HomeModule
    {
        /// <summary>
        /// One home model is shared by the vitals widgets (CPU, GPU and memory panels).
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IHomeControlModel, HomeControlModel>();
        }
    }
}
