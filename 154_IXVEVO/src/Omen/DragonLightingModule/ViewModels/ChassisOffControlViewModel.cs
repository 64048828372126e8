/*
 * Backs the chassis lighting panel for the Off mode. The constructor loads the background images
 * from the chassis lighting model and subscribes to chassis mode-change events. When a mode change
 * arrives and the model's current mode is Off, it first records the click in analytics and then
 * sends the Off command to the model.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;
using IXVEVO.Omen.DragonLightingModule.Models;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{

    public class ChassisOffControlViewModel : ChassisBaseControlViewModel
    {
        public ChassisOffControlViewModel(IChassisLightingModel lightingModel, IAnalyticsService analyticsService)
            : base(lightingModel, ChassisModeSetting.Off, analyticsService)
        {
            LightingBackgroundImageCollection = _lightingModel.GetLightingBackgroundImageCollection();
            ChassisLightingEvents<ChassisModeSetting>.Instance.Subscribe(ModeChange);
        }

        /// <summary>
        ///     shut down LED lighting
        /// </summary>
        protected override void ModeChange(ChassisModeSetting obj)
        {
            // The event argument is not used: the model's current mode is compared with this
            // panel's mode instead, so only the panel whose mode is current reacts.
            if (_lightingModel.CurrentChassisModeSetting == myMode)
            {
                HPA_ClickOnOFFButton();
                SendSetColorCMD();
            }
        }

        protected override void SendSetColorCMD()
        {
            // Off is sent with a null colour array, unlike the static-colour panel, which sends
            // its collected brushes.
            _lightingModel.SetColor(ChassisModeSetting.Off, null);
        }

        public void HPA_ClickOnOFFButton()
        {
	        string inTrackID = GaConstants.LightingDragonModule;
            // Three per-call custom dimensions go with the tracked event, and the same action is
            // then written to the VSAppCenterLogger.
            var dimensions = new CustomDimensionsForSingleCall(AnalyticsService);
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(19, inTrackID, doForce: false));
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(31, "Off", doForce: false));
            dimensions.AddCustomDimensionToSingleCall(new CustomDimension(39, "Exterior", doForce: false));
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(inTrackID, "OffModeClicked", "/lighting_exterior", 1L, dimensions);
	        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Category=" + inTrackID + ", Action=OffModeClicked");
        }
    }
}
