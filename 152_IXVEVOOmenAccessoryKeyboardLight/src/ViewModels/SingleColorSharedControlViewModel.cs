/*
 * Shared control view model for single-color keyboards. Initialize creates the static, animation
 * and off mode view models from `_model` and `_regionManager`, maps them by LightingMode, and then
 * hands over to the base class. Derived constructors must set both fields before Initialize runs.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using Prism.Regions;
    using System.Collections.Generic;

    /// <summary>
    /// SingleColorSharedControlViewModel
    /// </summary>
    public class SingleColorSharedControlViewModel : BaseMainViewModel
    {
        #region Initialization

        public SingleColorSharedControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {

        }

        public override void Initialize()
        {
            // Only the static mode takes the region manager, which it uses to locate its keyboard
            // view.
            StaticLightingDataContext = new SingleColorStaticModeViewModel(_model, _regionManager);
            AnimationLightingDataContext = new SingleColorAnimationModeViewModel(_model);
            OffLightingDataContext = new OffModeViewModel(_model);
            // Keys are the three modes this class supports.
            _subviewList = new Dictionary<LightingMode, IBaseLightingModeViewModel>
            {
                { LightingMode.Static, StaticLightingDataContext },
                { LightingMode.Animation, AnimationLightingDataContext },
                { LightingMode.Off, OffLightingDataContext }
            };
            // Runs last, so `_subviewList` is already filled when the base class initializes.
            base.Initialize();
        }
        #endregion
    }
}
