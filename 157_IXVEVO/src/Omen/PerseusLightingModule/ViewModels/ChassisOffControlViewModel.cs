/*
 * Handles the chassis Off mode. It subscribes to mode-change events, and when the shared current
 * mode equals its own, it records an analytics event and tells the lighting model to switch the
 * chassis lights off.
 */
namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    using System;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using IXVEVO.Omen.PerseusLightingModule.Models;

    public class ChassisOffControlViewModel : ChassisBaseControlViewModel
    {
        public ChassisOffControlViewModel(IPerseusLightingModel lightingModel)
            : base(lightingModel, ChassisLightingConsts.ChassisModeSetting.Off)
        {
            this.LightingBackgroundImageCollection = this.GetLightingBackgroundImageCollection();
            ChassisLightingEvents<ChassisLightingConsts.ChassisModeSetting>.Instance.Subscribe(this.ModeChange);
        }

        /// <summary>
        /// Only reacts when the shared current mode is Off; changes to any other mode are ignored
        /// here.
        /// </summary>
        protected override void ModeChange(ChassisLightingConsts.ChassisModeSetting obj)
        {
            if (PerseusLightingControlViewModel.CurrentChassisModeSetting == myMode)
            {
                HPA_ClickOnOFFButton();
                this.SendSetColorCMD();
            }
        }

        /// <summary>
        /// Off needs no colors, so the model receives the Off mode with a null color array.
        /// </summary>
        protected override void SendSetColorCMD()
        {
            _lightingModel.SetColor(ChassisLightingConsts.ChassisModeSetting.Off, null);
        }

        /// <summary>
        /// A fresh GUID track ID ties together the custom dimensions, the analytics event and the
        /// logger line.
        /// </summary>
        public void HPA_ClickOnOFFButton()
        {
            string page = "/lighting";
            string TrackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, "LightingPerseus");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 31, "Off");
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "LightingPerseus", "OffModeClicked", page, 1);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=LightingPerseus, Action=OffModeClicked");
        }
    }
}
