using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    public partial class PrimeModule : IModule
    {
        /// <summary>
        /// Sends one activity event per module start, named after the runtime type.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"Module initialized: {moduleName}");
        }
    }
}
