/*
 * Drives the Winston keyboard settings page. The first navigation builds key encryption and game
 * mode child view models that share one model, and later navigations reuse them. Apply compares
 * applied and cached values and, on any difference, sends both keys to the model. Reset sends
 * statuses derived from the factory values and lets the model reset its cached values. Both paths
 * start model tasks without awaiting them and then call the base action.
 */
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels
{
    public class WinstonSettingControlViewModel : BaseMainViewModel
    {
        public WinstonSettingControlViewModel(IRegionManager regionManager) : base()
        {
            this._regionManager = regionManager;
            this._model = new WinstonSettingControlModel();
        }
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // IsInitialized lives on the model, which this view model creates once, so setup runs
            // once for this view model's lifetime.
            if (!this._model.IsInitialized)
            {
                this.Initialize();
                this._model.IsInitialized = true;
            }
            this.LogInfo("[WinstonSetting] OnNavigatedTo: Entering module...");
            base.OnNavigatedTo(navigationContext);
        }
        public override void Initialize()
        {
            this.KeyEncryptionControlDataContext = new KeyEncryptionControlViewModel(this._model);
            this.GameModeControlDataContext = new GameModeControlViewModel(this._model);

            base.Initialize();
        }
        public override void ModuleOnNavigatedInit()
        {
            // The null checks cover a call made before Initialize has created the children.
            if (KeyEncryptionControlDataContext != null)
            {
                KeyEncryptionControlDataContext.InitialKeyEncryptionState();
            }
            if (GameModeControlDataContext != null)
            {
                GameModeControlDataContext.InitialGameModeState();
            }

            base.ModuleOnNavigatedInit();
        }
        public override void DoApplyAction(bool storeFlash)
        {
            bool isChangedSettings = false;

            // Either difference triggers an apply that sends both keys, so the unchanged one is
            // also rewritten and persisted.
            if (_model.AppliedGameMode != _model.CachedGameMode || _model.AppliedKeyEncryptionState != _model.CachedKeyEncryptionState)
            {
                isChangedSettings = true;
            }

            if (isChangedSettings)
            {
                // Game mode ON maps to DISABLE while key encryption ON maps to ENABLE, so the two
                // keys use opposite polarity. For example, cached game mode ON and encryption OFF
                // send DISABLE for both keys.
                Dictionary<KeyboardStatusType, CommonToggleEnum> keyStatus = new Dictionary<KeyboardStatusType, CommonToggleEnum>
                {
                    {KeyboardStatusType.KEY_KEYBOARD_GAME_MODE, _model.CachedGameMode == OnOffSwitch.ON ? CommonToggleEnum.DISABLE : CommonToggleEnum.ENABLE},
                    {KeyboardStatusType.KEY_ENABLE_ENCRYPTION_KEYBOARD_KEY, _model.CachedKeyEncryptionState == OnOffSwitch.ON ? CommonToggleEnum.ENABLE : CommonToggleEnum.DISABLE}
                };
                _model.DoSettingsFeatureApply(keyStatus, storeFlash).ConfigureAwait(false);
            }

            base.DoApplyAction(storeFlash);
        }
        public override void DoResetToDefaultAction(bool storeFlash)
        {
            // Uses the same mapping as apply, here on the factory values, which matches the cached
            // values the model sets before applying.
            Dictionary<KeyboardStatusType, CommonToggleEnum> keyStatus = new Dictionary<KeyboardStatusType, CommonToggleEnum>
            {
                {KeyboardStatusType.KEY_KEYBOARD_GAME_MODE, IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard.FactorySettings.GameMode[_model.Type] == OnOffSwitch.ON ? CommonToggleEnum.DISABLE : CommonToggleEnum.ENABLE},
                {KeyboardStatusType.KEY_ENABLE_ENCRYPTION_KEYBOARD_KEY, IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard.FactorySettings.KeyEncryption[_model.Type] == OnOffSwitch.ON ? CommonToggleEnum.ENABLE : CommonToggleEnum.DISABLE}
            };

            _model.DoResetSettingsToDefault(keyStatus, storeFlash);
            base.DoResetToDefaultAction(storeFlash);
        }
    }
}
