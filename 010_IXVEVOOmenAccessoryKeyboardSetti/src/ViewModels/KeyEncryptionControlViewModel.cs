/*
 * Holds the key encryption switch for one keyboard page. Each assignment to the state stores it as
 * the shared model's cached key encryption value and then publishes an event that leads the base
 * view model to re-evaluate the Apply and Discard buttons. The starting value is loaded with
 * LoadSettingsFromReg and falls back to the factory value when that call returns false.
 */
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels
{
    public class KeyEncryptionControlViewModel : BindableBase
    {
        OnOffSwitch _keyEncryptionState;
        public OnOffSwitch KeyEncryptionState
        {
            get
            {
                return _keyEncryptionState;
            }

            set
            {
                SetProperty(ref _keyEncryptionState, value);
                // The setter ignores whether SetProperty saw a change, so every assignment still
                // updates the cache and publishes the event.
                _model.CachedKeyEncryptionState = value;
                PublishCommonButtonData();
            }
        }

        TooltipControlViewModel _keyEncryptionToolTip;
        public TooltipControlViewModel KeyEncryptionToolTip
        {
            get
            {
                // The tooltip is created lazily the first time it is read, and its tip button is
                // enabled.
                if (_keyEncryptionToolTip == null)
                {
                    _keyEncryptionToolTip = new TooltipControlViewModel(Resources.Text_KeyEncryptionTip, PopMsgType.Normal, null, "", "");
                    _keyEncryptionToolTip.TipButton.MenuEnabled = true;
                }
                return _keyEncryptionToolTip;
            }
            set
            {
                SetProperty(ref _keyEncryptionToolTip, value);
            }
        }

        private AccessoryKeyboardSettingControlModel _model;
        public KeyEncryptionControlViewModel(AccessoryKeyboardSettingControlModel model)
        {
            _model = model;
        }

        public void InitialKeyEncryptionState()
        {
            if (!_model.LoadSettingsFromReg(SettingTypes.KeyEncryption))
            {
                _model.LoadSettingsFactoryValue(SettingTypes.KeyEncryption);
            }
            // Showing the applied value makes cached match applied, so this setting leaves Apply
            // and Discard disabled right after initialization.
            UpdateKeyEncryptionState(_model.AppliedKeyEncryptionState);
        }

        public void UpdateKeyEncryptionState(OnOffSwitch state)
        {
            KeyEncryptionState = state;
        }
        private void PublishCommonButtonData() // Update accessory EventData
        {
            // The event is tagged with _model.Type, so a page for another keyboard type ignores
            // it.
            var data = new EventData()
            {
                AccessoryType = _model.Type,
                EventType = Enums.EventType.UpdateCommonButtonEnabledStatus
            };

            OmenPubSubEventBase<AccessoryKeyboardSettingEvent, EventData>.Instance.Publish(data);
        }
    }
}
