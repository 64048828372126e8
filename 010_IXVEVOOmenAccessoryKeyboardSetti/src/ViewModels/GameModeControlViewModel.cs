/*
 * Holds the game mode switch for one keyboard page. Setting the state writes it into the shared
 * model's cached game mode and publishes an event, which makes the base view model recompute the
 * Apply and Discard buttons. The initial state comes from LoadSettingsFromReg, or from the factory
 * value when that load returns false.
 */
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels
{
    public class GameModeControlViewModel : BindableBase
    {
        OnOffSwitch _gameModeState;
        public OnOffSwitch GameModeState
        {
            get
            {
                return _gameModeState;
            }

            set
            {
                SetProperty(ref _gameModeState, value);
                // The cached value is written and the event is published on every assignment, even
                // when SetProperty finds the value unchanged.
                _model.CachedGameMode = value;
                PublishCommonButtonData();
            }
        }

        TooltipControlViewModel _gameModeToolTip;
        public TooltipControlViewModel GameModeToolTip
        {
            get
            {
                // The tooltip is built on first access, with its tip button enabled.
                if (_gameModeToolTip == null)
                {
                    _gameModeToolTip = new TooltipControlViewModel(Resources.Text_OmenKeyOptionsToolTipInfo, PopMsgType.Normal, null, "", "");
                    _gameModeToolTip.TipButton.MenuEnabled = true;
                }
                return _gameModeToolTip;
            }
            set
            {
                SetProperty(ref _gameModeToolTip, value);
            }
        }

        private AccessoryKeyboardSettingControlModel _model;
        public GameModeControlViewModel(AccessoryKeyboardSettingControlModel model)
        {
            _model = model;
        }

        public void InitialGameModeState()
        {
            if (!_model.LoadSettingsFromReg(SettingTypes.GameMode))
            {
                _model.LoadSettingsFactoryValue(SettingTypes.GameMode);
            }
            // The displayed state is the applied value, so after loading, cached equals applied
            // and the game mode setting enables neither Apply nor Discard.
            UpdateGameModeState(_model.AppliedGameMode);
        }

        public void UpdateGameModeState(OnOffSwitch state)
        {
            GameModeState = state;
        }

        private void PublishCommonButtonData() // Update accessory EventData
        {
            // The event carries the model's keyboard type, so only the page for that type reacts.
            var data = new EventData()
            {
                AccessoryType = _model.Type,
                EventType = Enums.EventType.UpdateCommonButtonEnabledStatus
            };

            OmenPubSubEventBase<AccessoryKeyboardSettingEvent, EventData>.Instance.Publish(data);
        }
    }
}
