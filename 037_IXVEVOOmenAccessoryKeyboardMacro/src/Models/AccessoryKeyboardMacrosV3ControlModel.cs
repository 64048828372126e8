/*
 * Keeps a macro keyboard's button layout, Omen key option and macro list in step across storage
 * and the device. Subclasses supply the device Type and the button tables. Storage and the HID
 * command model are created on first use from that Type. Apply methods write to the device first,
 * can then commit to flash, and finally update storage.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Structure;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common;
using static IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models
{
    /// <summary>
    /// Each virtual getter without a body here returns null or the enum default unless a subclass
    /// overrides it. Type must be overridden before Storage or HidCommandModel is first read,
    /// because both are built from its value at that moment.
    /// </summary>
    public class AccessoryKeyboardMacrosV3ControlModel
    {
        protected bool _isInitialized = false;
        /// <summary>
        /// This class only stores this flag and never reads or sets it.
        /// </summary>
        public bool IsInitialized { get { return _isInitialized; } set { _isInitialized = value; } }
        public virtual string ControlName { get; }
        public virtual string GaModuleName { get; }
        protected Dictionary<AccessoryMacroPhysicalButton, KeyPosition> _allButtonCollectionPos;
        public virtual Dictionary<AccessoryMacroPhysicalButton, KeyPosition> AllButtonCollectionPos { get; }
        protected KeyStyleData _buttonStyleData;
        public virtual KeyStyleData ButtonStyleData { get; }
        protected List<AccessoryMacroType> _supportModesParameter;
        public virtual List<AccessoryMacroType> SupportModesParameter { get; }
        public virtual AccessoryType Type { get; }
        protected Dictionary<AccessoryMacroPhysicalButton, MKey> _allButtonCollectionType;
        public virtual Dictionary<AccessoryMacroPhysicalButton, MKey> AllButtonCollectionType { get; }
        protected Dictionary<AccessoryMacroPhysicalButton, string> _allButtonCollectionShowName;
        public virtual Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionShowName { get; }
        public virtual List<AccessoryMacroPhysicalButton> AllButtonCollection { get; }
        protected Dictionary<AccessoryMacroPhysicalButton, double> _warningMessagePopupShift;
        public virtual Dictionary<AccessoryMacroPhysicalButton, double> WarningMessagePopupShift { get; }

        protected IAccessoryMacroItemStorageModel _storage;
        /// <summary>
        /// Built once on first access and reused afterwards, so a Type that changed later would not
        /// reach the existing instance.
        /// </summary>
        public virtual IAccessoryMacroItemStorageModel Storage { get 
            { 
                if (_storage == null)
                {
                    _storage = new AccessoryMacroItemStorageModel("AccMacrosV2", Type);
                }
                return _storage;
            } }
        protected AccessoryMacroHIDCommandModelV2 _hidCommandModel;
        public AccessoryMacroHIDCommandModelV2 HidCommandModel
        {
            get
            {
                if (_hidCommandModel == null)
                {
                    _hidCommandModel = new AccessoryMacroHIDCommandModelV2(Type);
                }
                return _hidCommandModel;
            }
        }
        /// <summary>
        /// AppliedOmenKeyOption and CachedOmenKeyOption are set together on load and on factory
        /// reset, but DoOmenKeyApply reads and persists only the cached one.
        /// </summary>
        protected OmenKeyOptions _appliedOmenKeyOption;
        public virtual OmenKeyOptions AppliedOmenKeyOption { 
            get
            {
                return _appliedOmenKeyOption;
            }
            set
            {
                _appliedOmenKeyOption = value;
            }
        }
        protected OmenKeyOptions _cachedOmenKeyOption;
        public virtual OmenKeyOptions CachedOmenKeyOption
        {
            get
            {
                return _cachedOmenKeyOption;
            }
            set
            {
                _cachedOmenKeyOption = value;
            }
        }

        private void SaveSettingsToReg(MacroSettings type, object data)
        {
            Storage.SaveFeaturesStateValue(type, data);
        }
        /// <summary>
        /// Returns true whenever storage holds a value for the setting, but only OmenKey is parsed
        /// into properties. Any exception, such as a stored name that is not an OmenKeyOptions
        /// member, is swallowed and gives false. Enum.Parse throws before either property is
        /// assigned, so both keep their earlier values.
        /// </summary>
        public bool LoadSettingsFromReg(MacroSettings type)
        {
            try
            {
                var val = Storage.GetFeaturesStateValue(type);
                if (val != null)
                {
                    if (type == MacroSettings.OmenKey)
                    {
                        var option = (OmenKeyOptions)Enum.Parse(typeof(OmenKeyOptions), val);
                        AppliedOmenKeyOption = option;
                        CachedOmenKeyOption = option;
                    }
                    return true;
                }
            }
            catch { }
            return false;
        }
        public void LoadSettingsFactoryValue(MacroSettings options)
        {
            if (options == MacroSettings.OmenKey)
            {
                // Each property gets its own JsonClone, so editing the cached option cannot change
                // the applied one or the shared factory entry.
                AppliedOmenKeyOption = FactorySettings.OmenKeyOption[Type].JsonClone();
                CachedOmenKeyOption = FactorySettings.OmenKeyOption[Type].JsonClone();
                //write this to reg for first init
                SaveSettingsToReg(MacroSettings.OmenKey, AppliedOmenKeyOption);
            }
        }
        /// <summary>
        /// Equality is by serialized JSON, so item order and every serialized property count. Two
        /// null lists both give "null" and compare equal.
        /// </summary>
        public bool CompareMacroProfileList(ObservableCollection<AccessoryMacroItem> list1, ObservableCollection<AccessoryMacroItem> list2)
        {
            string json1 = JsonConvert.SerializeObject(list1);
            string json2 = JsonConvert.SerializeObject(list2);

            bool isSame = false;

            if (json1 == json2)
            {
                isSame = true;
            }
            return isSame;
        }

        public async Task DoOmenKeyApply(bool storeFlash)
        {
            // The device is written before storage, so a failed device write throws before storage
            // is changed.
            await HidCommandModel.WriteOmenKeyToDevice(CachedOmenKeyOption);
            if (storeFlash)
            {
                await HidCommandModel.StoreOmenKeyToFlash();
            }
            SaveSettingsToReg(MacroSettings.OmenKey, CachedOmenKeyOption);
        }

        /// <summary>
        /// Writes and stores every current item and gathers the button names they use. Saved items
        /// whose Guid is missing from the current list are then deleted. Every button no item names
        /// is reset on the device and in the applied table. Flash and presets follow. For example,
        /// if the items apply only "P1" and "P3", the remaining buttons are reset.
        /// </summary>
        public async Task DoAllMacroKeyApply(ObservableCollection<AccessoryMacroItem> macroListAll, ObservableCollection<AccessoryMacroItem> macroListAllBackup, bool storeFlash)
        {
            var AppliedButtons = new List<string>();

            foreach (var item in macroListAll)
            {
                if (item.AppliedButtons != null && item.AppliedButtons.Count > 0)
                {
                    foreach (var button in item.AppliedButtons)
                    {
                        AppliedButtons.Add(button);
                    }
                }
                await HidCommandModel.WriteAsync(item).ConfigureAwait(false);
                await Storage.SaveMacroItemAsync(item).ConfigureAwait(false);
            }


            foreach (var item in macroListAllBackup)
            {
                // Guids are matched by their string form, and a backup item is removed only when
                // no current item shares it.
                if (macroListAll.Where(x => x.Guid.ToString().Equals(item.Guid.ToString())).FirstOrDefault() == null)
                {
                    await Storage.DeleteMacroItemAsync(item).ConfigureAwait(false);
                }
            }

            foreach (var key in AllButtonCollection)
            {
                var button_string = key.ToString();
                // Applied buttons are held as strings, so each enum button is turned into its
                // ToString name and compared by exact text.
                if (AppliedButtons.Where(x => x.Equals(button_string)).FirstOrDefault() != null)
                {
                    continue;
                }
                AccessoryMacroPhysicalButton buttonIndex = default(AccessoryMacroPhysicalButton);

                if(!Enum.TryParse(button_string, out buttonIndex))
                {
                    continue;
                }
                var index = MacroHardwareIndexTable[Type][buttonIndex];
                await HidCommandModel.SetKeyToDefault(index).ConfigureAwait(false);
                Storage.AppliedButtonHelper.DeleteAppliedButton(buttonIndex);
            }
            Storage.AppliedButtonHelper.ReloadAppliedTable();

            if (storeFlash)
            {
                // When committing, every button is stored to flash, including the ones just reset
                // to default.
                foreach (var key in AllButtonCollection)
                {
                    var index = MacroHardwareIndexTable[Type][key];
                    await HidCommandModel.StoreMacroToFlash(index).ConfigureAwait(false);
                }
            }

            // The applied table is reloaded again only when the preset step reports a change.
            if (await AddOrUpdatePresetAsync(macroListAll))
            {
                Storage.AppliedButtonHelper.ReloadAppliedTable();
            }
        }

        public async Task<bool> AddOrUpdatePresetAsync(ObservableCollection<AccessoryMacroItem> macroListAll)
        {
            var isChange = false;

            // Results are ORed together, so a change from any step makes the method return true.
            isChange |= await AccessoryMacroHelper.AddOrUpdatePresetAsync(macroListAll, Storage, Type);

            // For Taranis, MuteMicrophone and AudioMacro presets are also taken out of the passed
            // list.
            if (AccessoryType.Taranis == Type)
            {
                isChange |= AccessoryMacroHelper.RemovePresets(macroListAll, AccessoryMacroType.MuteMicrophone);

                isChange |= AccessoryMacroHelper.RemovePresets(macroListAll, AccessoryMacroType.AudioMacro);
            }

            return isChange;
        }

        public void DoResetMacroToDefault(bool storeFlash)
        {
            // The applied table is cleared and reloaded before any device command is issued.
            Storage.AppliedButtonHelper.DeleteAllAppliedButtons();
            Storage.AppliedButtonHelper.ReloadAppliedTable();

            if (storeFlash)
            {
                // With storeFlash the whole device is restored in one command; otherwise each
                // button is reset one at a time.
                HidCommandModel.RestoreDeviceToDefault().ConfigureAwait(false);
            }
            else
            {
                foreach (var key in AllButtonCollection)
                {
                    var index = MacroHardwareIndexTable[Type][key];
                    HidCommandModel.SetKeyToDefault(index).ConfigureAwait(false);
                }
            }
        }
        public void DoResetOmenKeyToDefault(bool storeFlash)
        {
            // Saves the factory option to storage and sends it to the device only when storeFlash
            // is false. AppliedOmenKeyOption and CachedOmenKeyOption are left unchanged.
            SaveSettingsToReg(MacroSettings.OmenKey, FactorySettings.OmenKeyOption[Type]);
            if (!storeFlash)
            {
                HidCommandModel.WriteOmenKeyToDevice(FactorySettings.OmenKeyOption[Type]).ConfigureAwait(false);
            }
        }

    }
}
