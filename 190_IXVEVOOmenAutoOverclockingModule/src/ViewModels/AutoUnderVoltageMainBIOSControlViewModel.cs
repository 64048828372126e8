/*
 * View model for the BIOS variant of the undervolting screen, which adds a confirmation step
 * before undervolting is turned off. Switching it off while the current profile has a nonzero core
 * voltage opens a confirmation view in the "EntireRegion" region instead of changing the flag. The
 * view's callback then either writes a zero setting to the hardware or restores the flag. On load,
 * the flag and the custom slider follow the voltage slider's value.
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System.Windows;
using Resources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoUnderVoltageMainBIOSControlViewModel : AutoUnderVoltageMainControlViewModel
    {
        public IMenuItem WhatisUVHeader { get; set; }

        private bool _isUndervoltingEnable;
        /// <summary>
        /// Hides the base property with new, so code that reaches this object through a base-type
        /// reference reads and writes the base property instead.
        /// </summary>
        public new bool IsUndervoltingEnable
        {
            get
            {
                return _isUndervoltingEnable;
            }

            set
            {
                AutoOverclockingPreset profileModel = _model.GetCurrentProfile();
                // The dialog is shown only for a true-to-false change with a nonzero profile core
                // voltage; enabling, or disabling at zero voltage, stores the value directly.
                if (_isUndervoltingEnable && value!=_isUndervoltingEnable && (profileModel.CoreVoltage!= 0))               
                {
                    NavigationParameters parameters = new NavigationParameters();
                    // The confirmation view reports its outcome through ButtonActionEventHandler,
                    // so the field stays true until that callback runs.
                    EntireViewParameter callbackPara = new EntireViewParameter(new EntireViewParameter.ConfirmCallback(ButtonActionEventHandler));
                    parameters.Add("CallbackParameter", callbackPara);
                    parameters.Add("AutoOverclockingConfirmOCControl", "AutoUnderVoltageMainBIOSControl");
                    parameters.Add(value.ToString(), 0);
                    _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingConfirmOCControl", parameters); 
                }
                else
                {
                    SetProperty(ref _isUndervoltingEnable, value, nameof(IsUndervoltingEnable));
                }
            }
        }

        private void ButtonActionEventHandler(ButtonActions act, object obj)
        {
            switch (act)
            {
                case ButtonActions.APPLY:
                    {
                        // Passes 0 to the hardware call; the result's Result flag decides whether
                        // the switch stays on.
                        var ret = _model.SetUndervoltingToHW(0);
                        if(!ret.Result)
                        {
                            // Enabling never opens the dialog, so this goes through the setter's
                            // direct-store branch.
                            IsUndervoltingEnable = true;
                        }
                        else
                        {
                            // Assigns the field directly, because the setter would open the
                            // confirmation dialog again while the profile voltage is still
                            // nonzero.
                            SetProperty(ref _isUndervoltingEnable, false, nameof(IsUndervoltingEnable));
                        }
                        break;
                    }
                case ButtonActions.CANCEL:
                    {
                        IsUndervoltingEnable = true;
                        break;
                    }
            }
        }


        public AutoUnderVoltageMainBIOSControlViewModel(IAutoOverclockingControlModel cpuModel, IRegionManager regionManager) :
            base(cpuModel, regionManager)
        {
            WhatisUVHeader = new CommonConfirmDialogHeaderViewModel
            {
                HeaderBackgroundType = HeaderBackgroundTypes.Info,
                MenuName = Resources.Text_INFO,
                MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Alert.png",
                MenuAutomationId = "UndervoltingWhatIsUndervoltingXButton",
                MenuCommand = new Prism.Commands.DelegateCommand<string>(OnWhatIsUndervoltingClose)
            };
        }

        protected override void OnWhatIsUndervoltingClick(string obj)
        {
            WhatisUVHeader.MenuVisibility = true;
        }

        private void OnWhatIsUndervoltingClose(string obj)
        {
            WhatisUVHeader.MenuVisibility = false;
        }

        protected override void OnMainControlLoaded(RoutedEventArgs obj)
        {
            base.OnMainControlLoaded(obj);
            // Stops here until the base class has marked the main control as initialised.
            if (isUVMainControlInited== false)
            {
                return;
            }

            // A nonzero slider value marks undervolting as active; passing true to the setter
            // never asks for confirmation.
            if(VoltageCustomControl.SliderVM_1.CurrentValue!= 0)
            {
                IsUndervoltingEnable = true;
            }

            // Makes the custom slider visible if it is hidden.
            if (VoltageCustomControl.IsCustomVisible == false)
            {
                SetCustomSliderControl(true, true);
            }
        }
    }
}
