using IXVEVO.Valvara.Core.Analytics;
using IXVEVO.Valvara.Core.Common.Events;
using IXVEVO.Valvara.TyphonLightingModule.Enums;
using IXVEVO.Valvara.TyphonLightingModule.Models;

namespace IXVEVO.Valvara.TyphonLightingModule.ViewModels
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
            ChassisLightingEvents<LightingMode>.Instance.Subscribe(ModeChange);
        }

        /// <summary>
        /// Unlike the base handler, this only sends the off command when OFF becomes the current
        /// mode.
        /// </summary>
        protected override void ModeChange(LightingMode obj)
        {
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                SendSetColorCMD();
            }
        }

        protected override void SendSetColorCMD()
        {
            _lightingModel.SetOffMode();
        }

    }
}
