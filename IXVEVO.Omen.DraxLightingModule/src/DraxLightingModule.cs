using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.DraxLightingModule
{
    /// <summary>
    /// The module the foreground catalog adds for DraxLightingControl (features DrugLighting and DojoLighting).
    /// Its screens exist in no part, so it registers no view.
    /// </summary>
    public class DraxLightingModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
