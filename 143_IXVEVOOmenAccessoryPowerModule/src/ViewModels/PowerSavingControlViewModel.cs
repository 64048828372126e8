/*
 * Drives one on/off switch that stands for two DeviceInfo flags, the battery LED indicator and the
 * lights-off-on-move flag. InitialPowerSavingModeState loads settings into the shared model and
 * then derives the switch. Every assignment to the switch goes through SetPowerSavingStatus. That
 * call writes both flags to the device, stores them to flash when the current profile is the
 * default one, and publishes ProfileSettingsSavedEvent.
 */
using IXVEVO.Omen.AccessoryPowerModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Mvvm;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class PowerSavingControlViewModel : BindableBase
    {
        #region Properties
        private OnOffSwitch _powerSavingModeState;

        private TooltipControlViewModel _powerSavingModeToolTip;

        private AccessoryPowerControlModel _model;

        public OnOffSwitch PowerSavingModeState
        {
            get => _powerSavingModeState;
            set
            {
                // The device write happens before the property changes, and it also runs when
                // UpdatePowerSavingUIStatus sets the value, not only on user input.
                SetPowerSavingStatus(value);
                this.SetProperty(ref _powerSavingModeState, value);
            }
        }

        public TooltipControlViewModel PowerSavingModeToolTip
        {
            get
            {
                if (_powerSavingModeToolTip == null)
                {
                    // Created on the first read and reused after that.
                    _powerSavingModeToolTip = new TooltipControlViewModel(Core.UI.Common.Properties.Resources.TipPowerSavingMode, IXVEVO.Omen.Core.UI.Common.Enums.PopMsgType.Normal,
                        null, "", "", "");

                    _powerSavingModeToolTip.TipButton.MenuEnabled = true;

                }

                return _powerSavingModeToolTip;
            }

            set => SetProperty(ref _powerSavingModeToolTip, value);
        }

        public bool EnableAllItem
        {
            get => _enableAllItem;
            set => SetProperty(ref _enableAllItem, value);

        }
        private bool _enableAllItem = true;

        #endregion

        #region Constructors

        public PowerSavingControlViewModel(AccessoryPowerControlModel model)
        { 
            _model = model;
        }

        #endregion

        #region Public Methods

        public void InitialPowerSavingModeState()
        {
            // The load result is ignored, so a failed load still goes on to derive the switch from
            // CurrentDeviceInfo.
            _model.LoadMouseSettingFromReg();
            UpdatePowerSavingUIStatus();
        }

        public void UpdatePowerSavingUIStatus()
        {
            // The switch shows On only when both flags are true. If just one is true, it is set to
            // Off, and the setter then writes both flags as false to the device.
            if (_model.CurrentDeviceInfo._ledBatteryIndicate && _model.CurrentDeviceInfo._mouseMoveOffLight)
            {
                PowerSavingModeState = OnOffSwitch.On;
                return;
            }

            PowerSavingModeState = OnOffSwitch.Off;
        }

        #endregion

        #region Private Methods

        private void SetPowerSavingStatus(OnOffSwitch status)
        {
            bool newValue = OnOffSwitch.On == status ? true : false;
            //Ignore same value
            if (_model.CurrentDeviceInfo._mouseMoveOffLight == newValue && 
                _model.CurrentDeviceInfo._ledBatteryIndicate == newValue)
            {
                return;
            }

            _model.CurrentDeviceInfo._mouseMoveOffLight = newValue;
            _model.CurrentDeviceInfo._ledBatteryIndicate = newValue;

            // The store-to-flash flag is true only for the default profile; other profiles get a
            // device write only.
            _model.SetMouseSettingToDevice(ProfileService.ProfileManager.Instance.CurrentProfile.IsDefault);

            // Published whether or not the device write succeeded.
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
        }

        #endregion
       
    }
}
