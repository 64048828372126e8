/*
 * Reads and writes typed values in the current user's registry under a fixed root key and its
 * Settings subkey, and offers read-only helpers for the local machine hive. Current-user keys are
 * opened writable once per path and cached in a process-wide concurrent dictionary shared by all
 * instances and static calls. Dispose closes and removes them, so later calls reopen them. The
 * public Try methods catch exceptions, log them and return false, a default or an empty array
 * instead of throwing. GetValue converts stored strings into bool, int or double when the
 * requested type accepts those types.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Core.Utilities
{
	public sealed class OmenCommandCenterRegistry
		: IOmenCommandCenterRegistry
		, IDisposable
	{
		/// <summary>
		/// Holds the key cache that all instances and static calls share; cached keys stay open
		/// until Dispose removes them.
		/// </summary>
		static class StaticOmenCommandCenterRegistry
		{
			static StaticOmenCommandCenterRegistry()
			{
				RegistryKeys = new ConcurrentDictionary<string, RegistryKey>();
			}

			internal static ConcurrentDictionary<string, RegistryKey> RegistryKeys { get; }

			internal static RegistryKey GetOrAddRegistryKey(string keyPath)
			{
				if (RegistryKeys.TryGetValue(keyPath, out RegistryKey tmpRegistryKey))
					return tmpRegistryKey;
				
				// CreateSubKey opens the path if it exists or creates it, writable, so even a read
				// through GetValue or TryCheckKey can create an empty key path.
				RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(keyPath, true);
				// If another thread added the same path after the lookup above, TryAdd fails and
				// this throws; the public Try methods catch and log it.
				return RegistryKeys.TryAdd(keyPath, registryKey) ? registryKey : throw new InvalidOperationException("Failed to add the key " + keyPath + " to dictionary");
			}

			internal static RegistryKey GetRegistryKey(string keyPath)
			{
				// Opens without creating and without caching, returning null when the path is
				// absent; only TryDeleteKey uses it.
				return Registry.CurrentUser.OpenSubKey(keyPath, true);
			}
		}

		public static bool TryGetValue<TValue>(string keyPath, string keyName, out TValue value, TValue defaultValue = default(TValue))
		{
			try
			{
				// A missing value yields defaultValue and still returns true; false comes only
				// when reading or converting throws, such as a cast to a mismatched type.
				value = OmenCommandCenterRegistry.GetValue(keyPath, keyName, defaultValue);
                return true;
			}
			catch (Exception ex)
			{
				CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryGetValue)}<{typeof(TValue).Name}> Key: {keyName} Exception: {ex}");
				value = default(TValue);
                return false;
			}
		}

		public static bool TryCheckKey(string keyPath, string keyName)
		{
			try
			{
				// True only when the value exists.
				return null != StaticOmenCommandCenterRegistry.GetOrAddRegistryKey(keyPath)?.GetValue(keyName);
			}
			catch (Exception ex)
			{
				CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryCheckKey)}<{nameof(Boolean)}> Key: {keyName} Exception: {ex}");
				return false;
			}
		}

		public static void TryDeleteKey(string keyPath, string keyName)
		{
			try
			{
				var registryKey = StaticOmenCommandCenterRegistry.GetRegistryKey(keyPath);
				// DeleteValue throws when the value name is absent, and the catch below logs that.
				registryKey?.DeleteValue(keyName);
				if(registryKey == null)
				{
					CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryDeleteKey)}<{nameof(Boolean)}> Key: {keyName} Exception: Failed to add the key {keyPath} to dictionary");
				}
			}
			catch (Exception ex)
			{
                CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryDeleteKey)}<{nameof(Boolean)}> Key: {keyName} Exception: {ex}");
			}
		}

		#region Get
		private const string OMEN_ROOT_KEY = @"SOFTWARE\IXVEVO\OMEN Ally";

		/// <summary>
		/// No default is passed, so a missing value yields default(TValue) with a true result.
		/// </summary>
		public static bool TryGetValueFromRoot<TValue>(string key, out TValue value)
			=> OmenCommandCenterRegistry.TryGetValue(OMEN_ROOT_KEY, key, out value);

		private static readonly string _omenSettingKey = $@"{OMEN_ROOT_KEY}\Settings";
		public static bool TryGetValueFromSettings<TValue>(string keyName, out TValue value, TValue defaultValue = default(TValue))
			=> OmenCommandCenterRegistry.TryGetValue(_omenSettingKey, keyName, out value, defaultValue);

		public static bool TryCheckKeyExistInSettings(string keyName)
			=> TryCheckKey(_omenSettingKey, keyName);

		public static void TryDeleteKeyFromSettings(string keyName)
			=> TryDeleteKey(_omenSettingKey, keyName);

		public static bool TryGetValueFromHKLM<TValue> (string subKeyName, string valueName, out TValue value)
		{
            try
            {
				// Local machine keys are opened per call, read-only and disposed, never cached.
				using (RegistryKey registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
				using (RegistryKey subKey = registryKey.OpenSubKey(subKeyName))
				{
					if (subKey != null)
					{
						// A type mismatch throws InvalidCastException; a missing value casts to
						// null for reference types and throws for value types, and both throws end
						// in the catch.
						value = (TValue)subKey.GetValue(valueName);
						return true;
					}
				}
            }
			catch (Exception ex)
			{
				CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryGetValueFromHKLM)}<{typeof(TValue).Name}> Key: {subKeyName} Exception: {ex}");
			}

			value = default(TValue);
            return false;
        }

		public static string[] TryGetSubKeysFromHKLM(string subKeyName)
		{
            try
            {
				using (RegistryKey registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
				using (RegistryKey subKey= registryKey.OpenSubKey(subKeyName))
				{
					if (subKey != null)
					{
						return subKey.GetSubKeyNames();
					}
				}
			}
            catch (Exception ex)
			{
				CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryGetSubKeysFromHKLM)} Exception: {ex}");
			}

			// An absent key and a failure both return an empty array, so callers cannot tell them
			// apart.
			return Array.Empty<string>();
		}

		public static bool IsValueSetInSettings<TValue>(string keyName, TValue expectedValue) =>
			IsValueSet(_omenSettingKey, keyName, expectedValue);

		public static bool IsValueSet<TValue>(string keyPath, string keyName, TValue expectedValue) =>
			TryGetValue(keyPath, keyName, out TValue value) && object.Equals(value, expectedValue);

		#endregion

		#region Set
		public static bool TrySetValue<TValue>(string keyPath, string keyName, TValue value, RegistryValueKind registryValueKind = RegistryValueKind.Unknown)
		{
			try
			{
				// Null values and empty names are rejected before any key is opened or created.
				if (string.IsNullOrEmpty(keyName) || value is null)
				{
					return false;
				}

				RegistryKey registryKey = StaticOmenCommandCenterRegistry.GetOrAddRegistryKey(keyPath);
				if (registryKey is null)
				{
					return false;
				}

				Type valueType = value.GetType();
				if (valueType.IsAssignableFrom(typeof(long)) || valueType.IsAssignableFrom(typeof(ulong)))
				{
					// With Unknown, SetValue would store a long as a string, so QWord is forced
					// for 64-bit integers.
					registryValueKind = RegistryValueKind.QWord;
				}
				else if (valueType.IsAssignableFrom(typeof(bool)))
				{
					// Unsafe.As reads the value as bool without boxing, which is valid because the
					// runtime type was just found to be bool.
					int valueToBeSet = Unsafe.As<TValue, bool>(ref value) ? 1 : 0;
					registryKey.SetValue(keyName, valueToBeSet, registryValueKind);
				}

				registryKey.SetValue(keyName, value, registryValueKind);
				return true;
			}
			catch (Exception ex)
			{
				CoreUtilitiesLogger.LogError($"{nameof(OmenCommandCenterRegistry)}.{nameof(TryGetValue)}<{typeof(TValue).Name}> Key: {keyName} Exception: {ex}");
				return false;
			}
		}

		public static bool TrySetValueToRoot<TValue>(string keyName, TValue value) =>
			OmenCommandCenterRegistry.TrySetValue(OMEN_ROOT_KEY, keyName, value);

		public static bool TrySetValueToSettings<TValue>(string keyName, TValue value) =>
			OmenCommandCenterRegistry.TrySetValue(_omenSettingKey, keyName, value);

		#endregion

		#region Dispose
		/// <summary>
		/// Disposes the shared cached keys and removes them from the dictionary, so later calls on
		/// any instance open them again.
		/// </summary>
		public void Dispose()
		{
			// Keys returns a snapshot, so removing entries inside the loop is allowed; TryRemove
			// makes each key be disposed only once even if another thread removes the same path.
			foreach(string keyPath in StaticOmenCommandCenterRegistry.RegistryKeys.Keys)
			{
				if (StaticOmenCommandCenterRegistry.RegistryKeys.TryRemove(keyPath, out RegistryKey registryKey))
					registryKey.Dispose();
			}
		}
		#endregion

		#region IOmenCommandCenterRegistry
		/// <summary>
		/// Interface callers are forwarded to the static members, so they use the same shared
		/// cache.
		/// </summary>
		bool IOmenCommandCenterRegistry.TryGetValueFromSettings<T>(string keyName, out T value, T defaultValue)
			=> OmenCommandCenterRegistry.TryGetValueFromSettings(keyName, out value, defaultValue);

		bool IOmenCommandCenterRegistry.TrySetValueToSettings<T>(string keyName, T value)
			=> OmenCommandCenterRegistry.TrySetValueToSettings(keyName, value);
        #endregion

        /// <summary>
        /// Has no try/catch, so any failure reaches the caller; TryGetValue turns it into a logged
        /// false.
        /// </summary>
        internal static TValue GetValue<TValue>(string keyPath, string keyName, TValue defaultValue = default(TValue))
		{
			RegistryKey registryKey = StaticOmenCommandCenterRegistry.GetOrAddRegistryKey(keyPath);
			object outValue = registryKey?.GetValue(keyName);
			if (outValue == null)
				return defaultValue;
			RegistryValueKind registryValue = registryKey.GetValueKind(keyName);

			Type tValue = typeof(TValue);
			// This holds for bool and also for object, so a request for object also gets the value
			// converted to bool.
			if(tValue.IsAssignableFrom(typeof(bool)))
			{
				bool boolValue = false;
				if (registryValue == RegistryValueKind.String)
				{
					string str = outValue.ToString();
					// "1" parses as int and gives true and "0" gives false; "True" falls back to
					// Convert.ToBoolean(string), while text such as "yes" throws FormatException.
					boolValue = int.TryParse(str, out int nValue)
						? Convert.ToBoolean(nValue)
						: Convert.ToBoolean(str);
				}
				else
				{
					// For a non-string kind such as DWord, 0 gives false and any nonzero number
					// gives true.
					boolValue = Convert.ToBoolean(outValue);
				}
				return (TValue)(object)boolValue;
			}

			// Only String-kind values are parsed; for example "7" becomes 7, while a stored DWord
			// skips this branch and reaches the direct cast at the end.
			if (tValue.IsAssignableFrom(typeof(int))
				&& registryValue == RegistryValueKind.String
				&& int.TryParse(outValue.ToString(), out int intValue))
			{
				return Unsafe.As<int, TValue>(ref intValue);
			}

			if (tValue.IsAssignableFrom(typeof(double))
				&& registryValue == RegistryValueKind.String 
				&& double.TryParse(outValue.ToString(), out double doubleValue))
			{
				// double.TryParse uses the current culture, so "2.5" parses only where the dot is
				// the decimal separator.
				return Unsafe.As<double, TValue>(ref doubleValue);
			}

			// Direct unbox: a QWord read as int throws InvalidCastException, which TryGetValue
			// catches.
			return (TValue)outValue;
		}
	}
}
