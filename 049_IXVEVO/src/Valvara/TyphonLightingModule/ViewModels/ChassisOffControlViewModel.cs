/*
 * Turns chassis lighting off through the model when the published lighting mode matches this view
 * model's OFF mode.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel of the lighting off button.
    /// </summary>
    public class ChassisOffControlViewModel : ChassisBaseControlViewModel
    {
        /// <summary>
        /// Constructor of ChassisOffControlViewModel.
        /// </summary>
        /// <param name="lightingModel">Typhon Lighting Model.</param>
        /// <param name="analyticsService">Analytics service.</param>
        public ChassisOffControlViewModel(ITyphonLightingModel lightingModel, IAnalyticsService analyticsService)
            : base(lightingModel, LightingMode.OFF, analyticsService)
        {
            // Listens for mode changes published elsewhere instead of being called directly.
            ChassisLightingEvents<LightingMode>.Instance.Subscribe(ModeChange);
        }

        /// <summary>
        /// Acts only when the helper's current mode equals this view model's mode; base.ModeChange
        /// is not called here.
        /// </summary>
        protected override void ModeChange(LightingMode obj)
        {
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                SendSetColorCMD();
            }
        }

        /// <summary>
        /// Off needs no colors, brightness or duration.
        /// </summary>
        protected override void SendSetColorCMD()
        {
            _lightingModel.SetOffMode();
        }

    }
}
