/*
 * Keeps two keyboard settings, game mode and key encryption, each as an applied value (last loaded
 * or written) and a cached value (the pending selection). Values are loaded from the settings
 * store or from per-type factory defaults, and both paths set both copies. Applying sends a key
 * status map to the device through the lazily built helper, then copies cached into applied and
 * persists each key that was in the map, with an optional flash store afterward. Reset sets the
 * cached values to factory defaults and runs the same apply path. Derived classes supply Type,
 * which selects the storage, helper and factory entries.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard;
using IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FactorySettings = IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard.FactorySettings;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;
using StoreToFlashBitmap = Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.StoreToFlashBitmap;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Models
{
    // This class handles settings feature's data and settings.
    public class AccessoryKeyboardSettingControlModel
    {
        /// <summary>
        /// Set by the view model after its first setup, so that setup runs once per model instance.
        /// </summary>
        protected bool _isInitialized;
        protected SettingStorageModel _storage;
        protected DeviceSettingHelper _hidCommandModel;
        protected OnOffSwitch _appliedKeyEncryptionState;
        protected OnOffSwitch _cachedKeyEncryptionState;
        /// <summary>
        /// Game mode starts ON in both copies until a load or factory value replaces it; key
        /// encryption starts at the enum's default value.
        /// </summary>
        protected OnOffSwitch _appliedGameMode = OnOffSwitch.ON;
        protected OnOffSwitch _cachedGameMode = OnOffSwitch.ON;
        public bool IsInitialized
        {
            get { return this._isInitialized; }
            set { this._isInitialized = value; }
        }

        #region Abstract Property
        public  virtual string GaModuleName { get; }

        /// <summary>
        /// The base returns the enum default; derived classes override it, and it keys factory
        /// lookups, storage and the device helper.
        /// </summary>
        public virtual AccessoryType Type { get;  }

        public virtual SettingStorageModel Storage
        {
            get 
            {
                // Built on first access with the Type at that moment, so Type must already be
                // overridden; the stored instance keeps that type afterward.
                _storage ??= new SettingStorageModel(this.Type);
                return _storage;
            }
        }
        public DeviceSettingHelper HidCommandModel
        {
            get
            {
                // Created once on first use and bound to Type in the same way as Storage.
                _hidCommandModel ??= new DeviceSettingHelper(this.Type);
                return _hidCommandModel;
            }
        }

        public virtual OnOffSwitch AppliedKeyEncryptionState
        {
            get
            {
                return _appliedKeyEncryptionState;
            }
            set
            {
                _appliedKeyEncryptionState = value;
            }
        }

        public virtual OnOffSwitch CachedKeyEncryptionState
        {
            get
            {
                return _cachedKeyEncryptionState;
            }
            set
            {
                _cachedKeyEncryptionState = value;
            }
        }
        public virtual OnOffSwitch AppliedGameMode
        {
            get
            {
                return _appliedGameMode;

            }
            set
            {
                _appliedGameMode = value;
            }
        }

        public virtual OnOffSwitch CachedGameMode
        {
            get
            {
                return _cachedGameMode;
            }
            set
            {
                _cachedGameMode = value;
            }
        }
        #endregion

        #region Stogare Access
        private void SaveSettingsToReg(SettingTypes type, object data)
        {
            Storage.SaveFeaturesStateValue(type, data);
        }

        /// <summary>
        /// Returns false when nothing is stored or the text fails to parse, leaving both copies
        /// unchanged. For example, a stored "ON" for GameMode sets applied and cached game mode to
        /// ON and returns true. Setting types other than the two handled ones still return true
        /// when a value exists.
        /// </summary>
        public bool LoadSettingsFromReg(SettingTypes type)
        {
            try
            {
                string settingStorageValue = Storage.GetFeaturesStateValue(type);
                if (settingStorageValue != null)
                {
                    switch (type)
                    {
                        case SettingTypes.KeyEncryption:
                            OnOffSwitch keyEncryptionSetting = (OnOffSwitch)Enum.Parse(typeof(OnOffSwitch), settingStorageValue);
                            this.AppliedKeyEncryptionState = keyEncryptionSetting;
                            this.CachedKeyEncryptionState = keyEncryptionSetting;
                            break;
                        case SettingTypes.GameMode:
                            OnOffSwitch gameModeSetting = (OnOffSwitch)Enum.Parse(typeof(OnOffSwitch), settingStorageValue);
                            this.AppliedGameMode = gameModeSetting;
                            this.CachedGameMode = gameModeSetting;
                            break;
                        default:
                            break;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            { 
                return false;
            }
        }


        /// <summary>
        /// Overwrites both copies with this Type's factory value and persists it. Unhandled setting
        /// types are ignored.
        /// </summary>
        public void LoadSettingsFactoryValue(SettingTypes options)
        {
            switch (options)
            {
                case SettingTypes.KeyEncryption:
                    AppliedKeyEncryptionState = FactorySettings.KeyEncryption[Type];
                    CachedKeyEncryptionState = FactorySettings.KeyEncryption[Type];
                    SaveSettingsToReg(SettingTypes.KeyEncryption, AppliedKeyEncryptionState);
                    break;
                case SettingTypes.GameMode:
                    AppliedGameMode = FactorySettings.GameMode[Type];
                    CachedGameMode = FactorySettings.GameMode[Type];
                    SaveSettingsToReg(SettingTypes.GameMode, AppliedGameMode);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Settings Change Event Callbacks
        /// <summary>
        /// Does nothing for a null or empty map, and then skips the flash store as well. The device
        /// write comes first, so if it throws, no applied value changes and nothing is persisted.
        /// The map values are only sent to the device. Applied state is copied from the cached
        /// values for each listed key, and unknown keys are skipped.
        /// </summary>
        public async Task DoSettingsFeatureApply(Dictionary<KeyboardStatusType, CommonToggleEnum> keyStatus, bool storeFlash)
        {
            if (keyStatus != null && keyStatus.Count > 0)
            {
                await HidCommandModel.WriteKeyboardKeyToDevice(keyStatus);

                foreach (var status in keyStatus)
                {
                    switch (status.Key)
                    {
                        case KeyboardStatusType.KEY_KEYBOARD_GAME_MODE:
                            AppliedGameMode = CachedGameMode;
                            SaveSettingsToReg(SettingTypes.GameMode, CachedGameMode);
                            break;
                        case KeyboardStatusType.KEY_ENABLE_ENCRYPTION_KEYBOARD_KEY:
                            AppliedKeyEncryptionState = CachedKeyEncryptionState;
                            SaveSettingsToReg(SettingTypes.KeyEncryption, CachedKeyEncryptionState);
                            break;
                        default:
                            break;
                    }
                }
                // Flash storing happens only after the device write and the persistence of the
                // applied values.
                if (storeFlash)
                {
                    // Winston passes null to the flash store, and other types pass only
                    // SET_KEYBOARD_KEY_STATUS.
                    if (Type == AccessoryType.Keyboard_Winston)
                    {
                        await HidCommandModel.StoreDeviceSettingsToFlash(null);
                    }
                    else
                    {
                        await HidCommandModel.StoreDeviceSettingsToFlash(new List<StoreToFlashBitmap>() { StoreToFlashBitmap.SET_KEYBOARD_KEY_STATUS });
                    }
                }
            }
        }
        #endregion
        #region Reset Settings
        /// <summary>
        /// Cached values are set before applying, so the apply loop copies the factory values into
        /// applied state and storage. The apply task is started but not awaited, so this returns
        /// before the device write and persistence complete.
        /// </summary>
        public void DoResetSettingsToDefault(Dictionary<KeyboardStatusType, CommonToggleEnum> keyStatus, bool storeFlash)
        {
            CachedGameMode = FactorySettings.GameMode[Type];
            CachedKeyEncryptionState = FactorySettings.KeyEncryption[Type];
            DoSettingsFeatureApply(keyStatus, storeFlash).ConfigureAwait(false);
        }
        #endregion

        #region Settings Apply State

        /// <summary>
        /// Changes only the applied copy and leaves the cached value and storage alone, so a later
        /// apply compares the cached value against this one.
        /// </summary>
        public void UpdateAppliedState(SettingTypes type, OnOffSwitch state)
        {
            switch (type)
            {
                case SettingTypes.KeyEncryption:
                    AppliedKeyEncryptionState = state;
                    break;
                case SettingTypes.GameMode:
                    AppliedGameMode = state;
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
