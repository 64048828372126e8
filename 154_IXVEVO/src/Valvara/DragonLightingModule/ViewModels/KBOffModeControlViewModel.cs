/*
 * Drives the keyboard Off-mode panel. The base KBLightingBaseViewModel gets the analytics service
 * and a vertical layout, and the model supplies this panel's background images and common buttons.
 * Two pub-sub subscriptions link it to the rest of the page: selecting Off on the keyboard-mode
 * event only records analytics. An apply event for Off disables the apply button, switches the
 * model to Off and turns the keys off. Both tracking calls share per-call custom dimensions tagged
 * with this module's category, the keyboard submodule and the Off mode.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.DragonLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using System.Windows.Controls;
using IXVEVO.Omen.DragonLightingModule.Properties;
using IXVEVO.Omen.Core.Common.Events;
using System;
using System.Collections.Concurrent;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    public class KBOffModeControlViewModel : KBLightingBaseViewModel
    {
        private IKBLightingModel _lightingModel;
        /// <summary>
        /// Fixed to Off in the constructor. Apply events are compared against it to decide whether
        /// they concern this panel.
        /// </summary>
        LightingConsts.KeyboardMode myKBMode;

        public KBOffModeControlViewModel(IAnalyticsService analyticsService, IKBLightingModel lightingModel) : base(analyticsService, Orientation.Vertical)
        {
            _lightingModel = lightingModel;

            myKBMode = LightingConsts.KeyboardMode.Off;


            LightingBackgroundImageCollection = _lightingModel.GetKBOffModeBackgroundImageCollection();
            CommonButtonCollection = _lightingModel.GetKBOffModeCommonBtnCollection();
            
            OmenPubSubEventBase<KBBaseLightingEvents<LightingConsts.KeyboardMode>, LightingConsts.KeyboardMode>.Instance
            .Subscribe(ModeChange);
            OmenPubSubEventBase<KBBaseLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance
            .Subscribe(ApplyButtonClick);
        }
        /// <summary>
        /// Shares the keyboard-mode event with KBLightingControlViewModel. Here only a selection of
        /// Off is acted on, by tracking the click, and other modes are ignored.
        /// </summary>
        private void ModeChange(LightingConsts.KeyboardMode obj)
        {
            if (obj == LightingConsts.KeyboardMode.Off)
            {
                HPA_ClickOffButton();
            }
        }
        /// <summary>
        /// Here the apply button is disabled after Off is applied, and an apply event for any other
        /// mode enables it again.
        /// </summary>
        private void ApplyButtonClick(KbApplyClickObject obj)
        {
            if (obj.Mode == myKBMode)
            {
                ApplyButton.MenuEnabled = false;
                _lightingModel.SetMode(myKBMode);
                _lightingModel.SetKeyOff();
                HPA_ApplyButtonClicked();
            }
            else
            {
                ApplyButton.MenuEnabled = true;
            }
        }
        /// <summary>
        /// Treats the first entry of CommonButtonCollection as the apply button, so the order of
        /// the buttons the model returns matters.
        /// </summary>
        private KBLightingMenuItem ApplyButton
        {
            get => CommonButtonCollection[0] as KBLightingMenuItem;
        }

        #region GA
        private string Category => GaConstants.LightingDragonModule;
        private const string LightingModeValue = "Off";
        private const string SubModuleNameValue = "Keyboard";
        /// <summary>
        /// A fresh set is built for each call, so these dimensions apply only to the single event
        /// tracked with it. Each numbered slot gets one value, with forcing left off.
        /// </summary>
        private CustomDimensionsForSingleCall HPA_SetBasicCustomDimensionsForOffMode()
        {
            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(AnalyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(19, Category, doForce: false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(39, SubModuleNameValue, doForce: false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(31, LightingModeValue, doForce: false));
            return customDimensions;
        }
        internal void HPA_ClickOffButton()
        {
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicCustomDimensionsForOffMode();
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category,
                "OffModeClicked",
                "OFF",
                1,
                customDimensions,
                doForceTrack: false);

            // Also logs the same action as a UIActivityEvent through VSAppCenterLogger, alongside
            // the analytics event tracked above.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={Category}, Action=OffModeClicked");
        }

        /// <summary>
        /// Tracks the same action as HPA_ClickOffButton but with the label "Apply", which is what
        /// tells the two events apart.
        /// </summary>
        internal void HPA_ApplyButtonClicked()
        {
            string lightningSessionID = Guid.NewGuid().ToString();
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicCustomDimensionsForOffMode();
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category,
                "OffModeClicked",
                "Apply",
                1,
                customDimensions,
                doForceTrack: false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={Category}, Action=OffModeClicked");
        }

        #endregion
    }
}
