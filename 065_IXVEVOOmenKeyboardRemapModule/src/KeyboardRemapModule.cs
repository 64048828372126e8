/*
 * Prism module for keyboard remapping. RegisterTypes puts the remap model in the container as a
 * single shared instance. OnInitialized, which Prism calls after registration, adds the main remap
 * control to the feature region and five key-editing controls to one shared configure region.
 */
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;


namespace IXVEVO.Omen.KeyboardRemapModule
{
    public class KeyboardRemapModule : IModule
    {
        //Need to identify what view to be initialized from Main  when clicked in ModuleNavigation list
        static string _viewName = string.Empty;
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The null-conditional calls make this method do nothing when the provider or region
            // manager is null.
            IRegionManager? regionManager = containerProvider?.Resolve<IRegionManager>();
            regionManager?.RegisterViewWithRegion("FeatureRegion",typeof(KeyboardRemapControl));
            regionManager?.RegisterViewWithRegion("KeyConfigureRegion", typeof(SingleKeyControl));
            regionManager?.RegisterViewWithRegion("KeyConfigureRegion", typeof(ShortcutControl));
            regionManager?.RegisterViewWithRegion("KeyConfigureRegion", typeof(MultiKeyControl));
            regionManager?.RegisterViewWithRegion("KeyConfigureRegion", typeof(MediaKeyControl));
            regionManager?.RegisterViewWithRegion("KeyConfigureRegion", typeof(UnassignControl));
        }
        
        public void RegisterTypes(IContainerRegistry containerRegistry) 
        {
            containerRegistry.RegisterSingleton<IKeyboardRemapModel, KeyboardRemapModel>();
        }
        /// <summary>
        /// The name goes into a static field, so the last value set is shared by every instance.
        /// </summary>
        public void SetInitializeView(string viewName)
        {
            _viewName = viewName;
        }
    }
}
