using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Homepage.Module
{
    public partial class HomeModule
    {
        /// <summary>
        /// The module registers no types: OnInitialized creates its view directly.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
