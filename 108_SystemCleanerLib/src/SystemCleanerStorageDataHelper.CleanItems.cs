/*
 * Keeps per-category item lists in registry storage. Each category is addressed by its enum text,
 * and each item is a value name holding an empty string. Default lists go to the DEFAULT storage
 * and the user's chosen items go to the profile storage. Callers read either list back as plain
 * name lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;


namespace SystemCleanerLib
{
    public partial class SystemCleanerStorageDataHelper
    {
        public void SaveDefaultSettings(SystemCleanerCategory category, List<string> dataNameList)
        {
            // Writes a value under the category's own name, the same name
            // CheckDefaultSettingsExist reads. So a category saved with a null or empty list still
            // counts as existing.
            DefaultSettingStorage.SetValue(category.ToString(), string.Empty);
            if (null == dataNameList) { return; }
            foreach (string name in dataNameList)
            {
                DefaultSettingStorage.SetValue(category.ToString(), name, string.Empty);
            }
        }
        public bool CheckDefaultSettingsExist(SystemCleanerCategory category)
        {
            bool result = true;
            if (null == DefaultSettingStorage.GetValue(category.ToString()))
            {
                result = false;
            }
            return result;
        }

        public List<string> GetDefaultSettings(SystemCleanerCategory category)
        {
            // Item names come back as the value names under the category; the stored values
            // themselves are all empty strings.
            return DefaultSettingStorage.GetValueNames(category.ToString()).ToList();
        }
        public List<string> GetProfileSettings(SystemCleanerCategory category)
        {
            return ProfileStorage.GetValueNames(category.ToString()).ToList();
        }
        public void AddCleanItem(SystemCleanerCategory category, string item)
        {
            if (ProfileStorage.GetValueNames().ToList().Contains(item)) { return; }
            // The item is stored as a value name with an empty payload, so only the name carries
            // data.
            ProfileStorage.SetValue(category.ToString(), item, string.Empty);
        }
        public void RemoveCleanItem(SystemCleanerCategory category, string item)
        {
            ProfileStorage.DeleteValue(category.ToString(), item);
        }
    }
}
