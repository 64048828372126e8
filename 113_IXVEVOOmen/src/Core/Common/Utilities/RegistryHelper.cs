/*
 * Reads registry keys given as full path strings, and writes or checks values under a RegistryKey
 * root that the caller passes in. Every read goes through OpenRegistryKey, which maps the hive
 * name to a Registry root and opens the rest of the path read-only. When no key results, the
 * readers return an empty list or null rather than throwing. The two static methods check a value
 * under HKEY_CURRENT_USER and write it only when it is absent, so an existing value is never
 * overwritten.
 */
namespace IXVEVO.Omen.Core.Common.Utilities
{
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Logger;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;

    public class RegistryHelper : IRegistryHelper
    {
        /// <summary>
        /// Returns the names of the immediate subkeys. An unknown hive or a missing key gives an
        /// empty list.
        /// </summary>
        public List<string> GetSubkeys(string key)
        {
            List<string> result = new List<string>();
            RegistryKey regkey = OpenRegistryKey(key);

            if (regkey != null)
            {
                string[] subkeys = regkey.GetSubKeyNames();
                foreach (string subkey in subkeys)
                {
                    result.Add(subkey);
                }
            }
            return result;
        }
        /// <summary>
        /// Pairs every value name of the key with the raw data object that GetValue returns. A key
        /// that cannot be opened yields an empty list.
        /// </summary>
        public List<KeyValuePair<string, object>> GetKeyValues(string key)
        {
            List<KeyValuePair<string, object>> result = new List<KeyValuePair<string, object>>();
            RegistryKey regkey = OpenRegistryKey(key);

            if (regkey == null)
            {
                return result;
            }

            string[] valueNames = regkey.GetValueNames();
            foreach (string name in valueNames)
            {
                result.Add(new KeyValuePair<string, object>(name, regkey.GetValue(name)));
            }
            return result;
        }

        /// <summary>
        /// Returns the named value's data as text through ToString. Returns null when the key
        /// cannot be opened or the value does not exist.
        /// </summary>
        public string GetKeyValue(string key, string keyToName)
        {
            RegistryKey regkey = OpenRegistryKey(key);

            if (regkey == null)
            {
                return null;
            }

            return regkey.GetValue(keyToName)?.ToString();
        }
        /// <summary>
        /// Splits the path at the first backslash. For example, HKEY_Local_Machine\SOFTWARE\X
        /// becomes hkey_local_machine, lowercased so hive case does not matter, and SOFTWARE\X. A
        /// path with no backslash makes IndexOf return -1, and Substring then throws. Abbreviated
        /// hive names such as HKLM fall to the default case and give null.
        /// </summary>
        private RegistryKey OpenRegistryKey(string key)
        {
            int i = key.IndexOf("\\", StringComparison.Ordinal);
            string preKey = key.Substring(0, i).ToLower();
            string postKey = key.Substring(i + 1);


            switch (preKey)
            {
                case "hkey_classes_root":
                    return Registry.ClassesRoot.OpenSubKey(postKey);
                case "hkey_current_user":
                    return Registry.CurrentUser.OpenSubKey(postKey);
                case "hkey_local_machine":
                    return Registry.LocalMachine.OpenSubKey(postKey);
                case "hkey_users":
                    return Registry.Users.OpenSubKey(postKey);
                case "hkey_current_config":
                    return Registry.CurrentConfig.OpenSubKey(postKey);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates or opens the subkey for writing. A null name or value returns before anything is
        /// written. For DWord and QWord the value's text must parse as an int, so "11001" is stored
        /// as 11001. Text that does not parse is skipped without an error.
        /// </summary>
        public bool SetRegistryEntry(RegistryKey registryKey, string subKey, string name, object value, RegistryValueKind registryValueKind = RegistryValueKind.DWord)
        {
            var currentKey = registryKey.CreateSubKey(subKey, true);
            if (currentKey != null)
            {
                if (name == null || value == null)
                {
                    return false;
                }

                switch (registryValueKind)
                {
                    case RegistryValueKind.DWord:
                    case RegistryValueKind.QWord:
                        {
                            if (int.TryParse(value.ToString(), out int intValue))
                            {
                                currentKey.SetValue(name, intValue, registryValueKind);
                            }
                        }
                        break;
                    case RegistryValueKind.String:
                        currentKey.SetValue(name, value.ToString(), registryValueKind);
                        break;
                    case RegistryValueKind.Binary:
                    case RegistryValueKind.ExpandString:
                    case RegistryValueKind.MultiString:
                        throw new ArgumentException($"{registryKey} is not supported");
                }
                currentKey.Close();
            }

            return false;
        }

        /// <summary>
        /// Any exception is swallowed and read as false. That includes the one raised when
        /// OpenSubKey returns null for a missing subkey.
        /// </summary>
        public bool RegistryHasKey(RegistryKey registryKey, string subKey, string name)
        {
            try
            {
                return registryKey.OpenSubKey(subKey).GetValue(name) != null;
            }
            catch (Exception)
            {
            }

            return false;
        }

        
        /// <summary>
        /// Set Registry edit for FEATURE_96DPI_PIXEL
        /// </summary>
        /// <param name="processName"></param>
        public static void SetIERegistryForDPI(string processName)
        {
            IRegistryHelper registryHelper = new RegistryHelper();

            OMENEventSource.Log.Info("Setting the registry entry");
            // Writes only when no value is named after the process, keeping any existing data. "1"
            // is parsed and stored as DWord 1.
            if (!registryHelper.RegistryHasKey(Registry.CurrentUser, Constants.USER_IE_FEATURE_96DPI_PIXEL, processName))
            {
                OMENEventSource.Log.Info("Setting was not set");
                registryHelper.SetRegistryEntry(Registry.CurrentUser, Constants.USER_IE_FEATURE_96DPI_PIXEL, processName, "1", RegistryValueKind.DWord);
            }
        }


        /// <summary>
        /// Set Registry edit for IE11
        /// </summary>
        /// <param name="processName"></param>
        public static void SetIERegistryForIE11(string processName)
        {
            IRegistryHelper registryHelper = new RegistryHelper();

            OMENEventSource.Log.Info("Setting the registry entry");
            // Follows the same check-then-write pattern as the DPI setting. "11001" is stored as
            // DWord 11001.
            if (!registryHelper.RegistryHasKey(Registry.CurrentUser, Constants.USER_IE_FEATURE_BROWSER_EMULATION, processName))
            {
                OMENEventSource.Log.Info("Setting was not set");
                registryHelper.SetRegistryEntry(Registry.CurrentUser, Constants.USER_IE_FEATURE_BROWSER_EMULATION, processName, "11001", RegistryValueKind.DWord);
            }
        }
    }
}
