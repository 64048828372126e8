/*
 * Stores and loads one accessory module's macros under a registry key built from the module name,
 * and keeps each macro's applied-button assignments in step through AppliedButtonHelper.
 * GetAllMacroItemsAsync reads every macro subkey and attaches its applied buttons. Until a
 * migration flag is set, it also pulls gzip-compressed macros from the older profile storage and
 * re-saves them through SaveMacroItemAsync. The same class also reads and writes the
 * keyboard/mouse tutorial-finished flags and the OmenKeyOptions feature setting. Those use a
 * per-device path, or the module name for device types that have none.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class AccessoryMacroItemStorageModel : IAccessoryMacroItemStorageModel
    {
        /// <summary>
        /// Used as the prefix of every log message so the failing method can be traced to this
        /// class.
        /// </summary>
        private static readonly string ClassName = typeof(AccessoryMacroItemStorageModel).Name;

        /// <summary>
        /// Registry key that holds one subkey per macro GUID; set once in the constructor.
        /// </summary>
        private string AccMacroFullPath = string.Empty;
        private string AccModuleName = string.Empty;
        private AccessoryType DeviceType;
        /// <summary>
        /// Stays empty for the device types excluded in the constructor; the tutorial and feature
        /// methods test for empty to fall back to AccModuleName.
        /// </summary>
        private string ModuleRootPath = string.Empty;

        private IStorage _oldMacroStorage;

        /// <summary>
        /// Created on first access from the profile factory, keyed by module name; it is the source
        /// of pre-migration macros and holds the IsMigrated flag.
        /// </summary>
        private IStorage OldMacroStorage
        {
            get
            {
                if (_oldMacroStorage == null)
                {
                    _oldMacroStorage = ProfileService.ProfileFactory.CreateProfileStorage(AccModuleName);
                }

                return _oldMacroStorage;
            }
        }

        private IStorage _globalMacroStorage;

        /// <summary>
        /// Created on first access as registry storage rooted at AccMacroFullPath, so every macro
        /// operation shares one instance.
        /// </summary>
        private IStorage GlobalMacroStorage
        {
            get
            {
                if (_globalMacroStorage == null)
                {
                    _globalMacroStorage = new RegistryStorage(AccMacroFullPath);
                }

                return _globalMacroStorage;
            }
        }

        private bool _isMigrated;

        /// <summary>
        /// Once the stored flag parses as true it is cached in _isMigrated and storage is no longer
        /// read. A missing or unparsable value leaves it false, so migration is attempted again on
        /// the next load.
        /// </summary>
        private bool ShouldMigrate
        {
            get
            {
                if (_isMigrated == false)
                {
                    bool.TryParse(OldMacroStorage.GetValue("IsMigrated") as string, out _isMigrated);
                }

                return _isMigrated == false;
            }
        }

        private AppliedButtonHelper _appliedButtonHelper;

        public AppliedButtonHelper AppliedButtonHelper
        {
            get
            {
                if (_appliedButtonHelper == null)
                {
                    // Built lazily from the device type and module name captured by the
                    // constructor, so it is valid only after construction.
                    _appliedButtonHelper = new AppliedButtonHelper(DeviceType, AccModuleName, true);
                }

                return _appliedButtonHelper;
            }
        }

        public AccessoryMacroItemStorageModel(string macroRootPath, AccessoryType devicetype)
        {
            this.AccModuleName = macroRootPath;
            this.DeviceType = devicetype;

            // With macroRootPath "Foo" the key becomes SOFTWARE\IXVEVO\OMEN Ally\Foo.
            AccMacroFullPath = Path.Combine("SOFTWARE\\IXVEVO\\OMEN Ally", macroRootPath);

            if (devicetype != AccessoryType.AccessoryLink
                && devicetype != AccessoryType.AccessoryRing
                && devicetype != AccessoryType.SpyroBrand
                && devicetype != AccessoryType.SpyroStreamOverlay
            )
            {
                // For the remaining device types the path is the enum name followed by \Macro.
                ModuleRootPath = string.Format("{0}\\Macro", devicetype);
            }
        }

        #region [ Macro Item ]

        public async Task<bool> DeleteMacroItemAsync(AccessoryMacroItem item)
        {
            // Runs on a thread-pool thread and reports failure as false rather than throwing.
            return await Task.Run(() =>
            {
                bool isSuccess = false;
                try
                {
                    string strGuid = item.Guid;

                    // Steps run in order: remove the subkey, announce the deletion as
                    // moduleName\guid, then drop that GUID's button assignments. An exception
                    // partway returns false but leaves earlier steps done.
                    GlobalMacroStorage.DeleteSubKey(strGuid);
                    OmenPubSubEventBase<MacroDeletedEvent, string>.Instance.Publish(Path.Combine(AccModuleName, strGuid));

                    foreach (var buttonName in AppliedButtonHelper.GetAppliedButtonsByGUID(strGuid))
                    {
                        AppliedButtonHelper.DeleteAppliedButton(buttonName);
                    }

                    isSuccess = true;
                }
                catch (Exception ex)
                {
                    this.LogError(ClassName + $"::DeleteMacroItemAsync [{ex.ToString()}]");
                }

                return isSuccess;
            });
        }

        public async Task<ObservableCollection<AccessoryMacroItem>> GetAllMacroItemsAsync()
        {
            return await Task.Run(() =>
            {
                // The applied-button table is reloaded first so the per-macro lookups below see
                // current assignments rather than a cached copy.
                AppliedButtonHelper.ReloadAppliedTable();

                // Keyed by GUID so migration can skip macros that already exist in the new
                // storage.
                var result = new Dictionary<string, AccessoryMacroItem>();

                var strListGUIDs = GlobalMacroStorage.GetSubKeyNames();

                foreach (var macroGUID in strListGUIDs)
                {
                    // A true result means the stored JSON was deserialized, so item is non-null
                    // here.
                    if (GetMacroItemByGUID(macroGUID, out AccessoryMacroItem item))
                    {
                        if (item != null)
                        {
                            result.Add(macroGUID, item);
                        }

                        // The item is already in the dictionary, so setting AppliedButtons on this
                        // same reference updates the entry that gets returned.
                        var buttons = AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(macroGUID, DeviceType, false);
                        item.AppliedButtons = new ObservableCollection<string>(buttons.ConvertAll(x => x.ToString()));
                    }
                }

                // Migration runs after the new storage has been read, so any macro with the same
                // GUID already in the new storage keeps its version in the result.
                if (ShouldMigrate)
                {
                    bool result2 = MigrateMacrosbyProfile(ref result);
                    if (result2 == false)
                    {
                        this.LogError(ClassName + $"::MigrateMacrosbyProfile [fail]");
                    }
                }

                return new ObservableCollection<AccessoryMacroItem>(new List<AccessoryMacroItem>(result.Values));
            });
        }

        /// <summary>
        /// Each old entry is decompressed, deserialized and re-saved into the registry storage
        /// along with its migrated button assignments. Any exception or failed save marks the whole
        /// run as failed but does not stop the loop.
        /// </summary>
        private bool MigrateMacrosbyProfile(ref Dictionary<string, AccessoryMacroItem> macroItemTable)
        {
            bool isSuccess = true;

            var macroGUIDs = OldMacroStorage.GetSubKeyNames();
            foreach (var macroGUID in macroGUIDs)
            {
                AccessoryMacroItem item = null;

                try
                {
                    object objMacroData = OldMacroStorage.GetValue(macroGUID, " MacroKeyData");
                    if (objMacroData != null)
                    {
                        // Old entries are gzip-compressed JSON encoded as UTF-16. A value that is
                        // not a byte array reaches the decompressor as null and throws, which is
                        // logged below.
                        item = JsonConvert.DeserializeObject<AccessoryMacroItem>(DecompressGzipBytes(objMacroData as byte[]));

                        item.AppliedButtons = AppliedButtonHelper.MigrateMacroItem(item);

                        // Blocks on the save; this already runs on the thread-pool thread started
                        // by GetAllMacroItemsAsync.
                        if (SaveMacroItemAsync(item).Result == false)
                        {
                            this.LogError(ClassName + $"::MigrateMacrosbyProfile [{item.Guid} Fail]");
                            isSuccess = false;
                        }
                        else
                        {
                            // The old entry is deleted only after the save succeeds, so a failed
                            // save leaves the macro in the old storage.
                            OldMacroStorage.DeleteSubKey(item.Guid);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogError(ClassName + $"::MigrateMacrosbyProfile [{ex.ToString()}]");
                    isSuccess = false;
                }

                // An item that deserialized is added to the result even when its save failed, so
                // the caller still sees it for this session.
                if (item != null && macroItemTable.ContainsKey(item.Guid) == false)
                {
                    macroItemTable.Add(item.Guid, item);
                }
            }

            // The flag is written only when every item migrated; failed entries stay in the old
            // storage and are retried on the next load.
            if (isSuccess)
            {
                OldMacroStorage.SetValue("IsMigrated", true.ToString());
            }

            return isSuccess;
        }

        /// <summary>
        /// Applied buttons are persisted separately through AppliedButtonHelper, and Name and Type
        /// are also written as their own values beside the JSON. saveAppliedButtons false leaves
        /// the existing button assignments untouched.
        /// </summary>
        public async Task<bool> SaveMacroItemAsync(AccessoryMacroItem item, bool saveAppliedButtons = true)
        {
            return await Task.Run(() =>
            {
                bool isSuccess = false;
                try
                {
                    // All later changes, including clearing AppliedButtons, are made to this clone
                    // rather than to the item passed in.
                    AccessoryMacroItem toStoredMacroItem = item.Clone() as AccessoryMacroItem;
                    string guid = toStoredMacroItem.Guid;
                    string name = toStoredMacroItem.Name;
                    string type = toStoredMacroItem.MacroType.ToString();

                    if (saveAppliedButtons == true)
                    {
                        var buttons = AppliedButtonHelper.MigrateAppliedButtons(toStoredMacroItem);
                        AppliedButtonHelper.SaveAppliedButton(guid, buttons);
                    }

                    GlobalMacroStorage.SetValue(guid, "Name", name);
                    GlobalMacroStorage.SetValue(guid, "Type", type);

                    // Cleared before serializing so MacroKeyData holds only the macro definition;
                    // buttons are reattached from the helper when loading.
                    toStoredMacroItem.AppliedButtons.Clear();
                    GlobalMacroStorage.SetValue(guid, "MacroKeyData", JsonConvert.SerializeObject(toStoredMacroItem));

                    // Preset macros are saved silently; only user macros raise MacroChangedEvent
                    // with the moduleName\guid path.
                    if (toStoredMacroItem.IsPresetMacro == false)
                    {
                        OmenPubSubEventBase<MacroChangedEvent, string>.Instance.Publish(Path.Combine(AccModuleName, guid));
                    }

                    isSuccess = true;
                }
                catch (Exception ex)
                {
                    this.LogError(ClassName + $"::SaveMacroItemAsync [{ex.ToString()}]");
                }

                return isSuccess;
            });
        }

        #endregion [ Macro Item ]

        public bool GetTutorialFinishState(AccessoryMacroFilter macroType)
        {
            try
            {
                // Any filter other than Keyboard uses the mouse key.
                var strKeyName = macroType == AccessoryMacroFilter.Keyboard
                    ? TutorialCommandSettings.FinishTutorialKb.ToString()
                    : TutorialCommandSettings.FinishTutorialMouse.ToString();

                var storage = StorageFactory.CreateStorage();
                // The flag is stored as an int; a missing value gives null and yields false, any
                // non-zero value yields true. A value of another type fails the cast and also
                // returns false via the catch.
                var finishStatus = string.Empty == ModuleRootPath
                    ? (int?)storage.GetValue(AccModuleName, strKeyName)
                    : (int?)storage.GetValue(ModuleRootPath, strKeyName);

                return finishStatus.HasValue && Convert.ToBoolean(finishStatus.Value);
            }
            catch (Exception ex)
            {
                this.LogError(ClassName + $"::GetTutorialFinishState [{ex.ToString()}]");

                return false;
            }
        }

        public bool SaveTutorialFinishState(AccessoryMacroFilter macroType, bool isFinish)
        {
            try
            {
                var strKeyName = macroType == AccessoryMacroFilter.Keyboard
                    ? TutorialCommandSettings.FinishTutorialKb.ToString()
                    : TutorialCommandSettings.FinishTutorialMouse.ToString();

                var storage = StorageFactory.CreateStorage();
                if (string.Empty == ModuleRootPath)
                {
                    // true is stored as 1 and false as 0, matching the int read back in
                    // GetTutorialFinishState.
                    storage.SetValue(AccModuleName, strKeyName, Convert.ToInt32(isFinish));
                }
                else
                {
                    storage.SetValue(ModuleRootPath, strKeyName, Convert.ToInt32(isFinish));
                }
            }
            catch (Exception ex)
            {
                this.LogError(ClassName + $"::SaveTutorialFinishState [{ex.ToString()}]");

                return false;
            }

            return true;
        }

        public string GetFeaturesStateValue(MacroSettings type)
        {
            try
            {
                // Same path choice as the tutorial methods, but through profile storage rather
                // than StorageFactory.
                var storage = string.Empty == ModuleRootPath
                    ? ProfileService.ProfileFactory.CreateProfileStorage(AccModuleName)
                    : ProfileService.ProfileFactory.CreateProfileStorage(ModuleRootPath);
                string valueOfKeyName = null;

                // Only OmenKeyOptions is handled; any other setting type returns null.
                if (type == MacroSettings.OmenKeyOptions)
                {
                    valueOfKeyName = (string)storage.GetValue(FeaturesStateSettings.OmenKeyOptions.ToString());
                }

                return valueOfKeyName;
            }
            catch (Exception ex)
            {
                this.LogError(ClassName + $"::GetFeaturesStateValue [{ex.ToString()}]");

                return null;
            }
        }

        public bool SaveFeaturesStateValue(MacroSettings type, object value)
        {
            try
            {
                var storage = string.Empty == ModuleRootPath
                    ? ProfileService.ProfileFactory.CreateProfileStorage(AccModuleName)
                    : ProfileService.ProfileFactory.CreateProfileStorage(ModuleRootPath);

                // Other setting types write nothing and still return true.
                if (type == MacroSettings.OmenKeyOptions)
                {
                    // The value must be a OmenKeyOptions; anything else fails the cast and
                    // returns false.
                    storage.SetValue(FeaturesStateSettings.OmenKeyOptions.ToString(), ((OmenKeyOptions)value).ToString());
                }
            }
            catch (Exception ex)
            {
                this.LogError(ClassName + $"::SaveFeaturesStateValue [{ex.ToString()}]");

                return false;
            }

            return true;
        }

        #region [ Helper ]

        /// <summary>
        /// The GZip stream is disposed before ToArray so all decompressed bytes are in writeStream.
        /// The bytes are decoded as UTF-16 little-endian, the format the migrated data uses.
        /// </summary>
        private static string DecompressGzipBytes(byte[] input)
        {
            using (var readStream = new MemoryStream(input))
            {
                using (var writeStream = new MemoryStream())
                {
                    using (var gZipStreamDecompress = new GZipStream(readStream, CompressionMode.Decompress))
                    {
                        gZipStreamDecompress.CopyTo(writeStream);
                    }

                    return Encoding.Unicode.GetString(writeStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns true only when the stored JSON deserializes into an item. A missing Name or a
        /// MacroKeyData that is absent or not a string ends in an exception that is logged, leaving
        /// output null and the result false.
        /// </summary>
        public bool GetMacroItemByGUID(string macroGUID, out AccessoryMacroItem output)
        {
            bool isSuccess = false;
            output = null;

            AccessoryMacroItem item = null;
            try
            {
                var strMacroName = GlobalMacroStorage.GetValue(macroGUID, "Name").ToString();
                if (strMacroName == null)
                {
                    return isSuccess;
                }

                var data = GlobalMacroStorage.GetValue(macroGUID, "MacroKeyData");
                if (data is string)
                {
                    item = JsonConvert.DeserializeObject<AccessoryMacroItem>(data as string);
                }

                output = item;

                // A stored Name or GUID that disagrees with the JSON is only logged; the
                // deserialized item is still returned as a success.
                if (output.Name != strMacroName || output.Guid != macroGUID)
                {
                    this.LogInfo(ClassName + $"::GetMacroItemAsync  [Stored data has error : {item.Name} vs {strMacroName}, {item.Guid} vs {macroGUID}]");
                }

                isSuccess = true;
            }
            catch (Exception ex)
            {
                this.LogError(ClassName + $"::GetMacroItemAsync [{ex.ToString()}]");
            }

            return isSuccess;
        }

        #endregion [ Helper ]
    }
}
