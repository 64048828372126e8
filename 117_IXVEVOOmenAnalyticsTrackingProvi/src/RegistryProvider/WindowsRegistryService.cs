/*
 * Opens keys under a given hive and view and returns them wrapped as IRegistryKey. The base key is
 * open only for the lookup and is disposed right after, while the returned subkey stays open and
 * belongs to the caller. The Try variants call the throwing versions and turn any exception into
 * false with a null key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.RegistryProvider
{
    /// <summary>
    ///     Windows isolation of registry.
    /// </summary>
    public sealed class WindowsRegistryService : IRegistryService
    {
        public IRegistryKey GetRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        )
        {
            // A blank path is rejected before any registry access; whitespace-only paths also get
            // ArgumentNullException, not just null.
            if (string.IsNullOrWhiteSpace(keyPath)) throw new ArgumentNullException(nameof(keyPath));

            RegistryKey registryKeyValue;
            using (var registryKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            {
                registryKeyValue = registryKey.OpenSubKey(keyPath, writeable);
                if (registryKeyValue is null)
                {
                    throw new KeyNotFoundException(keyPath);
                }
            }

            return new WindowsRegistryKey(registryKeyValue);
        }

        public IRegistryKey GetOrCreateRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        )
        {
            if (string.IsNullOrWhiteSpace(keyPath)) throw new ArgumentNullException(nameof(keyPath));

            RegistryKey registryKeyValue;
            using (var registryKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            {
                // RegistryKey.CreateSubKey opens the key if it exists, otherwise it creates the
                // key and any missing parents. A null result is reported as
                // InvalidOperationException.
                registryKeyValue = registryKey.CreateSubKey(keyPath, writeable);
                if (registryKeyValue is null)
                {
                    throw new InvalidOperationException(keyPath);
                }
            }

            return new WindowsRegistryKey(registryKeyValue);
        }


        public bool TryGetRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            out IRegistryKey registryKey,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        )
        {
            // Every exception becomes a false result, including the blank-path
            // ArgumentNullException, KeyNotFoundException and access errors.
            try {
                registryKey = GetRegistryKey(keyPath, registryHive, writeable, registryView);
            }
            catch (Exception)
            {
                registryKey = default;
                return false;
            }

            return true;
        }

        public bool TryGetOrCreateRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            out IRegistryKey registryKey,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        )
        {
            try
            {
                registryKey = GetOrCreateRegistryKey(keyPath, registryHive, writeable, registryView);
            }
            catch (Exception)
            {
                registryKey = default;
                return false;
            }

            return true;
        }

    }
}
