using IXVEVO.Omen.Core.Logger;
using Prism.Regions;
using CommonServiceLocator;
using Prism;
using System;

namespace IXVEVO.Omen.Core.UI.Common
{
    /// <summary>
    /// This is the base for UI modules. The public Initialize(Type) shows a module's view in the
    /// feature region and then runs the derived setup.
    /// </summary>
    public class CommonModule
    {
        /// <summary>
        /// Initializes this instance. This is the method all services extending me should override. 
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Initializes the specified view type. This method is common by all the UI micro services
        /// Any changes in here will impact all micro services
        /// </summary>
        /// <param name="viewType">Type of the view.</param>
        public void Initialize(Type viewType)
        {
            // The view is registered with the shell's feature region by its literal name, which
            // matches CommonRegionConsts.FeatureRegion, so the two strings must stay equal.
            var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            regionManager.RegisterViewWithRegion("FeatureRegion", viewType);

            // The module is recorded by its runtime type name, so a derived module is counted
            // under its own class name.
            IXVEVO.Omen.Core.Analytics.Infrastructure.ModuleAnalyticsBase.AddToLoadedModules(GetType().Name);

            // The overridable hook runs only after the view and analytics registration, so a
            // derived module's setup can rely on both.
            Initialize();
                }
            }
}
