/*
 * Wraps a Microsoft.Win32 RegistryKey behind IRegistryKey and forwards nearly every member
 * straight to it. Sub-key calls return new wrappers around the returned handles, and each of those
 * must be disposed by the caller. It differs from the raw key in three places: a blank path in
 * CreateSubKey returns this same instance, OpenSubKey throws KeyNotFoundException instead of
 * returning null, and TryGetValue reports a missing value or a failed cast as false rather than
 * throwing.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Utilities.RegistryProvider
{
    /// <summary>
    /// Encapsulate Windows Registry Key usage
    /// </summary>
    /// <remarks>
    /// Initializes a new instance of the <see cref="WindowsRegistryKey" /> class.
    /// </remarks>
    /// <param name="registryKey">Windows Registry Key to encapsulate</param>
    internal sealed class WindowsRegistryKey(RegistryKey registryKey) : IRegistryKey
    {
        /// <summary>
        /// Gets the Windows Registry Key
        /// </summary>
        private RegistryKey RegistryKey { get; } = registryKey;

        /// <inheritdoc />
        public string Name => RegistryKey.Name;

        /// <inheritdoc />
        public int SubKeyCount => RegistryKey.SubKeyCount;

        /// <inheritdoc />
        public int ValueCount => RegistryKey.ValueCount;

        /// <inheritdoc />
        public RegistryView View => RegistryKey.View;

        /// <inheritdoc />
        public void Close()
        {
            RegistryKey.Close();
        }

        /// <inheritdoc />
        public IRegistryKey CreateSubKey(
            string subKeyPath,
            bool writable = false,
            RegistryOptions registryOptions = RegistryOptions.None)
        {
            // A blank or whitespace path returns this instance, not a new handle, so disposing the
            // result also closes this key.
            if (string.IsNullOrWhiteSpace(subKeyPath)) return this;

            // The sub-key is opened if it exists or created if not; each call yields a fresh
            // wrapper with its own handle.
            return new WindowsRegistryKey(RegistryKey.CreateSubKey(subKeyPath, writable, registryOptions));
        }

        /// <inheritdoc />
        public void DeleteSubKey(string subKeyPath, bool throwOnMissingSubKey = true)
        {
            RegistryKey.DeleteSubKey(subKeyPath, throwOnMissingSubKey);
        }

        /// <inheritdoc />
        public void DeleteSubKeyTree(string subKeyPath, bool throwOnMissingSubKey = true)
        {
            RegistryKey.DeleteSubKeyTree(subKeyPath, throwOnMissingSubKey);
        }

        /// <inheritdoc />
        public void DeleteValue(string valueName, bool throwOnMissingValue = true)
        {
            RegistryKey.DeleteValue(valueName, throwOnMissingValue);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Close();
            RegistryKey.Dispose();
        }

        /// <inheritdoc />
        public string[] GetSubKeyNames()
        {
            return RegistryKey.GetSubKeyNames();
        }

        /// <inheritdoc />
        public TType GetValue<TType>(
            string valueName,
            TType defaultValue = default,
            RegistryValueOptions registryValueOptions = RegistryValueOptions.None)
        {
            // An absent value yields defaultValue; a stored value of another type, such as a DWord
            // read as string, makes the cast throw InvalidCastException.
            return (TType)RegistryKey.GetValue(valueName, defaultValue, registryValueOptions);
        }

        /// <inheritdoc />
        public RegistryValueKind GetValueKind(string valueName)
        {
            return RegistryKey.GetValueKind(valueName);
        }

        /// <inheritdoc />
        public string[] GetValueNames()
        {
            return RegistryKey.GetValueNames();
        }

        /// <inheritdoc />
        public IRegistryKey OpenSubKey(string subKeyPath, bool writable = false)
        {
            var registryEntry = RegistryKey.OpenSubKey(subKeyPath, writable);

            // The registry returns null for a missing sub-key; it is turned into an exception
            // carrying the path.
            if (registryEntry == null)
                throw new KeyNotFoundException(subKeyPath);

            return new WindowsRegistryKey(registryEntry);
        }

        /// <inheritdoc />
        public void SetValue(string valueName, object value)
        {
            RegistryKey.SetValue(valueName, value);
        }

        /// <inheritdoc />
        public void SetValue(string valueName, object value, RegistryValueKind registryValueKind)
        {
            RegistryKey.SetValue(valueName, value, registryValueKind);
        }

        /// <inheritdoc />
        public bool TryGetValue<TType>(
            string valueName,
            out TType value,
            RegistryValueOptions registryValueOptions = RegistryValueOptions.None)
        {
            var valueNameCheck = RegistryKey.GetValueNames();
            // The name list is searched with the default string comparer, which is case-sensitive,
            // so a name that differs only in case from the stored one returns false.
            if (!valueNameCheck.Contains(valueName))
            {
                value = default;

                return false;
            }

            try
            {
                // The name was just found, so the null default is only reached if the value is
                // removed in between; a type mismatch lands in the catch below.
                value = (TType)RegistryKey.GetValue(valueName, null, registryValueOptions);

                return true;
            }
            catch (Exception)
            {
            }

            // Reached only after a failed read or cast, so callers see the same false and default
            // as for a missing name.
            value = default;

            return false;
        }
    }
}
