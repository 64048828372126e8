using Prism.Ioc;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule
{
    public partial class AccessoryMonitorLightingModule
    {
        /// <summary>
        /// Registers the view for navigation under its class name, unless a view is already
        /// registered under that name (another module may have registered the shared views).
        /// </summary>
        private static void RegisterTypeWithNavigationIfNotRegistered<T>(IContainerRegistry containerRegistry)
        {
            if (!containerRegistry.IsRegistered(typeof(object), typeof(T).Name))
            {
                containerRegistry.RegisterForNavigation<T>();
            }
        }
    }
}
