using IXVEVO.Omen.Core.Analytics;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Core.Common.Modularity
{
    /// <summary>
    /// Base of the Prism feature modules: runs the module's own registrations and initialization,
    /// then records the module by the name of TModule with analytics and logs its start.
    /// </summary>
    public abstract class OmenModuleBase<TModule> : IModule where TModule : OmenModuleBase<TModule>
    {
        protected virtual bool ShouldAddToLoadedModules => true;

        protected virtual bool ShouldSendModuleInitializedActivityEvent => true;

        protected abstract void InitializeModule(IContainerProvider containerProvider);

        protected virtual void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        void IModule.RegisterTypes(IContainerRegistry containerRegistry) => RegisterTypes(containerRegistry);

        void IModule.OnInitialized(IContainerProvider containerProvider)
        {
            InitializeModule(containerProvider);
            string moduleName = typeof(TModule).Name;
            if (ShouldAddToLoadedModules)
            {
                containerProvider.Resolve<IAnalyticsService>().AddToLoadedModules(moduleName);
            }
            if (ShouldSendModuleInitializedActivityEvent)
            {
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
            }
        }
    }
}
