using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.LightStudioModule.Models;
using IXVEVO.Omen.LightStudioModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Design;

namespace IXVEVO.Omen.LightStudioModule
{
    /// <summary>
    /// Prism module that adds the lighting studio view to the feature region and registers its
    /// model.
    /// </summary>
    public class LightStudioModule : IModule
    {
        /// <summary>
        /// Notifies the module that it has be initialized.
        /// </summary>
        /// <param name="containerProvider">The <see cref="IContainerProvider" /> that holds the com
        /// positions.</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The view type is registered with the region rather than an instance, so the region
            // creates the view when it shows the region content.
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(LightStudioControl));
            string moduleName = this.GetType().Name;
            // Sends the runtime type name, so a subclass reports under its own name.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        /// <summary>
        /// Registers the types the module needs with the container.
        /// </summary>
        /// <param name="containerRegistry">the <see cref="IContainerRegistry" /> that holds the container.</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singleton, so every resolve of the model interface shares one instance and one
            // device list.
            containerRegistry.RegisterSingleton<ILightStudioControlModel, LightStudioControlModel>();
        }
    }
}
