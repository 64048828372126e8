/*
 * Prism module that places views into the region named FeatureRegion once the container is ready.
 * SetInitializeView stores a view name in a static field that OnInitialized reads later, so it has
 * to be called before initialization to add GameBoosterControl or SystemCleanerControl; any other
 * name adds only the launcher view. The launcher is added by InitializeQuickSetup behind a static
 * flag shared by every instance, so repeated initialization registers it once.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizerModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.SystemOptimizerModule
{
    public class SystemOptimizerModule : IModule, IInitializationAware
    {
        private const string FeatureRegionName = "FeatureRegion";
        private static string _viewName = string.Empty;
        private static bool _quickSetupInitialized = false;
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider?.Resolve<IRegionManager>();

            InitializeQuickSetup(regionManager);

            // With the default empty name, or any unmatched name, the switch takes the default
            // branch and registers nothing more.
            switch (_viewName)
            {
                case nameof(GameBoosterControl):
                    regionManager?.RegisterViewWithRegion(FeatureRegionName, typeof(GameBoosterControl));
                    break;

                case nameof(SystemCleanerControl):
                    regionManager?.RegisterViewWithRegion(FeatureRegionName, typeof(SystemCleanerControl));
                    break;

                default:
                    break;
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void SetInitializeView(string viewName)
        {
            _viewName = viewName;
        }

        public void InitializeQuickSetup(IRegionManager regionManager)
        {
            if (!_quickSetupInitialized)
            {
                regionManager?.RegisterViewWithRegion(FeatureRegionName, typeof(OptimizerLauncherControl));
                _quickSetupInitialized = true;
            }
        }
    }
}
