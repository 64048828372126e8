using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Utilities.Settings
{
    /// <summary>
    /// OmenCommandCenter Settings Provider
    /// </summary>
    public sealed class OmenCommandCenterSettingsProvider : IOmenCommandCenterSettingsProvider
    {
        /// <summary>
        /// Occurs when [setting changed].
        /// </summary>
        public event EventHandler<SettingChangedEventArgs> SettingChangedEvent;

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        /// <param name="registryService">Windows Registry Service</param>
        public OmenCommandCenterSettingsProvider(RegistryProvider.IRegistryService registryService)
        {
            // The service is used only by the instance members; the static members open the
            // current user's hive directly and never go through it.
            RegistryService = registryService;
        }

        /// <summary>
        /// Get the Windows registry mechanism
        /// </summary>
        private RegistryProvider.IRegistryService RegistryService { get; }

        /// <summary>
        /// Triggers the setting changed event on value changed
        /// </summary>
        /// <param name="settingKey">The key</param>
        /// <param name="group">The Group</param>
        /// <param name="settingChangeType">Type of setting changed</param>
        private void OnSettingValueChanged(string settingKey, string group, Enums.SettingChangeType settingChangeType)
        {
            // Raised synchronously on the calling thread after the registry write or delete, so a
            // handler that reads the setting back sees the new state.
            SettingChangedEvent?.Invoke(this, new SettingChangedEventArgs(settingKey, group, settingChangeType));
        }

        /// <summary>
        /// Static CommandCenter Registry
        /// </summary>
        private static class StaticOmenCommandCenterRegistry
        {
            /// <summary>
            /// Initializes static members of the <see cref="StaticOmenCommandCenterRegistry" /> class.
            /// Constructor to initialize collections
            /// </summary>
            static StaticOmenCommandCenterRegistry()
            {
                // Keys stay cached for the lifetime of the process and are never closed or
                // removed, so every path used by the static members keeps an open handle.
                RegistryKeys = new ConcurrentDictionary<string, RegistryKey>();
            }

            /// <summary>
            /// Gets the cached registry keys. F.e. registry keys related to settings.
            /// </summary>
            /// <value>
            /// The cached registry keys.
            /// </value>
            internal static ConcurrentDictionary<string, RegistryKey> RegistryKeys { get; }

            /// <summary>
            /// Gets the registry key by path.
            /// </summary>
            /// <param name="keyPath">The path to the registry key.</param>
            /// <returns>The registry key</returns>
            internal static RegistryKey GetOrAddRegistryKey(string keyPath)
            {
                // A cached key is returned as is, even if the key was deleted from the registry
                // after it was cached.
                if (RegistryKeys.TryGetValue(keyPath, out RegistryKey registryKey))
                {
                    return registryKey;
                }

                // CreateSubKey opens the key when it exists and creates it when it doesn't, so
                // reading through the static members can create empty keys under the current user.
                registryKey = Registry.CurrentUser.CreateSubKey(keyPath, true);
                // Two threads that miss the cache for the same path at once both create a key, and
                // the one that loses TryAdd gets this exception instead of the cached key.
                if (RegistryKeys.TryAdd(keyPath, registryKey))
                {
                    return registryKey;
                }

                throw new InvalidOperationException($"Failed to add the key {keyPath} to dictionary");
            }

            /// <summary>
            /// Gets the registry key from root.
            /// </summary>
            /// <param name="keyPath">The path to the registry key.</param>
            /// <returns>The registry key</returns>
            internal static RegistryKey GetRegistryKey(string keyPath)
            {
                // Unlike GetOrAddRegistryKey, this neither creates nor caches the key; it returns
                // null when the key is missing and the caller must dispose what it gets.
                return Registry.CurrentUser.OpenSubKey(keyPath, true);
            }
        }

        /// <summary>
        /// Gets the try value.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static bool TryGetValue<TValue>(string keyPath, string keyName, out TValue value, TValue defaultValue = default)
        {
            try
            {
                // Any conversion or cast failure in GetValue is caught below, so a stored value of
                // the wrong type returns false rather than throwing.
                value = GetValue<TValue>(keyPath, keyName, defaultValue);

                return true;
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryGetValue)}<{typeof(TValue).Name}> Key: {keyName} Exception: {ex}");
            }

            // On failure the out value is default(TValue), not the supplied defaultValue.
            value = default;

            return false;
        }

        /// <summary>
        /// Determines whether [try check key] [the specified key path].
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <returns>
        ///   <c>true</c> if [try check key] [the specified key path]; otherwise, <c>false</c>.
        /// </returns>
        public static bool TryCheckKey(string keyPath, string keyName)
        {
            try
            {
                var rk = StaticOmenCommandCenterRegistry.GetOrAddRegistryKey(keyPath);
                // This goes through GetOrAddRegistryKey, so checking for a value also creates the
                // key path if it is missing.
                return rk?.GetValue(keyName) != null;
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryCheckKey)}<{nameof(Boolean)}> Key: {keyName} Exception: {ex}");
                return false;
            }
        }

        /// <summary>
        /// Try Delete Key
        /// </summary>
        /// <param name="keyPath">Key Path</param>
        /// <param name="keyName">Key Name</param>
        public static void TryDeleteKey(string keyPath, string keyName)
        {
            try
            {
                RegistryKey rk = StaticOmenCommandCenterRegistry.GetRegistryKey(keyPath);
                // The handle from GetRegistryKey is not cached; DeleteValue throws when the value
                // is missing, and that case is only logged by the catch below.
                rk?.DeleteValue(keyName);
                if (rk == null)
                {
                    // Reached when the key path doesn't exist, which is logged as an error and not
                    // thrown.
                    CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryDeleteKey)}<{nameof(Boolean)}> Key: {keyName} Exception: Failed to add the key {keyPath} to dictionary");
                }
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryDeleteKey)}<{nameof(Boolean)}> Key: {keyName} Exception: {ex}");
            }
        }

        /// <summary>
        /// Gets the value from the root.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool TryGetValueFromRoot<TValue>(string key, out TValue value)
        {
            return TryGetValue(OmenRegistryPaths.SubKey, key, out value);
        }

        /// <summary>
        /// Gets the value from settings.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static bool TryGetValueFromSettings<TValue>(string keyName, out TValue value, TValue defaultValue = default)
        {
            return TryGetValue(OmenRegistryPaths.SettingsSubKey, keyName, out value, defaultValue);
        }
        /// <summary>
        /// Determines whether [try check value exist in settingss] [the specified key name].
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <returns>
        ///   <c>true</c> if [try check key exist in settingss] [the specified key name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool TryCheckKeyExistInSettings(string keyName)
        {
            return TryCheckKey(OmenRegistryPaths.SettingsSubKey, keyName);
        }

        /// <summary>
        /// Try Delete Key from Settings
        /// </summary>
        /// <param name="keyName">Key Name</param>
        public static void TryDeleteKeyFromSettings(string keyName)
        {
            TryDeleteKey(OmenRegistryPaths.SettingsSubKey, keyName);
        }

        /// <summary>
        /// Gets the value from registry.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="subKeyName">Name of the sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool TryGetValueFromHKLM<TValue>(string subKeyName, string valueName, out TValue value)
        {
            try
            {
                using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
                using var theKey = baseKey.OpenSubKey(subKeyName, false);
                if (theKey != null)
                {
                    // A missing value gives null here, so for a reference type this returns true
                    // with a null value, and for a value type the cast throws and the method
                    // returns false.
                    value = (TValue)theKey.GetValue(valueName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryGetValueFromHKLM)}<{typeof(TValue).Name}> Key: {subKeyName} Exception: {ex}");
            }

            // Also reached when the key is missing, so false means either an absent key or a
            // failed read.
            value = default;

            return false;
        }

        /// <summary>
        /// Gets the sub keys from hklm.
        /// </summary>
        /// <param name="subKeyName">Name of the sub key.</param>
        /// <returns></returns>
        public static string[] TryGetSubKeysFromHKLM(string subKeyName)
        {
            try
            {
                using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
                using var theKey = baseKey.OpenSubKey(subKeyName, false);
                if (theKey != null)
                {
                    return theKey.GetSubKeyNames();
                }
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryGetSubKeysFromHKLM)} Exception: {ex}");
            }

            // Returns an empty array, never null, both when the key is missing and when reading
            // fails.
            return Array.Empty<string>();
        }

        /// <summary>
        /// Determines whether [is value set in settings] [the specified key name].
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="expectedValue">The expected value.</param>
        public static bool IsValueSetInSettings<TValue>(string keyName, TValue expectedValue)
        {
            return IsValueSet(OmenRegistryPaths.SettingsSubKey, keyName, expectedValue);
        }

        /// <summary>
        /// Determines whether [is value set] [the specified key path].
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="expectedValue">The expected value.</param>
        /// <returns>
        ///   <c>true</c> if [is value set] [the specified key path]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValueSet<TValue>(string keyPath, string keyName, TValue expectedValue)
        {
            var isSuccessful = TryGetValue<TValue>(keyPath, keyName, out var value);

            // A missing value reads as default(TValue) with success, so a missing value compares
            // equal to an expected value of default, for example false or 0.
            return isSuccessful && Equals(value, expectedValue);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyPath">The path to the registry key.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        /// <param name="registryValueKind">Registry Value Kind</param>
        public static bool TrySetValue<TValue>(string keyPath, string keyName, TValue value, RegistryValueKind registryValueKind = RegistryValueKind.Unknown)
        {
            try
            {
                // can't set an empty value or key
                if (string.IsNullOrEmpty(keyName) || value == null)
                {
                    // Null values are rejected because the registry can't store them, and a null
                    // or empty name would write the key's default value.
                    return false;
                }

                var registryKey = StaticOmenCommandCenterRegistry.GetOrAddRegistryKey(keyPath);
                if (registryKey == null) return false;

                var type = value.GetType();
                //change the registry value kind
                if (type.IsAssignableFrom(typeof(long)) || type.IsAssignableFrom(typeof(ulong)))
                {
                    registryValueKind = RegistryValueKind.QWord;
                }
                else if (type.IsAssignableFrom(typeof(bool)))
                {
                    // A bool is first written as the integer 1 or 0 with the given kind, and the
                    // general SetValue call below then runs for the bool as well.
                    var converted = Unsafe.As<TValue, bool>(ref value) ? 1 : 0;
                    registryKey.SetValue(keyName, converted, registryValueKind);
                }

                registryKey.SetValue(keyName, value, registryValueKind);

                // Flush forces the write to disk before returning; the cached key stays open, so a
                // close can't be relied on to flush.
                registryKey.Flush();

                return true;
            }
            catch (Exception ex)
            {
                // The log names TryGetValue even though the failure comes from the set path.
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterSettingsProvider)}.{nameof(TryGetValue)}<{typeof(TValue).Name}> Key: {keyName} Exception: {ex}");
            }

            return false;
        }

        /// <summary>
        /// Sets the value to root.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool TrySetValueToRoot<TValue>(string keyName, TValue value)
        {
            return TrySetValue(OmenRegistryPaths.SubKey, keyName, value);
        }

        /// <summary>
        /// Sets the value to settings.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool TrySetValueToSettings<TValue>(string keyName, TValue value)
        {
            return TrySetValue(OmenRegistryPaths.SettingsSubKey, keyName, value);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="keyPath">The path to the registry key.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        internal static TValue GetValue<TValue>(string keyPath, string keyName, TValue defaultValue = default)
        {
            var registryKey = StaticOmenCommandCenterRegistry.GetOrAddRegistryKey(keyPath);

            var value = registryKey?.GetValue(keyName);
            // A missing value, or a missing key, returns defaultValue without any type check.
            if (value == null) return defaultValue;

            // The stored kind decides how the value is parsed, so a String value holding "1" and a
            // DWord holding 1 both read as true.
            var registryValueKind = registryKey.GetValueKind(keyName);

            // check for bool value stored as a string

            var targetType = typeof(TValue);
            // This test is true when TValue is bool or object, so reading as object also converts
            // any stored value to bool.
            if (targetType.IsAssignableFrom(typeof(bool)))
            {
                var boolValue = false;
                if (registryValueKind == RegistryValueKind.String)
                {
                    var stringValue = value.ToString();
                    // Strings are tried as integers first, so "0" reads as false and "5" as true;
                    // other strings go to Convert.ToBoolean, which throws on text other than
                    // "True" or "False".
                    if (int.TryParse(stringValue, out var intValue))
                    {
                        boolValue = Convert.ToBoolean(intValue);
                    }
                    else
                    {
                        boolValue = Convert.ToBoolean(stringValue);
                    }
                }
                else
                {
                    boolValue = Convert.ToBoolean(value);
                }

                // The cast through object boxes the bool, so an object TValue receives a boxed bool
                // and a bool TValue receives the value itself.
                return (TValue)(object)boolValue;
            }

            // check for stored value in the wrong type
            if (targetType.IsAssignableFrom(typeof(int)) &&
                registryValueKind == RegistryValueKind.String &&
                int.TryParse(value.ToString(), out var convertedInt))
            {
                return Unsafe.As<int, TValue>(ref convertedInt);
            }

            // double.TryParse uses the current culture, so a stored "1.5" can fail to parse or
            // parse to a different value under a culture whose decimal separator is a comma.
            if (targetType.IsAssignableFrom(typeof(double)) &&
                registryValueKind == RegistryValueKind.String &&
                double.TryParse(value.ToString(), out var convertedDouble))
            {
                return Unsafe.As<double, TValue>(ref convertedDouble);
            }

            // Other combinations need the stored type to match TValue exactly; for example a QWord
            // read as int throws InvalidCastException.
            return (TValue)value;
        }
        /// <summary>
        /// A null, empty or whitespace group addresses the Settings key itself; any other group is
        /// a subkey of it, for example "Fan" gives the Settings subkey path followed by "\\Fan".
        /// </summary>
        private string BuildKeyPath(string group)
        {
            if (!string.IsNullOrWhiteSpace(group))
            {
                return OmenRegistryPaths.SettingsSubKey + "\\" + group;
            }

            return OmenRegistryPaths.SettingsSubKey;
        }

        /// <summary>
        /// Deletes the setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="group">The group.</param>
        public void DeleteSetting(string key, string group = null)
        {
            var subKey = BuildKeyPath(group);

            // The root key is opened only so the emptied group key can be deleted relative to it;
            // FullKey includes the hive name, so the service is given a path beginning
            // "HKEY_CURRENT_USER\\".
            using var baseKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.FullKey, RegistryHive.CurrentUser);
            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);

            // throwOnMissingValue is false, so deleting an absent value still raises ValueDeleted
            // below.
            registryKey.DeleteValue(key, false);
            var valueNames = registryKey.GetValueNames();
            // The value is read back so that ValueDeleted is raised only when the value is really
            // gone.
            if (valueNames.Contains(key))
            {
                CoreUtilitiesLogger.LogError("OmenCommandCenterSettingsProvider.DeleteSetting failed to delete Key: " + key);
                return;
            }
            OnSettingValueChanged(key, group, SettingChangeType.ValueDeleted);

            // A group key left with no values is removed; DeleteSubKey fails when the key still
            // has subkeys.
            if (!registryKey.GetValueNames().Any())
            {
                // This relative path must match BuildKeyPath, which prefixes the same "Settings"
                // segment.
                var groupKey = string.IsNullOrWhiteSpace(group) ? "Settings" : "Settings\\" + group;
                baseKey.DeleteSubKey(groupKey, false);
            }
        }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <param name="group">The optional group.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public IEnumerable<string> GetKeys(string group = null)
        {
            var subKey = BuildKeyPath(group);
            // Even a read creates the group key if it is missing.
            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser);

            return registryKey.GetValueNames().AsEnumerable();
        }

        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="group">Sub Key.</param>
        /// <returns>Default value or previously stored in the registry.</returns>
        public bool GetBooleanValue(string key, bool defaultValue = false, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser);
            return registryKey.GetBooleanValue(key, defaultValue);
        }

        /// <summary>
        /// Gets the enum value.
        /// </summary>
        /// <typeparam name="T"> value </typeparam>
        /// <param name="key"> key </param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="group">group</param>
        /// <returns> enum value by given enum type</returns>
        public T GetEnumValue<T>(string key, T defaultValue = default, string group = null) where T : struct, Enum
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser);
            return registryKey.GetEnumValue(key, defaultValue);
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public double GetDoubleValue(string key, double defaultValue = default, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser);
            return registryKey.GetDoubleValue(key, defaultValue);
        }

        /// <summary>
        /// Gets the integer value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="group">Sub Key.</param>
        /// <returns>Default value or previously stored in the registry</returns>
        public int GetIntegerValue(string key, int defaultValue = 0, string group = null)
        {
            return GetBasicValue(key, defaultValue, group);
        }

        /// <summary>
        /// Gets the long value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="group">Sub Key.</param>
        /// <returns>Default value or previously stored in the registry</returns>
        public long GetLongValue(string key, long defaultValue = 0, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser);
            var valueNames = registryKey.GetValueNames();

            if (valueNames.Contains(key) && registryKey.GetValueKind(key) == RegistryValueKind.String)
            {
                // Values stored as strings are parsed, and a string that doesn't parse gives
                // defaultValue; a DWord-stored value then fails the long cast below.
                return long.TryParse(registryKey.GetValue(key, defaultValue.ToString()), out var loadValue)
                    ? loadValue
                    : defaultValue;
            }

            return registryKey.GetValue(key, defaultValue);
        }

        /// <summary>
        /// Gets the object value.
        /// </summary>
        /// <typeparam name="T"> value </typeparam>
        /// <param name="key"> key </param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="group">group</param>
        /// <returns> object value by object type</returns>
        public T GetObjectValue<T>(string key, T defaultValue, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser);
            var jsonValue = registryKey.GetValue<string>(key);

            // Blank JSON returns defaultValue, but the literal "null" deserializes to default(T),
            // which is not the supplied defaultValue.
            return string.IsNullOrWhiteSpace(jsonValue) ? defaultValue : JsonConvert.DeserializeObject<T>(jsonValue);
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="group">Sub Key.</param>
        /// <returns>Default value or previously stored in the registry</returns>
        public string GetStringValue(string key, string defaultValue = "", string group = null)
        {
            return GetBasicValue(key, defaultValue, group);
        }

        /// <summary>
        /// Sets the boolean value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="group">Sub Key.</param>
        public void SetBooleanValue(string key, bool value, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);
            // Existence is checked before the write so the event can tell an added value from a
            // changed one; the check and the write are not atomic.
            var valueExist = registryKey.GetValueNames().Contains(key);
            registryKey.SetBooleanValue(key, value);

            OnSettingValueChanged(key, group, !valueExist ? SettingChangeType.ValueAdded : SettingChangeType.ValueChanged);
        }

        /// <summary>
        /// Sets the enum value.
        /// </summary>
        /// <typeparam name="T"> value </typeparam>
        /// <param name="key"> key </param>
        /// <param name="value">Value.</param>
        /// <param name="group">group</param>
        public void SetEnumValue<T>(string key, T value, string group = null) where T : struct, Enum
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);
            var valueExist = registryKey.GetValueNames().Contains(key);
            registryKey.SetEnumValue(key, value);

            OnSettingValueChanged(key, group, !valueExist ? SettingChangeType.ValueAdded : SettingChangeType.ValueChanged);
        }

        /// <summary>
        /// Sets the double value.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="group"></param>
        public void SetDoubleValue(string key, double value, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);
            var valueExist = registryKey.GetValueNames().Contains(key);
            registryKey.SetDoubleValue(key, value);

            OnSettingValueChanged(key, group, !valueExist ? SettingChangeType.ValueAdded : SettingChangeType.ValueChanged);
        }

        private void SetBasicValue<T>(string key, T value, string group)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);
            var valueExist = registryKey.GetValueNames().Contains(key);
            // The kind is inferred from the runtime type, so a long is written as a String and not
            // a QWord; GetLongValue reads it back by parsing.
            registryKey.SetValue(key, value);

            OnSettingValueChanged(key, group, !valueExist ? SettingChangeType.ValueAdded : SettingChangeType.ValueChanged);
        }

        /// <summary>
        /// Sets the integer value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="group">Sub Key.</param>
        public void SetIntegerValue(string key, int value, string group = null)
        {
            SetBasicValue(key, value, group);
        }

        /// <summary>
        /// Sets the long value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="group">Sub Key.</param>
        public void SetLongValue(string key, long value, string group = null)
        {
            SetBasicValue(key, value, group);
        }

        /// <summary>
        /// Sets the object value.
        /// </summary>
        /// <typeparam name="T"> value </typeparam>
        /// <param name="key"> key </param>
        /// <param name="value">Value.</param>
        /// <param name="group">group</param>
        public void SetObjectValue<T>(string key, T value, string group = null)
        {
            var subKey = BuildKeyPath(group);

            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);
            var jsonValue = JsonConvert.SerializeObject(value);

            var valueExist = registryKey.GetValueNames().Contains(key);
            registryKey.SetValue(key, jsonValue);

            OnSettingValueChanged(key, group, !valueExist ? SettingChangeType.ValueAdded : SettingChangeType.ValueChanged);
        }

        /// <summary>
        /// Sets the string value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="group">Sub Key.</param>
        public void SetStringValue(string key, string value, string group = null)
        {
            SetBasicValue(key, value, group);
        }

        private T GetBasicValue<T>(string key, T defaultValue, string group)
        {
            var subKey = BuildKeyPath(group);

            // Opened writable even though this only reads.
            using var registryKey = RegistryService.GetOrCreateRegistryKey(subKey, RegistryHive.CurrentUser, true);
            // The stored type must match T; a value of another type makes the cast throw.
            return registryKey.GetValue(key, defaultValue);
        }
    }
}
