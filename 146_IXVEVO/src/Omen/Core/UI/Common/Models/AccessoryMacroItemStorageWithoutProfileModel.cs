/*
 * Stores accessory macros in a registry key per module, with one subkey per macro named by its
 * GUID that holds Name, Type and JSON MacroKeyData. The buttons each macro is applied to are kept
 * apart, through AppliedButtonHelper. Loading reads every subkey and attaches the applied buttons
 * for the current device type. Until an "IsMigrated" flag is stored, each load also migrates
 * gzip-compressed older entries by rewriting them through SaveMacroItemAsync. Deletes and saves of
 * non-preset macros publish MacroDeletedEvent or MacroChangedEvent with the module name joined to
 * the GUID. Tutorial flags and the Omen key option are kept beside the macros, under a device-type
 * path when the constructor built one.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// Manangement macro data
    /// </summary>
    public class AccessoryMacroItemStorageWithoutProfileModel : IAccessoryMacroItemStorageModel
    {
        /// <summary>
        /// Used as the prefix of every log message written by this class.
        /// </summary>
        private readonly static string ClassName = typeof(AccessoryMacroItemStorageWithoutProfileModel).Name;
        /// <summary>
        /// Filters the applied buttons that GetAllMacroItemsAsync attaches, and is passed to
        /// AppliedButtonHelper.
        /// </summary>
        private AccessoryType DeviceType;
        private IStorage _globalMacroStorage;
        /// <summary>
        /// Registry storage of the macro items
        /// </summary>
        private IStorage GlobalMacroStorage
        {
            get
            {
                // Created on first use at AccMacroFullPath, which the constructor sets before any
                // member can reach this property.
                if (_globalMacroStorage == null)
                {
                    _globalMacroStorage = new RegistryStorage(AccMacroFullPath);
                }
                return _globalMacroStorage;
            }
        }

        /// <summary>
        /// Once this is true it is never read from storage again, so a finished migration costs no
        /// further registry reads.
        /// </summary>
        private bool _isMigrated = false;

        private bool ShouldMigrate
        {
            get
            {
                if (!_isMigrated)
                    bool.TryParse(GlobalMacroStorage.GetValue("IsMigrated") as string, out _isMigrated);
                return !_isMigrated;
            }
        }

        /// <summary>
        /// AccMacroFullPath holds the macros and AccModuleName is the raw root name. ModuleRootPath
        /// stays empty for the unknown device types, and the tutorial and feature methods test it
        /// to pick their key.
        /// </summary>
        private string AccMacroFullPath = string.Empty;
        private string AccModuleName = string.Empty;
        private string ModuleRootPath = string.Empty;


        private AccessoryMacro.MacroItemHelper.AppliedButtonHelper _appliedButtonHelper = null;
        public AccessoryMacro.MacroItemHelper.AppliedButtonHelper AppliedButtonHelper
        {
            get
            {
                if (_appliedButtonHelper == null)
                {
                    // Built once with the device type, the module name and a true flag, and shared
                    // by load, save, delete and migration.
                    _appliedButtonHelper = new AccessoryMacro.MacroItemHelper.AppliedButtonHelper(DeviceType, AccModuleName, true);
                }
                return _appliedButtonHelper;
            }
        }


        public AccessoryMacroItemStorageWithoutProfileModel(string macroRootPath, AccessoryType devicetype)
        {
            AccModuleName = macroRootPath;
            DeviceType = devicetype;
            // For example, a root of "Foo" gives the fixed SOFTWARE base path followed by "\Foo".
            AccMacroFullPath = Path.Combine("SOFTWARE\\IXVEVO\\OMEN Ally", macroRootPath);

            // The four Unknown types get no device path, so the settings methods fall back to the
            // module key.
            if ((devicetype != AccessoryType.Unknown)
                        && (devicetype != AccessoryType.UnknownKeyboard)
                        && (devicetype != AccessoryType.UnknownMouse)
                        && (devicetype != AccessoryType.UnknownHeadSet))
            {
                // For a device type whose name is Foo, this gives "Foo\Macro".
                ModuleRootPath = $"{devicetype}{"\\"}Macro";
            }
        }

        public async Task<bool> DeleteMacroItemAsync(AccessoryMacroItem item)
        {
            return await Task.Run(() =>
            {
                var ret = false;
                try
                {
                    var key = item.Guid;
                    // The GUID is the subkey name, so deleting it removes the macro's Name, Type
                    // and data together.
                    GlobalMacroStorage.DeleteSubKey(key);
                    // If a later step throws, the method returns false even though the subkey is
                    // already gone and the event has been sent.
                    OmenPubSubEventBase<MacroDeletedEvent, string>.Instance.Publish(Path.Combine(AccModuleName, key));

                    // Buttons still bound to the deleted GUID are removed so that none points at a
                    // missing macro.
                    var appliedButtons = AppliedButtonHelper.GetAppliedButtonsByGUID(key);
                    foreach (var btn in appliedButtons)
                        AppliedButtonHelper.DeleteAppliedButton(btn);

                    ret = true;
                }
                catch (System.Exception ex)
                {
                    this.LogError(ClassName + "::DeleteMacroItemAsync [" + ex.ToString() + "]", "DeleteMacroItemAsync");
                }
                return ret;
            });
        }

        public async Task<ObservableCollection<AccessoryMacroItem>> GetAllMacroItemsAsync()
        {
            return await Task.Run(() =>
            {
                // Keyed by subkey name so that migration can skip GUIDs this pass already loaded.
                var macroItemTable = new Dictionary<string, AccessoryMacroItem>();
                var subKeyNames = GlobalMacroStorage.GetSubKeyNames();
                foreach (var key in subKeyNames)
                {
                    AccessoryMacroItem tempMacroItem = null;
                    // Subkeys with no Name value, or that fail to load, return false and are left
                    // out.
                    if (GetMacroItemByGUID(key, out tempMacroItem))
                    {
                        if (tempMacroItem != null)
                            macroItemTable.Add(key, tempMacroItem);
                        // Only buttons for this device type are attached, turned into strings for
                        // the UI.
                        var list = AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(key, DeviceType, true);
                        tempMacroItem.AppliedButtons = new ObservableCollection<string>(list.ConvertAll(x => x.ToString()));
                    }
                }

                // Migration runs after the regular pass. A failure is only logged, and the items
                // loaded so far are still returned.
                if (ShouldMigrate && !MigrateMacrosbyProfile(ref macroItemTable))
                    this.LogError(ClassName + "::MigrateMacrosbyProfile [fail]", "GetAllMacroItemsAsync");

                return new ObservableCollection<AccessoryMacroItem>(new List<AccessoryMacroItem>(macroItemTable.Values));
            });
        }

        /// <summary>
        /// Each subkey is scanned for gzip-compressed data. The old subkey is rewritten through
        /// SaveMacroItemAsync, and "IsMigrated" is set only when every item migrated; failed items
        /// keep their old data and are retried on the next load.
        /// </summary>
        private bool MigrateMacrosbyProfile(ref Dictionary<string, AccessoryMacroItem> macroItemTable)
        {
            var res = true;
            // Subkey names are read again, so entries that failed to load in the first pass are
            // still checked for old data.
            var registrySubKeyNames = GlobalMacroStorage.GetSubKeyNames();
            foreach (var key in registrySubKeyNames)
            {
                AccessoryMacroItem tempMacroItem = null;
                try
                {
                    // This value name begins with a space, so it is distinct from the
                    // "MacroKeyData" that SaveMacroItemAsync writes, and deleting it leaves the
                    // new data in place.
                    var strData = GlobalMacroStorage.GetValue(key, " MacroKeyData");
                    if (strData != null)
                    {
                        // If the value isn't binary, the cast gives null, the MemoryStream
                        // constructor throws, and the catch counts this item as failed.
                        tempMacroItem = JsonConvert.DeserializeObject<AccessoryMacroItem>(DecompressGzipBytes(strData as byte[]));

                        // Buttons from the old format are carried over before saving, so the save
                        // below stores them through the helper.
                        tempMacroItem.AppliedButtons = AppliedButtonHelper.MigrateMacroItem(tempMacroItem);

                        // Waits on Result because this method is synchronous. The save catches its
                        // own exceptions and reports them as false.
                        var ret = SaveMacroItemAsync(tempMacroItem, true);
                        if (!ret.Result)
                        {
                            this.LogError(ClassName + "::MigrateMacrosbyProfile [" + tempMacroItem.Guid + " Fail]", "MigrateMacrosbyProfile");
                            res = false;
                        }
                        else
                        {
                            // The old data is deleted only after the save succeeds, so a failed
                            // save leaves the macro in the old storage.
                            GlobalMacroStorage.DeleteValue(key, " MacroKeyData");
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    this.LogError(ClassName + "::MigrateMacrosbyProfile [" + ex.ToString() + "]", "MigrateMacrosbyProfile");
                    res = false;
                }

                // An item that was deserialized is still returned when its save failed, unless its
                // GUID was already loaded.
                if ((tempMacroItem != null) && !macroItemTable.ContainsKey(tempMacroItem.Guid))
                    macroItemTable.Add(tempMacroItem.Guid, tempMacroItem);
            }
            if (res)
                GlobalMacroStorage.SetValue("IsMigrated", true.ToString());
            return res;
        }

        public async Task<bool> SaveMacroItemAsync(AccessoryMacroItem item, bool saveAppliedButtons = true)
        {
            return await Task.Run(() =>
            {
                var ret = false;
                try
                {
                    var macItem = item.Clone() as AccessoryMacroItem;
                    string guid = macItem.Guid;
                    string name = macItem.Name;
                    string macroType = macItem.MacroType.ToString();
                    // With the flag set, the helper stores the buttons under the GUID before any
                    // macro value is written, so a throw here leaves the macro subkey untouched.
                    if (saveAppliedButtons)
                    {
                        var btnlist = AppliedButtonHelper.MigrateAppliedButtons(macItem);
                        AppliedButtonHelper.SaveAppliedButton(guid, btnlist);
                    }

                    GlobalMacroStorage.SetValue(guid, "Name", name);
                    GlobalMacroStorage.SetValue(guid, "Type", macroType);
                    // Buttons are emptied before serializing, so MacroKeyData never carries them.
                    // GetAllMacroItemsAsync re-attaches them from the helper.
                    macItem.AppliedButtons.Clear();
                    GlobalMacroStorage.SetValue(guid, "MacroKeyData", JsonConvert.SerializeObject(macItem));

                    // Preset macros are saved without raising the change event.
                    if (!(macItem.IsPresetMacro))
                        OmenPubSubEventBase<MacroChangedEvent, string>.Instance.Publish(Path.Combine(AccModuleName, guid));

                    ret = true;
                }
                catch (System.Exception ex)
                {
                    this.LogError(ClassName + "::SaveMacroItemAsync [" + ex.ToString() + "]", "SaveMacroItemAsync");
                }
                return ret;
            });
        }

        /// <summary>
        /// Get mouse tutorial finish state.
        /// </summary>
        public bool GetTutorialFinishState(AccessoryMacroFilter macroType)
        {
            try
            {
                var key = "FinishTutorialMouse";
                // Only the keyboard filter has its own key, and every other filter shares the
                // mouse key.
                if (macroType == AccessoryMacroFilter.Keyboard)
                {
                    key = "FinishTutorialKb";
                }
                IStorage registry = StorageFactory.CreateStorage();
                // A missing value casts to null and gives false. A stored value that isn't an int
                // makes the cast throw, and the catch also returns false.
                var value = string.Empty == ModuleRootPath ? (int?)registry.GetValue(AccModuleName, key) : (int?)registry.GetValue(ModuleRootPath, key); ;

                if (value.HasValue)
                {
                    // Any nonzero value counts as finished, matching the 1 or 0 that
                    // SaveTutorialFinishState writes.
                    return System.Convert.ToBoolean(value.Value);
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                this.LogError(ClassName + "::GetTutorialFinishState [" + ex.ToString() + "]", "GetTutorialFinishState");
                return false;
            }
        }

        /// <summary>
        /// Save mouse tutorial finish state.
        /// </summary>
        public bool SaveTutorialFinishState(AccessoryMacroFilter macroType, bool isFinish)
        {
            try
            {
                var key = "FinishTutorialMouse";
                if (macroType == AccessoryMacroFilter.Keyboard)
                {
                    key = "FinishTutorialKb";
                }
                IStorage registry = StorageFactory.CreateStorage();
                if (string.Empty == ModuleRootPath)
                    registry.SetValue(AccModuleName, key, System.Convert.ToInt32(isFinish));
                else
                    registry.SetValue(ModuleRootPath, key, System.Convert.ToInt32(isFinish));
            }
            catch (System.Exception ex)
            {
                this.LogError(ClassName + "::SaveTutorialFinishState [" + ex.ToString() + "]", "SaveTutorialFinishState");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get featured settings state representation.
        /// </summary>
        public string GetFeaturesStateValue(MacroSettings type)
        {
            try
            {
                // These settings use RegistryStorage at the macro path or the device path, while
                // the tutorial flags go through StorageFactory.
                IStorage registry = string.Empty == ModuleRootPath ? new RegistryStorage(AccMacroFullPath) : new RegistryStorage(ModuleRootPath);
                
                switch (type)
                {
                    // Only this setting is handled. Every other value returns null, just as an
                    // error does.
                    case MacroSettings.OmenKeyMacroSwitchKeys:
                        {
                            return (string)registry.GetValue("OmenKeyOptions");
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                this.LogError(ClassName + "::GetFeaturesStateValue [" + ex.ToString() + "]", "GetFeaturesStateValue");
                return null;
            }
            return null;
        }

        /// <summary>
        /// Save featured settings state value.
        /// </summary>
        /// <returns>Flag if it was saved successfully</returns>
        public bool SaveFeaturesStateValue(MacroSettings type, object value)
        {
            try
            {
                IStorage registry = string.Empty == ModuleRootPath ? new RegistryStorage(AccMacroFullPath) : new RegistryStorage(ModuleRootPath);
                switch (type)
                {
                    case MacroSettings.OmenKeyMacroSwitchKeys:
                        {
                            // The value must be a boxed OmenKeyOptions, otherwise the cast throws
                            // and false is returned. It is stored as the enum name. Other setting
                            // types return true without writing anything.
                            registry.SetValue("OmenKeyOptions", ((OmenKeyOptions)value).ToString());
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                this.LogError(ClassName + "::SaveFeaturesStateValue [" + ex.ToString() + "]", "SaveFeaturesStateValue");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The decompressed bytes are decoded as UTF-16 little-endian (Encoding.Unicode) to give
        /// the old JSON text.
        /// </summary>
        private static string DecompressGzipBytes(byte[] input)
        {
            using (var source = new MemoryStream(input))
            {
                using (var destination = new MemoryStream())
                {
                    // The gzip stream is disposed before ToArray reads the decompressed bytes.
                    using (var gzip = new GZipStream(source, CompressionMode.Decompress))
                    {
                        gzip.CopyTo(destination);
                    }
                    return Encoding.Unicode.GetString(destination.ToArray());
                }
            }
        }

        public bool GetMacroItemByGUID(string macroGUID, out AccessoryMacroItem output)
        {
            bool ret = false;
            output = null;
            AccessoryMacroItem MacItem = null;
            try
            {
                // Name serves as the presence check: without it, false is returned and output
                // stays null.
                var name = GlobalMacroStorage.GetValue(macroGUID, "Name")?.ToString();
                if (name == null)
                    return ret;
                var macData = GlobalMacroStorage.GetValue(macroGUID, "MacroKeyData");
                // Data that isn't a string leaves MacItem null. The comparison below then throws
                // and is caught, so false is returned with output null.
                if (macData is string)
                {
                    MacItem = JsonConvert.DeserializeObject<AccessoryMacroItem>(macData as string);
                }
                
                output = MacItem;

                // A mismatch in name or GUID is only logged, and the stored item is still returned
                // with true.
                if (output.Name != name || output.Guid != macroGUID)
                {
                    this.LogInfo(ClassName + "::GetMacroItemAsync  [Stored data has error : " + MacItem.Name + " vs " + name + ", " + MacItem.Guid + " vs " + macroGUID + "]"
                            , "GetMacroItemByGUID");
                }

                ret = true;
            }
            catch (System.Exception ex)
            {
                this.LogError(ClassName + "::GetMacroItemAsync [" + ex.ToString() + "]", "GetMacroItemByGUID");
            }
            return ret;
        }
    }
}
