/*
 * Stores monitor settings as JSON strings, either in per-profile IStorage objects or directly in
 * the current user's registry. CreateProfileStorage must run for a root name before the
 * table-based setters and getters act on it. Those methods look up ProfileStorageTable and
 * silently skip unknown or empty root names, and the getters then return the given default or
 * default(T). Values are written by GetJsonString and read back by ConvertJsonObject, which gives
 * lighting info special handling. The registry-based global methods build their key path from the
 * root name and sub-key instead of using the table.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Common.Storage;
using static IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor
{
    public static class MonitorStorageHelper
    {
        /// <summary>
        /// Shared storage for SetRegistryValue, SetRegistryValueToAll and GetRegistryValue,
        /// addressed by root name or sub-key rather than through the table.
        /// </summary>
        private static IStorage _storage = StorageFactory.CreateStorage();
        /// <summary>
        /// Maps a root name to its profile storage. Only CreateProfileStorage fills it, most other
        /// members read it, and nothing here removes entries.
        /// </summary>
        public static Dictionary<string, IStorage> ProfileStorageTable = new Dictionary<string, IStorage>();
        /// <summary>
        /// Create Profile Table
        /// </summary>
        public static void CreateProfileStorage(string rootName)
        {
            // A repeated call for the same root name does nothing, so the four sub-keys are
            // created once per root for the life of the process.
            if (!ProfileStorageTable.ContainsKey(rootName))
            {
                IStorage prifileStorage = ProfileFactory.CreateProfileStorage(rootName);
                ProfileStorageTable.Add(rootName, prifileStorage);
                ProfileStorageTable[rootName].CreateSubKey("Display");
                ProfileStorageTable[rootName].CreateSubKey("Lighting");
                ProfileStorageTable[rootName].CreateSubKey("Picture");
                ProfileStorageTable[rootName].CreateSubKey("Audio");
            }
        }

        /// <summary>
        /// Returns a fresh storage for the root name without adding it to the table, so the
        /// table-based methods still ignore that root.
        /// </summary>
        public static IStorage AssignProfileStorage(string rootName)
        {
            IStorage prifileStorage = ProfileFactory.CreateProfileStorage(rootName);
            return prifileStorage;
        }

        public static void SetProfileValue(string subKey, string key, object value, string rootName = "")
        {
            // An empty root name makes this a no-op, and a root that is not in the table is
            // dropped too, without an error.
            if (rootName == "")
            {
                return;
            }

            var jsonData = GetJsonString(value);
            if (ProfileStorageTable.ContainsKey(rootName))
            {
                ProfileStorageTable[rootName].SetValue(subKey, key, jsonData);
            }
        }

        public static void SetProfileValue(IStorage storage, string subKey, string key, object value)
        {
            var jsonData = GetJsonString(value);
            storage.SetValue(subKey, key, jsonData);
        }

        public static void SetGlobalValueToREG(string subKey, string key, object value, string rootName = "")
        {
            if (rootName == "")
            {
                return;
            }

            var jsonData = GetJsonString(value);
            // CreateSubKey opens the key or creates it, so the first write for a root and sub-key
            // builds the whole path.
            var profileKey =
                Registry.CurrentUser.CreateSubKey($"SOFTWARE\\IXVEVO\\OMEN Ally\\{rootName}\\{subKey}");
            profileKey.SetValue(key, jsonData);
            profileKey.Close();
        }

        public static void SetValueByProfileId(string subKey, string key, object value, string rootName, string profileId)
        {
            if (rootName == "")
            {
                return;
            }

            var jsonData = GetJsonString(value);
            // Uses storage opened for the profile id instead of the cached table entry, so
            // rootName does not need to be in the table.
            IStorage storage = ProfileFactory.CreateStorageByProfileId(rootName, profileId);
            storage.SetValue(subKey, key, jsonData);
        }

        public static void SetProfileValueToAll(string subKey, string key, object value, string productName)
        {
            var jsonData = GetJsonString(value);
            foreach (var item in ProfileStorageTable)
            {
                // This is a substring match: productName "Mon" selects the roots "Mon1" and
                // "XMon", and an empty productName selects every root.
                if (item.Key.Contains(productName))
                {
                    item.Value.SetValue(subKey, key, jsonData);
                }
            }
        }

        public static void SetRegistryValue(string key, object value, string rootName = "")
        {
            if (rootName == "")
            {
                return;
            }

            _storage.SetValue(rootName, key, value);
        }

        public static void SetRegistryValueToAll(string key, object value, string productName)
        {
            foreach (var item in ProfileStorageTable)
            {
                if (item.Key.Contains(productName))
                {
                    // The value is written raw, not as JSON, under a key named after the root in
                    // the shared storage.
                    _storage.SetValue(item.Key, key, value);
                }
            }
        }

        public static T GetProfileValue<T>(string subKey, string key, string rootName, object defaultData = null)
        {
            if (rootName == "")
            {
                if (defaultData != null)
                {
                    // The default is cast to T, so a default of another type throws
                    // InvalidCastException instead of being returned.
                    return (T)defaultData;
                }
                return default;
            }
            var jsonString = string.Empty;
            if (ProfileStorageTable.ContainsKey(rootName))
            {
                // A stored value that is not a string reads as null here and falls through to the
                // default.
                jsonString = ProfileStorageTable[rootName].GetValue(subKey, key) as string;
            }
            if (string.IsNullOrEmpty(jsonString))
            {
                if (defaultData != null)
                {
                    return (T)defaultData;
                }
                return default;
            }
            return ConvertJsonObject<T>(jsonString);
        }

        public static T GetGlobalValueFromREG<T>(string subKey, string key, string rootName, object defaultData = null)
        {
            if (rootName != "")
            {
                var jsonString = string.Empty;
                // Reading a value also creates the registry key if it does not exist yet.
                var profileKey =
                    Registry.CurrentUser.CreateSubKey($"SOFTWARE\\IXVEVO\\OMEN Ally\\{rootName}\\{subKey}");
                jsonString = profileKey.GetValue(key) as string;
                profileKey.Close();
                // Only the parsing is inside the try, so a malformed JSON string is logged and the
                // default is returned, while registry errors propagate.
                try
                {
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        return ConvertJsonObject<T>(jsonString);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("GetGlobalValueFromREG: " + e.Message);
                }
            }
            if (defaultData != null)
            {
                return (T)defaultData;
            }
            return default;
        }

        public static T GetProfileValueByProfileId<T>(string profileId, string subKey, string key, string rootName, object defaultData = null)
        {
            if (rootName == "")
            {
                if (defaultData != null)
                {
                    return (T)defaultData;
                }
                return default;
            }
            var jsonString = string.Empty;
            // The table check only decides whether to read; the value itself comes from storage
            // opened for the profile id.
            if (ProfileStorageTable.ContainsKey(rootName))
            {
                jsonString = ProfileFactory.CreateStorageByProfileId(rootName, profileId).GetValue(subKey, key) as string;
            }
            if (string.IsNullOrEmpty(jsonString))
            {
                if (defaultData != null)
                {
                    return (T)defaultData;
                }
                return default;
            }
            return ConvertJsonObject<T>(jsonString);
        }

        /// <summary>
        /// There is no default parameter here, so an empty or missing value yields default(T), such
        /// as null for reference types or 0 for numbers.
        /// </summary>
        public static T GetRegistryValue<T>(string subKey, string key)
        {
            var jsonString = _storage.GetValue(subKey, key) as string;
            if (string.IsNullOrEmpty(jsonString))
            {
                return default;
            }
            return ConvertJsonObject<T>(jsonString);
        }

        public static string[] GetGlobalSubKeyNames(string rootName, string subKey)
        {
            // Returns null, not an empty array, when rootName is empty.
            string[] subKeys = null;
            if (rootName != "")
            {
                var currentUser =
                        Registry.CurrentUser.CreateSubKey($"SOFTWARE\\IXVEVO\\OMEN Ally\\{rootName}\\{subKey}");
                if (currentUser != null)
                {
                    subKeys = currentUser.GetSubKeyNames();
                    currentUser.Close();
                }
            }
            return subKeys;
        }

        public static bool CheckKeyExist(string subKey, string key, string rootName = "")
        {
            if (rootName == "" || !ProfileStorageTable.ContainsKey(rootName))
            {
                return false;
            }
            return ProfileStorageTable[rootName].IsExist(subKey, key);
        }

        public static bool CheckKeyExistByProfileId(string profileId, string subKey, string key, string rootName = "")
        {
            if (rootName == "" || !ProfileStorageTable.ContainsKey(rootName))
            {
                // Each cause is logged separately, so an empty root name that is also absent from
                // the table logs both messages.
                if(rootName == "")
                {
                    Log.Error($"CheckKeyExistByProfileId: rootName = {rootName}");
                }
                if(!ProfileStorageTable.ContainsKey(rootName))
                { 
                    Log.Error($"CheckKeyExistByProfileId: ProfileStorageTable.ContainsKey = false");
                }
                return false;
            }
            IStorage storage = ProfileFactory.CreateStorageByProfileId(rootName, profileId);
            if(!storage.IsExist(subKey, key))
            { 
                Log.Error($"CheckKeyExistByProfileId: storage.IsExist = false, rootName = {rootName}, profileId = {profileId}");
            }
            return storage.IsExist(subKey, key);
        }

        public static string[] GetSubKeyNames(IStorage storage)
        {
            return storage.GetSubKeyNames();
        }

        /// <summary>
        /// Overload for a storage already in hand; a null storage behaves like an unknown root name
        /// and yields the default.
        /// </summary>
        public static T GetProfileValue<T>(IStorage storage, string subKey, string key, object defaultData = null)
        {
            if (storage == null)
            {
                if (defaultData != null)
                {
                    return (T)defaultData;
                }
                return default;
            }
            var jsonString = string.Empty;
            jsonString = storage.GetValue(subKey, key) as string;
            if (string.IsNullOrEmpty(jsonString))
            {
                if (defaultData != null)
                {
                    return (T)defaultData;
                }
                return default;
            }
            return ConvertJsonObject<T>(jsonString);
        }

        public static void DeleteGlobalSubKey(string subKey, string rootName = "")
        {
            if (rootName == "")
            {
                return;
            }
            // Opens or creates the root's key, then removes the whole sub-key tree below it,
            // including all its values and nested keys.
            var currentUser =
                    Registry.CurrentUser.CreateSubKey($"SOFTWARE\\IXVEVO\\OMEN Ally\\{rootName}");
            if (currentUser == null)
            {
                Log.Error("CreateSubKey is null!");
                return;
            }
            try
            {
                currentUser.DeleteSubKeyTree(subKey);
            }
            catch (ArgumentException)
            {
                Log.Error("subKey is not exist.");
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
            }
            currentUser.Close();
        }

        private static T ConvertJsonObject<T>(string jsonString)
        {
            // Null members in the JSON are skipped and unknown members are ignored, so extra or
            // missing fields do not stop a value from being read.
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            };

            // For lighting info, Data is serialized again and read back as the concrete type
            // chosen by Mode: AnimationInfo when Mode is Animation, and ColorDataInfo for every
            // other mode. Any other T is read directly below.
            if (typeof(T) == typeof(AccessoryMonitorLightingInfo))
            {
                var result = JsonConvert.DeserializeObject<T>(jsonString, jsonSerializerSettings) as AccessoryMonitorLightingInfo;
                string resultData = JsonConvert.SerializeObject(result.Data);
                if (result.Mode == LightingMode.Animation)
                {
                    result.Data = JsonConvert.DeserializeObject<AnimationInfo>(resultData);
                }
                else
                {
                    result.Data = JsonConvert.DeserializeObject<ColorDataInfo>(resultData);
                }
                return (T)Convert.ChangeType(result, typeof(T));
            }

            return JsonConvert.DeserializeObject<T>(jsonString, jsonSerializerSettings);
        }

        public static string GetJsonString(object data)
        {
            var jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
            // TypeNameHandling.All embeds .NET type names in the JSON and null members are left
            // out, so the stored strings differ from plain JsonConvert output.
            jsonSerializerSettings.TypeNameHandling = TypeNameHandling.All;
            return JsonConvert.SerializeObject(data, jsonSerializerSettings);
        }
    }
}
