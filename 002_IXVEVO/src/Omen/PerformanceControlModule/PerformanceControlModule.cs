/*
 * Prism module that, on initialization, picks one performance-control screen from the device
 * capability flags and adds it to the feature region. It then records the module as loaded for
 * analytics and logs an activity event. The order of the checks decides the screen: desktop first,
 * then BIOS performance-control support, and within each branch the software fan-control and
 * unleashed-mode flags. RegisterTypes registers the fan-control model as a singleton, so every
 * resolve shares one instance.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.PerformanceControlModule.Models;
using IXVEVO.Omen.PerformanceControlModule.ViewModels;
using IXVEVO.Omen.PerformanceControlModule.Views;

using Prism.Regions;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.PerformanceControlModule
{
    public class PerformanceControlModule : IModule
    {
    public void OnInitialized(IContainerProvider containerProvider)
    {
            var region = containerProvider.Resolve<IRegionManager>();
            var moduleName = MODULE_NAME;
            object view;
            // The desktop check comes first, so a desktop never reaches the BIOS branch. Within
            // it, IsPavilionGaming wins over software fan control.
            if (DeviceModel.IsDesktop)
            {
                moduleName += MODULE_NAME_DESKTOP_SUFFIX;
                if (PerformanceControlHelper.IsPavilionGaming)
                {
                    view = new PerformanceControl();
                }
                else if (PowerControlHelper.IsSwFanControlSupport)
                {
                    view = new PerformanceControlDesktopCustomFanCurveNew();
                }
                else
                {
                    view = new PerformanceControlDesktop();
                }
            }
            else if (PerformanceControlHelper.IsBiosPerformanceControlSupport)
            {
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    // Unleashed mode is considered only when software fan control is supported.
                    if (PerformanceControlHelper.IsUnleashedModeSupport)
                    {
                        view = new PerformanceControlV2Unleashed();
                    }
                    else
                    {
                        view = new PerformanceControlV2CustomFanCurve();
                    }
                }
                else
                {
                    view = new PerformanceControlV2();
                }
            }
            else
            {
                // This fallback is the only screen also placed in the mini feature region, which
                // gets its own view instance.
                view = new PerformanceControl();
                region.AddToRegion(CommonRegionConsts.MiniFeatureRegion, new PerformanceControl());
            }
            // Every branch assigns view, so exactly one screen is added to the feature region.
            region.AddToRegion(CommonRegionConsts.FeatureRegion, view);

            #region Analytics

            // The reported name is PerformanceControlModule_Desktop on desktops and
            // PerformanceControlModule otherwise.
            ModuleAnalyticsBase.AddToLoadedModules(moduleName);

            #endregion
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        const string MODULE_NAME = "PerformanceControlModule";
        const string MODULE_NAME_DESKTOP_SUFFIX = "_Desktop";

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IFanControlModel, FanControlModel>();
        }
    }
}
