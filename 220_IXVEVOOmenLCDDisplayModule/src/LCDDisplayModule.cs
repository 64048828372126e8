/*
 * Connects the LCD display feature to a Prism application. Prism calls RegisterTypes first, which
 * adds a shared model and the cropping dialog to the container. OnInitialized then gets the region
 * manager. Only when the display support check passes does it attach two views to the common
 * feature region and seven to the region named LCDDisplayRegion.
 */
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.LCDDisplayModule
{
    public class LCDDisplayModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // One model instance is shared by every view model that is given the interface.
            containerRegistry.RegisterSingleton<ILCDDisplayControlModel, LCDDisplayControlModel>();
            // The custom page opens the cropping screen as a dialog by this name.
            containerRegistry.RegisterDialog<LCDCroppingControl, ViewModels.LCDCroppingControlViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // When this returns false, neither region gets these views, but the types registered
            // above stay in the container.
            if (LCDDisplayUtility.GetLCDDisplaySuppot())
            {
                regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(LCDDisplayControl));
                regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(LCDSDKCheckControl));
                // This region name is a plain string, so it must match the name declared in markup
                // exactly. Otherwise none of the seven views below are shown.
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDConfiguredModeControl));
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDSetupControl));
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDSelectModeControl));
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDPowerOnControl));
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDSettingsControl));
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDCustomControl));
                regionManager.RegisterViewWithRegion("LCDDisplayRegion", typeof(LCDPowerOnCustomControl));
            }
        }
    }
}
