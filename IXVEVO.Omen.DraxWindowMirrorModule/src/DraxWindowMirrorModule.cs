using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.DraxWindowMirrorModule
{
    /// <summary>
    /// The module the foreground catalog adds for DraxWindowMirrorControl (feature WindowMirror).
    /// Its screens exist in no part, so it registers no view.
    /// </summary>
    public class DraxWindowMirrorModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
