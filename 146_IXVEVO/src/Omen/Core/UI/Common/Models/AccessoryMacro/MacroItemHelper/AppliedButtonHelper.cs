/*
 * Keeps a record of which macro, by GUID, is bound to which physical button on each accessory
 * type. The storage has one subkey per device type name, one value name per button name, and the
 * macro GUID as the value. It is a profile storage or, when profiles are not supported, a registry
 * key, chosen once on first use. ReloadAppliedTable reads all of it into AllDeviceMacroTable, and
 * every query except GetAppliedButtonsByGUIDForDevice reads only that cache, so callers reload to
 * see writes made by SaveAppliedButton or the delete methods. The migrate methods turn stored
 * button name strings into enum values, remap them through MigrateHelper.MacroTargetMigrateTable
 * and drop duplicates.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper
{
    public class AppliedButtonHelper
    {
        /// <summary>
        /// Device type used by the methods that take none: MigrateAppliedButtons, the one-argument
        /// DeleteAppliedButtonByGuid, DeleteAllAppliedButtons and GetMacroGUID.
        /// </summary>
        private AccessoryType _thisDeviceType;

        /// <summary>
        /// Passed to MigrateHelper.GetTargetDevice to pick the device type of a given button when
        /// saving, deleting one button or migrating with MigrateMacroItem.
        /// </summary>
        private string _macroRootPath = string.Empty;

        private IStorage _applyBtnStorage;

        private bool _isSupportProfile = true;
        /// <summary>
        /// Created on first access and then kept; since _isSupportProfile is set only in the
        /// constructor, every call on one instance uses the same backing store.
        /// </summary>
        private IStorage ApplyBtnStorage
        {
            get
            {
                if (_applyBtnStorage == null)
                {
                    if (_isSupportProfile)
                    {
                        _applyBtnStorage = ProfileService.ProfileFactory.CreateProfileStorage($"AppliedButtons", null);
                    }
                    else
                    {
                        // The legacy store is a fixed registry path with an AppliedButtons subkey,
                        // used when the caller passes isSupportProfile as false.
                        var legacyPath = System.IO.Path.Combine("SOFTWARE\\IXVEVO\\OMEN Ally", "AppliedButtons");
                        _applyBtnStorage = new RegistryStorage(legacyPath);
                    }
                }
                return _applyBtnStorage;
            }
        }

        /// <summary>
        /// Cache of the storage as device type to (button to macro GUID); empty until the first
        /// reload and replaced as a whole by ReloadAppliedTable.
        /// </summary>
        public Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, string>> AllDeviceMacroTable = new Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, string>>();

        public AppliedButtonHelper(AccessoryType deviceType, string macroRootPath, bool isSupportProfile = true)
        {
            _thisDeviceType = deviceType;
            _isSupportProfile = isSupportProfile;
            _macroRootPath = macroRootPath;
        }

        /// <summary>
        /// Resolves the device type per button through GetTargetDevice, so the buttons of one macro
        /// may be remapped with different device tables, and returns names as strings. A button
        /// that fails is logged and skipped while the rest are still migrated.
        /// </summary>
        public ObservableCollection<string> MigrateMacroItem(AccessoryMacroItem macroItem)
        {
            List<AccessoryMacroPhysicalButton> migratedMacroList = new List<AccessoryMacroPhysicalButton>();

            foreach (var item in macroItem.AppliedButtons)
            {
                var deviceType = MigrateHelper.GetTargetDevice(_macroRootPath, item);
                if (!MigrateAppliedButtonEnum(ref migratedMacroList, item, deviceType))
                {
                    this.LogError($"AppliedButtonHelper::MigrateMacroItem [{macroItem.Name}] fail");
                }
            }

            return new ObservableCollection<string>(migratedMacroList.ConvertAll(x => x.ToString()));
        }

        /// <summary>
        /// Same migration as MigrateMacroItem, but every button is remapped with the table of
        /// _thisDeviceType and enum values are returned.
        /// </summary>
        public List<AccessoryMacroPhysicalButton> MigrateAppliedButtons(AccessoryMacroItem macroItem)
        {
            List<AccessoryMacroPhysicalButton> collection = new List<AccessoryMacroPhysicalButton>();
            foreach (var item in macroItem.AppliedButtons)
            {
                if (!MigrateAppliedButtonEnum(ref collection, item, _thisDeviceType))
                {
                    this.LogError($"AppliedButtonHelper::GetConfigedAppliedButton [{macroItem.Name}] fail");
                }
            }
            return collection;
        }

        private bool MigrateAppliedButtonEnum(ref List<AccessoryMacroPhysicalButton> target,
                                                string appliedBtn,
                                                AccessoryType type)
        {
            var result = false;
            try
            {
                // Enum.Parse throws on a null or unknown name; the catch turns that into a false
                // result so the caller logs it and moves on.
                var oriBtnEnum = (AccessoryMacroPhysicalButton)System.Enum.Parse(typeof(AccessoryMacroPhysicalButton), appliedBtn);

                // A device type with no table, or a button with no entry in it, keeps its parsed
                // value unchanged.
                if (MigrateHelper.MacroTargetMigrateTable.ContainsKey(type))
                {
                    var p2pBtn = MigrateHelper.MacroTargetMigrateTable[type];
                    if (p2pBtn.ContainsKey(oriBtnEnum))
                    {
                        oriBtnEnum = p2pBtn[oriBtnEnum];
                    }
                }

                // Checked after remapping, so if an old name and its new name are both present,
                // e.g. A mapped to B with input [A, B], the list holds B once.
                if (!target.Contains(oriBtnEnum))
                {
                    target.Add(oriBtnEnum);
                }
                result = true;
            }
            catch (Exception ex)
            {
                this.LogError($"MigrateAppliedButtonEnum::MigrateMacroItem [{ex}]");
            }

            return result;
        }

        /// <summary>
        /// Each button is written under the subkey of the device type GetTargetDevice gives for it,
        /// with the GUID as the value; AllDeviceMacroTable is not updated, and the result is true
        /// whatever is written.
        /// </summary>
        public bool SaveAppliedButton(string macroGUID, List<AccessoryMacroPhysicalButton> buttonList)
        {
            foreach (var button in buttonList)
            {
                var deviceType = MigrateHelper.GetTargetDevice(_macroRootPath, button.ToString());
                ApplyBtnStorage.SetValue($"{deviceType}", button.ToString(), macroGUID);
            }

            return true;
        }

        public bool DeleteAppliedButtonByGuid(string macroGUID, AccessoryType type)
        {
            // GetAppliedButtonsByGUIDForDevice reloads the cache from storage first, so the values
            // deleted are those stored now for this GUID under type.
            GetAppliedButtonsByGUIDForDevice(macroGUID, type).ToList().ForEach(target => ApplyBtnStorage.DeleteValue($"{type}", target.ToString()));

            return true;
        }

        public bool DeleteAppliedButtonByGuid(string macroGUID)
        {
            return DeleteAppliedButtonByGuid(macroGUID, _thisDeviceType);
        }

        /// <summary>
        /// Removes only this button's value under the device type GetTargetDevice picks, whichever
        /// macro it held.
        /// </summary>
        public bool DeleteAppliedButton(AccessoryMacroPhysicalButton target)
        {
            AccessoryType deviceType = MigrateHelper.GetTargetDevice(_macroRootPath, target);
            ApplyBtnStorage.DeleteValue($"{deviceType}", target.ToString());

            return true;
        }

        /// <summary>
        /// Clears every value under this device's subkey, leaving other device types and the cache
        /// as they were.
        /// </summary>
        public bool DeleteAllAppliedButtons()
        {
            foreach (var key in ApplyBtnStorage.GetValueNames($"{_thisDeviceType}"))
            {
                ApplyBtnStorage.DeleteValue($"{_thisDeviceType}", key);
            }
            return true;
        }

        /// <summary>
        /// Searches the cache across all device types without reloading, so a button bound to the
        /// GUID on two devices appears once per device.
        /// </summary>
        public List<AccessoryMacroPhysicalButton> GetAppliedButtonsByGUID(string macroGUID)
        {
            List<AccessoryMacroPhysicalButton> allAppliedBtns = new List<AccessoryMacroPhysicalButton>();

            foreach (var singleDevice in AllDeviceMacroTable.Values)
            {
                var btnsForMacro = from key in singleDevice
                                   where key.Value.Equals(macroGUID)
                                   select key.Key;
                allAppliedBtns.AddRange(btnsForMacro);
            }

            return allAppliedBtns;
        }

        /// <summary>
        /// With reload false this reads the current cache, which is empty if no reload has run; a
        /// type with no entry gives an empty list.
        /// </summary>
        public List<AccessoryMacroPhysicalButton> GetAppliedButtonsByGUIDForDevice(string macroGUID, AccessoryType type, bool reload = true)
        {
            if (reload)
            {
                ReloadAppliedTable();
            }

            if (AllDeviceMacroTable.ContainsKey(type))
            {
                var btnsForMacro = from key in AllDeviceMacroTable[type]
                                   where key.Value.Equals(macroGUID)
                                   select key.Key;

                return btnsForMacro.ToList();
            }
            return new List<AccessoryMacroPhysicalButton>();
        }

        /// <summary>
        /// Returns the cached dictionary itself, not a copy, so changes made by the caller show in
        /// AllDeviceMacroTable until the next reload.
        /// </summary>
        public Dictionary<AccessoryMacroPhysicalButton, string> GetAppliedButtonsByDevice(AccessoryType devicetype)
        {
            if (!AllDeviceMacroTable.ContainsKey(devicetype))
            {
                return new Dictionary<AccessoryMacroPhysicalButton, string>();
            }

            return AllDeviceMacroTable[devicetype];
        }

        /// <summary>
        /// Looks only at _thisDeviceType in the cache, returning an empty string when the device or
        /// the button has no entry.
        /// </summary>
        public string GetMacroGUID(AccessoryMacroPhysicalButton target)
        {
            if (!AllDeviceMacroTable.ContainsKey(_thisDeviceType))
            {
                return string.Empty;
            }

            if (!AllDeviceMacroTable[_thisDeviceType].ContainsKey(target))
            {
                return string.Empty;
            }

            return AllDeviceMacroTable[_thisDeviceType][target];
        }

        public bool ReloadAppliedTable()
        {
            // Built in a separate dictionary and swapped in at the end, so if a storage read
            // throws, the old cache stays as it was.
            Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, string>> tableTemp = new Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, string>>();
            var subKeys = ApplyBtnStorage.GetSubKeyNames();
            foreach (var key in subKeys)
            {
                AccessoryType deviceType = default(AccessoryType);
                // Subkeys whose names don't parse to a non-default AccessoryType are skipped, as
                // are value names below that don't parse to a non-default button.
                if (!ParseEnum(key, out deviceType))
                {
                    continue;
                }

                Dictionary<AccessoryMacroPhysicalButton, string> singleDeviceAppliedTable = new Dictionary<AccessoryMacroPhysicalButton, string>();
                var valueNames = ApplyBtnStorage.GetValueNames($"{key}");
                foreach (var name in valueNames)
                {
                    AccessoryMacroPhysicalButton singleButton = AccessoryMacroPhysicalButton.P1;
                    if (!ParseEnum(name, out singleButton))
                    {
                        continue;
                    }

                    // A stored value that isn't a string goes into the table as null.
                    var single = ApplyBtnStorage.GetValue($"{key}", name) as string;
                    singleDeviceAppliedTable.Add(singleButton, single);
                }

                tableTemp.Add(deviceType, singleDeviceAppliedTable);
            }

            AllDeviceMacroTable = tableTemp;
            return true;
        }

        /// <summary>
        /// Rejects the enum's default (zero) value as well as names Enum.Parse refuses, so a device
        /// type or button with value zero is never loaded from storage. Enum.Parse also accepts
        /// numeric strings, so "7" parses to the value 7 even if no member has that value.
        /// </summary>
        private bool ParseEnum<T>(string input, out T output)
        {
            output = default(T);
            bool isValid = false;
            try
            {
                output = (T)Enum.Parse(typeof(T), input);
                if (!output.Equals(default(T)))
                {
                    isValid = true;
                }
            }
            catch (Exception)
            {
                isValid = false;
            }
            return isValid;
        }
    }
}
