/*
 * Drives one horizontal overclocking slider whose kind is chosen by assigning SliderMode. That
 * setter filters the mode against the model's GUI view and folds BIOS variants into their base
 * mode. It then stores the mode and pulls the title, unit, range, tick step, buttons, tips and
 * value-changed command from the model. Two pub-sub handlers react afterwards, and they are
 * subscribed only when the Intel SDK is initialized. One toggles the info tip and the core-ratio
 * slider's enabled state; the other shows the tutorial tooltip. Both handlers read sliderMode, so
 * they act on whichever mode the setter last stored.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using System.Windows.Controls;
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    public class OverclockingHorizSliderViewModel : BindableBase, IOverclockingViewModel
    {
        private IOverclockingModel _intelModel;
        private SliderEnum sliderMode;
        /// <summary>
        /// Starts out true. The mode setter turns it off when the model reports the default value
        /// text, and the show-more and show-less events flip it for the core-ratio slider.
        /// </summary>
        private bool sliderControlEnable = true;
        private bool sliderTitleVisible;
        private IMenuItem sliderTitleString;
        private IMenuItem sliderInfoButton;
        private IMenuItem sliderValueMask;
        private IMenuItem sliderValueStr;
        private IMenuItem sliderValueUnit;
        private IMenuItem buttonLeft; // OMEN button control
        private IMenuItem buttonRight; // OMEN button control
        private double sliderMin; // Slider min value
        private double sliderMax; // Slider max value
        private double sliderTickFrequency;
        private IMenuItem tutorialTooltip;
        private IMenuItem infoBtnTip;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> sliderValueChanged;
        /// <summary>
        /// Starts out true; only the cache-ratio product check in the SliderMode setter sets it to
        /// false.
        /// </summary>
        private bool _sliderViewVisible = true;

        public OverclockingHorizSliderViewModel(IOverclockingModel intelModel)
        {
            _intelModel = intelModel;

            // Without an initialized SDK the handlers are never subscribed, so this instance
            // ignores every later tutorial and overclocking event.
            if (!_intelModel.IsIntelSDKInitialized())
            {
                return;
            }

            OmenPubSubEventBase<OverclockingIntelEvent<OCTutorialTipEvent>, OCTutorialTipEvent>.Instance.Subscribe(OnSliderChanged);
            OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Subscribe(OnOCEventChanged);
        }

        private void OnOCEventChanged(OCEvtStruct obj)
        {
            // A slider whose mode is None ignores all overclocking events, including the
            // info-button toggle below.
            if (sliderMode == SliderEnum.None)
            {
                return;
            }

            // The setter stores BIOSCoreRadio as CoreRadio, so this branch covers both. Showing
            // more options disables the slider and showing fewer enables it again.
            if (sliderMode == SliderEnum.CoreRadio)
            {
                switch (obj.ocEvtEnum)
                {
                    case OCEvtEnum.ButtonShowMoreOption:
                        SliderControlEnable = false;
                        break;
                    case OCEvtEnum.ButtonShowLessOption:
                        SliderControlEnable = true;
                        break;
                }
            }

            if (obj.ocEvtEnum == OCEvtEnum.ButtonShowInfo)
            {
                // The event data is parsed case-insensitively as a SliderEnum name, matching the
                // mode name the setter writes into the info button's MenuData. The matching slider
                // toggles its tip while other sliders with a mode hide theirs, so at most one tip
                // stays open among them. Enum.Parse throws if the text names no member.
                if (sliderMode == (SliderEnum)Enum.Parse(typeof(SliderEnum), obj.ocEvtData.ToString(), true))
                {
                    this.InfoBtnTip.MenuVisibility = !this.InfoBtnTip.MenuVisibility;
                }
                else
                {
                    this.InfoBtnTip.MenuVisibility = false;
                }
            }
        }

        private void OnSliderChanged(OCTutorialTipEvent obj)
        {
            // Only the core-ratio slider reacts, and only at the second tutorial stage. EventData
            // must hold a boxed bool, or the cast throws.
            if (sliderMode == SliderEnum.CoreRadio && obj.TutorialEvent == TutorialRedDotStage.Second)
            {
                this.TutorialTooltip.MenuVisibility = (bool)obj.EventData;
            }
        }

        /// <summary>
        /// Asks the model again on each call instead of reusing the constructor's result.
        /// </summary>
        public bool InitalizeCheck()
        {
            return _intelModel.IsIntelSDKInitialized();
        }

        public SliderEnum SliderMode
        {
            get { return sliderMode; }
            set
            {
                // Turn off Cache Ratio slider for certain products
                if (value == SliderEnum.CatchRadio || value == SliderEnum.BIOSCatchRadio)
                {
                    // This check runs before the view filter below, so the view can be hidden even
                    // when that filter then rejects the value. The IDs are compared exactly as
                    // written, with ordinal, case-sensitive string equality.
                    if (DeviceModel.ThisSystemID.Equals("8917") || DeviceModel.ThisSystemID.Equals("8A96")
                                     || DeviceModel.ThisSystemID.Equals("8CF3") || DeviceModel.ThisSystemID.Equals("8D2C"))
                    {
                        SliderViewVisible = false;
                    }
                }
                
                // Turn off controls based on OC_UVGUI_VIEW
                OCUVGUIView OCguiview = _intelModel.GetOCUVGUIView();
                // In the CPU views, any mode whose underlying integer is above 5 is dropped
                // without being stored and without raising a change. In the BIOS view, any mode
                // below 6 is dropped, so the two views accept disjoint ranges of the enum.
                if (OCguiview == OCUVGUIView.CPUOC || OCguiview == OCUVGUIView.CPUMSROC)
                {
                    if ((int)value > 5)
                    {
                        return;
                    }
                }
                if (OCguiview == OCUVGUIView.BIOSOC)
                {
                    if ((int)value < 6)
                    {
                        return;
                    }
                }

                // Stays empty for modes outside the three mapped pairs, which leaves the info
                // button's automation id blank.
                string infoTipAutomationId = string.Empty;

                // BIOS variants are folded into their base mode, so sliderMode never holds one of
                // the three BIOS values handled here, and every model query below uses the base
                // mode. For example, BIOSCatchRadio in the BIOS view passes the filter, becomes
                // CatchRadio and gets the cache-ratio tip id.
                switch (value)
                {
                    case SliderEnum.CoreRadio:
                    case SliderEnum.BIOSCoreRadio:
                        value = SliderEnum.CoreRadio;
                        infoTipAutomationId = "OverclockingCoreratioTip";
                        break;
                    case SliderEnum.CatchRadio:
                    case SliderEnum.BIOSCatchRadio:
                        value = SliderEnum.CatchRadio;
                        infoTipAutomationId = "OverclockingCacheratioTip";
                        break;
                    case SliderEnum.CoreVoltageOffset:
                    case SliderEnum.BIOSCoreVoltageOffset:
                        value = SliderEnum.CoreVoltageOffset;
                        infoTipAutomationId = "OverclockingVoltageoffsetTip";
                        break;
                    default:
                        break;
                }

                // The mode is stored before the SDK check, so it is kept and notified even when
                // nothing else gets loaded.
                this.SetProperty(ref sliderMode, value);

                //If Intel SDK is not initialized then we should directly return.
                if (!_intelModel.IsIntelSDKInitialized())
                {
                    return;
                }

                SliderTitleString = _intelModel.GetSliderTitle(sliderMode);
                SliderValueUnit = _intelModel.GetSliderUnit(sliderMode);
                // The buttons, info button and info tip are taken from the model and then tagged
                // with the mode name in MenuData. The info-event handler compares against that
                // same name.
                ButtonLeft = _intelModel.SliderButtonLeft;
                ButtonLeft.MenuData = sliderMode.ToString();
                ButtonRight = _intelModel.SliderButtonRight;
                ButtonRight.MenuData = sliderMode.ToString();
                SliderValueMask = _intelModel.GetSliderValueMask(sliderMode);
                SliderValueStr = _intelModel.GetSliderValue(sliderMode);
                SliderMin = _intelModel.GetSliderMin(sliderMode);
                SliderMax = _intelModel.GetSliderMax(sliderMode);
                SliderTickFrequency = _intelModel.GetSliderTickFrequency(sliderMode);
                TutorialTooltip = _intelModel.SliderTutorialTip;

                SliderInfoButton = _intelModel.SliderInfoButton;
                SliderInfoButton.MenuData = sliderMode.ToString();
                SliderInfoButton.MenuAutomationId = infoTipAutomationId;

                InfoBtnTip = _intelModel.GetSliderInfoBtnTip(sliderMode);
                InfoBtnTip.MenuData = sliderMode.ToString();

                SliderValueChanged = _intelModel.SliderValueChanged;
                // When the model reports the localized default text as the value, the slider is
                // disabled. Nothing here re-enables it when the value text differs.
                if (SliderValueStr.MenuName.Equals(Resources.Text_Default))
                {
                    SliderControlEnable = false;
                }

                // The title row is shown only for a non-empty title; an empty title leaves the
                // visibility as it was.
                if (!string.IsNullOrEmpty(SliderTitleString.MenuName))
                {
                    SliderTitleVisible = true;
                }
            }
        }

        public bool SliderControlEnable
        {
            get { return sliderControlEnable; }
            set
            {
                SetProperty(ref sliderControlEnable, value);
            }
        }

        public bool SliderTitleVisible
        {
            get { return sliderTitleVisible; }
            set { SetProperty(ref sliderTitleVisible, value); }
        }

        public IMenuItem SliderTitleString
        {
            get { return sliderTitleString; }
            set { this.SetProperty(ref sliderTitleString, value, nameof(SliderTitleString)); }
        }

        public IMenuItem SliderInfoButton
        {
            get { return sliderInfoButton; }
            set { this.SetProperty(ref sliderInfoButton, value, nameof(SliderInfoButton)); }
        }

        public IMenuItem SliderValueMask
        {
            get { return sliderValueMask; }
            set { this.SetProperty(ref sliderValueMask, value, nameof(SliderValueMask)); }
        }

        public IMenuItem SliderValueStr
        {
            get { return sliderValueStr; }
            set { this.SetProperty(ref sliderValueStr, value, nameof(SliderValueStr)); }
        }

        public IMenuItem SliderValueUnit
        {
            get { return sliderValueUnit; }
            set { this.SetProperty(ref sliderValueUnit, value, nameof(SliderValueUnit)); }
        }

        public IMenuItem ButtonLeft
        {
            get { return buttonLeft; }
            set { this.SetProperty(ref buttonLeft, value, nameof(ButtonLeft)); }
        }

        public IMenuItem ButtonRight
        {
            get { return buttonRight; }
            set { this.SetProperty(ref buttonRight, value, nameof(ButtonRight)); }
        }

        public double SliderMin
        {
            get { return sliderMin; }
            set
            {
                this.SetProperty(ref sliderMin, value, nameof(SliderMin));
            }
        }

        public double SliderMax
        {
            get { return sliderMax; }
            set
            {
                this.SetProperty(ref sliderMax, value, nameof(SliderMax));
            }
        }

        public double SliderTickFrequency
        {
            get { return sliderTickFrequency; }
            set { this.SetProperty(ref sliderTickFrequency, value, nameof(SliderTickFrequency)); }
        }

        public IMenuItem TutorialTooltip
        {
            get { return tutorialTooltip; }
            set { this.SetProperty(ref tutorialTooltip, value, nameof(TutorialTooltip)); }
        }

        public IMenuItem InfoBtnTip
        {
            get { return infoBtnTip; }
            set { this.SetProperty(ref infoBtnTip, value, nameof(InfoBtnTip)); }
        }

        /// <summary>
        /// Its argument type matches the arguments of a WPF RangeBase ValueChanged event; the
        /// command object itself comes from the model unchanged.
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged
        {
            get { return sliderValueChanged; }
            set { this.SetProperty(ref sliderValueChanged, value, nameof(SliderValueChanged)); }
        }

        public bool SliderViewVisible
        {
            get { return _sliderViewVisible; }
            set { SetProperty(ref _sliderViewVisible, value); }
        }
    }
}
