/*
 * Opens registry keys by hive, view and path, either opening an existing key or creating it, and
 * hands each back wrapped in WindowsRegistryKey. The base hive key lives only for the call and is
 * disposed on return; the sub-key handle is separate and the caller owns and disposes it. The Get
 * methods throw on a blank path or a failed open, while the Try methods turn any exception into
 * false with a null key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Utilities.RegistryProvider
{
    /// <summary>
    /// Windows Registry Helper
    /// </summary>
    public sealed class WindowsRegistryService : IRegistryService
    {
        /// <inheritdoc />
        public IRegistryKey GetOrCreateRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default)
        {
            // Whitespace-only paths are also rejected, with ArgumentNullException even though the
            // value is not null.
            if (string.IsNullOrWhiteSpace(keyPath))
                throw new ArgumentNullException(nameof(keyPath));

            // Disposing the hive at method end does not close the sub-key opened from it.
            using var hive = RegistryKey.OpenBaseKey(registryHive, registryView);
            var registrySubKey = hive.CreateSubKey(keyPath, writeable);

            // A null from CreateSubKey becomes InvalidOperationException with the path as its
            // message.
            if (registrySubKey == null)
                throw new InvalidOperationException(keyPath);

            return new WindowsRegistryKey(registrySubKey);
        }

        /// <inheritdoc />
        public IRegistryKey GetRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default)
        {
            if (string.IsNullOrWhiteSpace(keyPath))
                throw new ArgumentNullException(nameof(keyPath));

            using var hive = RegistryKey.OpenBaseKey(registryHive, registryView);
            // A missing key comes back as null and is turned into KeyNotFoundException below.
            var registrySubKey = hive.OpenSubKey(keyPath, writeable);

            if (registrySubKey == null)
                throw new KeyNotFoundException(keyPath);

            return new WindowsRegistryKey(registrySubKey);
        }

        /// <inheritdoc />
        public bool TryGetOrCreateRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            out IRegistryKey registryKey,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default)
        {
            try
            {
                // Every failure, including the blank-path and access exceptions, yields false, so
                // the cause is not reported.
                registryKey = GetOrCreateRegistryKey(keyPath, registryHive, writeable, registryView);
            }
            catch (Exception)
            {
                registryKey = null;

                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public bool TryGetRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            out IRegistryKey registryKey,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default)
        {
            try
            {
                // A missing key, blank path or denied access all end as false with registryKey set
                // to null.
                registryKey = GetRegistryKey(keyPath, registryHive, writeable, registryView);
            }
            catch (Exception)
            {
                registryKey = null;

                return false;
            }

            return true;
        }
    }
}
