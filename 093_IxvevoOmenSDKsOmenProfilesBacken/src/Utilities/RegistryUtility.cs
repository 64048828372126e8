/*
 * Converts registry data reached through a RegistryStorage into profile module objects, and text
 * back into registry values. Export works depth-first: GetSubkeyValue recurses into child keys
 * before GetProfileValues reads a key's own values. Each key thus becomes one ModuleFeature named
 * by its full path, and each value becomes a one-entry dictionary holding the kind name, "+", and
 * the data. Import reverses that text through ParseProfileDataFromString, GetProfileDataKind and
 * ConvertProfileDataFromStringByType, then writes each value with an explicit kind. Both
 * directions skip names in KEYS_TO_IGNORE.
 */
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Ixvevo.Omen.SDKs.OmenProfilesBackend.Constants;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    class RegistryUtility
    {
        static readonly string StartOfOmenProfileKey = "OmenProfile";
        static readonly string TYPE_DELIMITER = "+";
        static readonly string START_OF_PREDEFINED_MACRO_GUID = "00000000-0000-0000-0000-";
        /// <summary>
        /// Matched by exact, case-sensitive name during both export and import.
        /// </summary>
        static readonly IReadOnlyList<string> KEYS_TO_IGNORE = new List<string> { "ProfileModeManual", "PersistentProfile" };

        class ImportedDataObject
        {
            virtual internal RegistryValueKind ValueKind { get; set; }
            virtual internal object TheData { get; set; }
        }

        /// <summary>
        /// Each direct child of fullStoragePath becomes one ProfileSingleModule. Its features list
        /// the nested keys first, then one feature for the module key's own values, which is added
        /// even when there are none.
        /// </summary>
        internal static IList<IProfileSingleModule> GetAllModules(string fullStoragePath, RegistryStorage s)
        {
            List<string> modulesToExport = s.GetSubKeyNames(fullStoragePath).ToList();
            List<IProfileSingleModule> moduleList = new List<IProfileSingleModule>();

            foreach (string module in modulesToExport)
            {
                string modulePath = Path.Combine(fullStoragePath, module);
                List<IModuleFeature> moduleSet = new List<IModuleFeature>();
                foreach (string subKeyName in s.GetSubKeyNames(modulePath))
                {
                    IList<IModuleFeature> subkeyValue = GetSubkeyValue(modulePath, subKeyName, s);
                    moduleSet.AddRange(subkeyValue);
                }
                IList<IModuleFeature> moduleFromRoot = GetProfileValues(modulePath, s);
                moduleSet.AddRange(moduleFromRoot);
                moduleList.Add(new ProfileSingleModule(module, moduleSet));
            }
            return moduleList;
        }

        internal static string GetSubKeyInProfile(string subKey, string userID)
        {
            return Path.Combine(StartOfOmenProfileKey, userID, subKey);
        }

        internal static IList<IModuleFeature> GetProfileValues(string parentName, RegistryStorage s, string moduleName = "")
        {
            List<IModuleFeature> ProfileValueParentLists = new List<IModuleFeature>();
            var profileAllLists = s.GetValueNames(parentName);
            var profileSingleValueSets = new List<IDictionary<String, object>>();
            // A key outside the StartOfOmenProfileKey tree whose last path segment begins with
            // START_OF_PREDEFINED_MACRO_GUID has all its values skipped, but it still yields a
            // feature with an empty data list.
            bool IS_PREDEFINED_MACRO = !parentName.StartsWith(StartOfOmenProfileKey)
                && parentName.Substring(parentName.LastIndexOf(@"\") + 1).StartsWith(START_OF_PREDEFINED_MACRO_GUID);
            foreach (var profileValKey in profileAllLists)
            {
                if (KEYS_TO_IGNORE.Contains(profileValKey) || IS_PREDEFINED_MACRO)
                {
                    continue;
                }
                profileSingleValueSets.Add(GetProfileValue(s, parentName, profileValKey));
            }

            if (string.IsNullOrEmpty(moduleName))
            {
                ProfileValueParentLists.Add(new ModuleFeature(parentName, profileSingleValueSets));
            }
            else
            {
                // A non-empty moduleName only changes the feature's name; the values were still
                // read from parentName.
                ProfileValueParentLists.Add(new ModuleFeature(Path.Combine(parentName, moduleName), profileSingleValueSets));
            }

            return ProfileValueParentLists;
        }

        internal static Dictionary<string, object> GetProfileValue(RegistryStorage profileStorage, string pathToProfileParent, string key)
        {
            if (KEYS_TO_IGNORE.Contains(key))
            {
                return null;
            }

            var pathToKeyValue = Path.Combine(pathToProfileParent, key);
            var keyValue = profileStorage.GetValue(pathToProfileParent, key);
            // The result is text such as "DWord+1" for a DWord value of 1.
            var profileData = GetProfileDataWithType(profileStorage.GetValueKind(pathToProfileParent, key), keyValue);

            return new Dictionary<string, object>() { { key, profileData } };
        }

        internal static IList<IModuleFeature> GetSubkeyValue(string parentPath, string moduleName, RegistryStorage storage)
        {
            List<IModuleFeature> profileValueParentList = new List<IModuleFeature>();
            string pathToParentKey = Path.Combine(parentPath, moduleName);
            foreach (string subKeyName in storage.GetSubKeyNames(pathToParentKey))
            {
                IList<IModuleFeature> subkeyValue = GetSubkeyValue(pathToParentKey, subKeyName, storage);
                profileValueParentList.AddRange(subkeyValue);
            }

            // Only a call with an empty parentPath leaves out the starting key's own values; the
            // recursive calls always pass a non-empty path.
            if (!string.IsNullOrEmpty(parentPath))
            {
                IList<IModuleFeature> subkeyValue = GetProfileValues(pathToParentKey, storage);
                profileValueParentList.AddRange(subkeyValue);
            }
            return profileValueParentList;
        }

        /// <summary>
        /// Byte arrays are base64-encoded and everything else goes through ToString. So Binary
        /// {1,2,3} becomes "Binary+AQID" and a DWord of 5 becomes "DWord+5".
        /// </summary>
        private static string GetProfileDataWithType(RegistryValueKind profileKind, object profileData)
        {
            string profileStorageKindName = System.Enum.GetName(typeof(RegistryValueKind), profileKind);
            if (profileData.GetType() == typeof(byte[]))
            {
                return (profileStorageKindName + TYPE_DELIMITER + Convert.ToBase64String(profileData as byte[]));
            }
            else
            {
                return (profileStorageKindName + TYPE_DELIMITER + (profileData != null ? profileData.ToString() : null));
            }
        }

        private static void WriteProfileValue(IModuleFeature value, string profileID, string moduleName, string userID)
        {
            RegistryStorage profileStorage = new RegistryStorage(RegistryStorage.KEY_OMEN_ROOT_PATH);
            string pathToLoadProfile = StartOfOmenProfileKey + "\\" + userID + "\\" + profileID + "\\" + moduleName;
            if (moduleName != value.Feature)
            {
                pathToLoadProfile = Path.Combine(pathToLoadProfile, value.Feature);
            }

            foreach (var profileData in value.Data)
            {
                // Each entry is converted inside its own try, so one malformed entry is skipped
                // without stopping the rest.
                foreach (string key in new List<string>(profileData.Keys))
                {
                    if (KEYS_TO_IGNORE.Contains(key))
                    {
                        continue;
                    }
                    object theValue;
                    if (profileData.TryGetValue(key, out theValue))
                    {
                        try
                        {
                            ImportedDataObject valueKindAndData = GetProfileDataObject(theValue);
                            // A kind name that does not parse maps to Unknown and is skipped here
                            // rather than written.
                            if (new List<RegistryValueKind>() { RegistryValueKind.None, RegistryValueKind.Unknown }.Contains(valueKindAndData.ValueKind))
                            {
                                continue;
                            }
                            profileStorage.SetValue(pathToLoadProfile, key, valueKindAndData.TheData, valueKindAndData.ValueKind);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        private static ImportedDataObject GetProfileDataObject(object theData)
        {
            ImportedDataObject result = new ImportedDataObject();
            // Data that is not a string becomes null and makes the parse throw. Text with no "+"
            // gives an empty list, and indexing it throws. Both errors reach the caller's catch.
            var profileValueStrings = ParseProfileDataFromString(theData as string);
            RegistryValueKind dataValueKind = GetProfileDataKind(profileValueStrings[0]);
            object profileDataObject = ConvertProfileDataFromStringByType(profileValueStrings[1], dataValueKind);
            result.ValueKind = dataValueKind;
            result.TheData = profileDataObject;
            return result;
        }

        /// <summary>
        /// Only Binary text is base64-decoded. Other kinds stay strings and rely on
        /// RegistryKey.SetValue to convert them, so a failed conversion makes
        /// RegistryStorage.SetValue return false.
        /// </summary>
        private static object ConvertProfileDataFromStringByType(string profileData, RegistryValueKind valueKind)
        {
            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                    return Convert.FromBase64String(profileData);
                default:
                    return profileData;
            }
        }

        private static RegistryValueKind GetProfileDataKind(string objectKind)
        {
            try
            {
                // Enum.Parse here is case-sensitive and also accepts numeric text, so "DWord" and
                // "4" both give DWord, while "dword" falls back to Unknown.
                return (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), objectKind);
            }
            catch
            {
                return RegistryValueKind.Unknown;
            }
        }

        private static List<string> ParseProfileDataFromString(string profileString)
        {
            // Splits at the first "+", so base64 data that contains "+" stays whole: "Binary+a+b="
            // gives "Binary" and "a+b=". With no delimiter, IndexOf returns -1, the index becomes
            // 0, and Substring(0, -1) throws into the catch.
            int indexProfileValue = profileString.IndexOf(TYPE_DELIMITER) + TYPE_DELIMITER.Length;
            try
            {
                return new List<string>((new string[2] { profileString.Substring(0, indexProfileValue - TYPE_DELIMITER.Length), profileString.Substring(indexProfileValue) }));
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

    }
}
