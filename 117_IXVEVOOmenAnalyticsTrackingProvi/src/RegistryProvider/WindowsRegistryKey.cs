/*
 * Exposes a Microsoft.Win32 RegistryKey through IRegistryKey, with most members forwarding
 * straight to the wrapped key. Creating, opening and reading values add checks of their own.
 * Disposing closes and then disposes the wrapped handle. Each subkey opened or created comes back
 * as a new wrapper that the caller must dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.RegistryProvider
{
    /// <summary>
    ///     Windows isolation of <see cref="RegistryKey" />
    /// </summary>
    internal sealed class WindowsRegistryKey : IRegistryKey
    {
        public WindowsRegistryKey(RegistryKey registryKey)
        {
            RegistryKey = registryKey;
        }

        public string Name => RegistryKey.Name;

        public int SubKeyCount => RegistryKey.SubKeyCount;

        public int ValueCount => RegistryKey.ValueCount;

        public RegistryView View => RegistryKey.View;

        private RegistryKey RegistryKey { get; }

        public void Close()
        {
            RegistryKey.Close();
        }

        public IRegistryKey CreateSubKey(
            string subKeyPath,
            bool writable = false,
            RegistryOptions registryOptions = RegistryOptions.None
        )
        {
            // A null, empty or whitespace path returns this same wrapper rather than a new one, so
            // disposing that result also closes this key.
            if (string.IsNullOrWhiteSpace(subKeyPath)) return this;

            var result = RegistryKey.CreateSubKey(subKeyPath, writable, registryOptions);
            return new WindowsRegistryKey(result);
        }

        public void DeleteSubKey(string subKeyPath, bool throwOnMissingSubKey = true)
        {
            RegistryKey.DeleteSubKey(subKeyPath, throwOnMissingSubKey);
        }

        public void DeleteSubKeyTree(string subKeyPath, bool throwOnMissingSubKey = true)
        {
            RegistryKey.DeleteSubKeyTree(subKeyPath, throwOnMissingSubKey);
        }

        public void DeleteValue(string valueName, bool throwOnMissingValue = true)
        {
            RegistryKey.DeleteValue(valueName, throwOnMissingValue);
        }

        public void Dispose()
        {
            Close();
            RegistryKey.Dispose();
        }

        public string[] GetSubKeyNames()
        {
            return RegistryKey.GetSubKeyNames();
        }

        public T GetValue<T>(
            string valueName,
            T defaultValue = default,
            RegistryValueOptions registryValueOptions = RegistryValueOptions.None
        )
        {
            // RegistryKey.GetValue returns defaultValue when the value is missing. The cast throws
            // InvalidCastException when the stored kind doesn't match T, for example a DWORD read
            // as string.
            return (T)RegistryKey.GetValue(valueName, defaultValue, registryValueOptions);
        }

        public RegistryValueKind GetValueKind(string valueName)
        {
            return RegistryKey.GetValueKind(valueName);
        }

        public string[] GetValueNames()
        {
            return RegistryKey.GetValueNames();
        }

        public IRegistryKey OpenSubKey(string subKeyPath, bool writable = false)
        {
            var registryKey = RegistryKey.OpenSubKey(subKeyPath, writable);
            // Win32 OpenSubKey returns null for a missing path; here that becomes a
            // KeyNotFoundException instead.
            if (registryKey is null) 
            {
                throw new KeyNotFoundException(subKeyPath);
            }

            return new WindowsRegistryKey(registryKey);
        }

        public void SetValue(string valueName, object value)
        {
            RegistryKey.SetValue(valueName, value);
        }

        public void SetValue(string valueName, object value, RegistryValueKind registryValueKind)
        {
            RegistryKey.SetValue(valueName, value, registryValueKind);
        }

        public bool TryGetValue<T>(string valueName, out T value, RegistryValueOptions registryValueOptions = RegistryValueOptions.None)
        {
            // Checks the value names first, so a missing value returns false without a read. A
            // present value that fails the cast to T also returns false, with value set to
            // default.
            var exists = RegistryKey.GetValueNames().Contains(valueName);

            if (false == exists)
            {
                value = default;
                return false;
            }

            try
            {
                value = (T)RegistryKey.GetValue(valueName, null, registryValueOptions);
                return true;
            }
            catch (Exception)
            {
                value = default;
                return false;
            }
        }
    }
}
