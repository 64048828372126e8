using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;

namespace GameBoosterLib
{
    /// <summary>
    /// Game booster settings in the registry: the chosen items of each category (profile), the
    /// default items of each category, and the on/off switches.
    /// </summary>
    public class GameBoosterStorageDataHelper
    {
        private const string GameBoosterRootGlobalFullPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\GameBooster";
        private const string DefaultSubKey = "DEFAULT";
        private const string AutoBoost = "AutoBoost";
        private const string BoostingNotification = "BoostingNotification";
        private const string AutoSwitchProfile = "AutoSwitchProfile";
        private const string FirstAutoBoost = "FirstAutoBoost";

        private static IStorage _profileStorage;
        private IStorage ProfileStorage
        {
            get
            {
                if (null == _profileStorage)
                {
                    _profileStorage = new RegistryStorage(GameBoosterRootGlobalFullPath);
                }
                return _profileStorage;
            }
        }

        private static IStorage _defaultSettingStorage;
        private IStorage DefaultSettingStorage
        {
            get
            {
                if (null == _defaultSettingStorage)
                {
                    ProfileStorage.CreateSubKey(DefaultSubKey);
                    _defaultSettingStorage = new RegistryStorage(GameBoosterRootGlobalFullPath + "\\" + DefaultSubKey);
                }
                return _defaultSettingStorage;
            }
        }

        private static GameBoosterStorageDataHelper _instance;
        public static GameBoosterStorageDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameBoosterStorageDataHelper();
                }
                return _instance;
            }
        }

        public void SaveDefaultSettings(GameBoosterCategory category, List<string> dataNameList)
        {
            DefaultSettingStorage.SetValue(category.ToString(), string.Empty);
            if (null == dataNameList) { return; }
            foreach (string name in dataNameList)
            {
                DefaultSettingStorage.SetValue(category.ToString(), name, string.Empty);
            }
        }

        public void UpdateDefaultSettings(GameBoosterCategory category, List<string> dataNameList)
        {
            DefaultSettingStorage.DeleteSubKey(category.ToString());
            SaveDefaultSettings(category, dataNameList);
        }

        public bool CheckDefaultSettingsExist(GameBoosterCategory category)
        {
            return null != DefaultSettingStorage.GetValue(category.ToString());
        }

        public List<string> GetDefaultSettings(GameBoosterCategory category)
        {
            return DefaultSettingStorage.GetValueNames(category.ToString())?.ToList() ?? new List<string>();
        }

        public List<string> GetProfileSettings(GameBoosterCategory category)
        {
            return ProfileStorage.GetValueNames(category.ToString())?.ToList() ?? new List<string>();
        }

        public void AddBoostItem(GameBoosterCategory category, string item)
        {
            ProfileStorage.SetValue(category.ToString(), item, string.Empty);
        }

        public void RemoveBoostItem(GameBoosterCategory category, string item)
        {
            ProfileStorage.DeleteValue(category.ToString(), item);
        }

        public void SetAutoBoostValue(bool isOn) => ProfileStorage.SetValue(AutoBoost, isOn);
        public bool GetAutoBoostValue() => GetSwitch(AutoBoost, false);

        public void SetBoostingNotificationValue(bool isOn) => ProfileStorage.SetValue(BoostingNotification, isOn);
        public bool GetBoostingNotificationValue() => GetSwitch(BoostingNotification, true);

        public void SetAutoSwitchProfileValue(bool isOn) => ProfileStorage.SetValue(AutoSwitchProfile, isOn);
        public bool GetAutoSwitchProfileValue() => GetSwitch(AutoSwitchProfile, false);

        public void SetFirstAutoBoostValue(bool isFirst) => ProfileStorage.SetValue(FirstAutoBoost, isFirst);
        public bool GetFirstAutoBoostValue() => GetSwitch(FirstAutoBoost, true);

        // A switch read for the first time stores and returns its default.
        private bool GetSwitch(string key, bool defaultValue)
        {
            object value = ProfileStorage.GetValue(key);
            if (value == null || !bool.TryParse(value.ToString(), out bool result))
            {
                ProfileStorage.SetValue(key, defaultValue);
                return defaultValue;
            }
            return result;
        }
    }
}
