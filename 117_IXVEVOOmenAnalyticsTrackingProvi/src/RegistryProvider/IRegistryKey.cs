using System;
using Microsoft.Win32;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.RegistryProvider
{
    /// <summary>
    ///     Generic registry key.
    /// </summary>
    public interface IRegistryKey : IDisposable
    {
        /// <summary>
        ///     Registry key name.
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     Subkey count.
        /// </summary>
        int SubKeyCount { get; }

        /// <summary>
        ///     Value count.
        /// </summary>
        int ValueCount { get; }

        /// <summary>
        ///     Registry view.
        /// </summary>
        RegistryView View { get; }

        /// <summary>
        ///     Closes handle to key.
        /// </summary>
        void Close();

        /// <summary>
        ///     Create subkey.
        /// </summary>
        /// <param name="subKeyPath">Subkey path.</param>
        /// <param name="writable">Allows to change key, can be obsolete parameter.</param>
        /// <param name="registryOptions">Creates volatile registry key.</param>
        /// <returns>Returns new <see cref="IRegistryKey" /> instance.</returns>
        IRegistryKey CreateSubKey(
            string subKeyPath,
            bool writable = false,
            RegistryOptions registryOptions = RegistryOptions.None
        );

        /// <summary>
        ///     Deletes subkey.
        /// </summary>
        /// <param name="subKeyPath">Subkey path.</param>
        /// <param name="throwOnMissingSubKey">
        ///     Indicates whether to raise an exception if <paramref name="subKeyPath" /> does not
        ///     exist.
        /// </param>
        void DeleteSubKey(string subKeyPath, bool throwOnMissingSubKey = true);

        /// <summary>
        ///     Deletes sub-keys tree.
        /// </summary>
        /// <param name="subKeyPath">Subkey path.</param>
        /// <param name="throwOnMissingSubKey">
        ///     Indicates whether to raise an exception if <paramref name="subKeyPath" /> does not
        ///     exist.
        /// </param>
        void DeleteSubKeyTree(string subKeyPath, bool throwOnMissingSubKey = true);

        /// <summary>
        ///     Deletes value.
        /// </summary>
        /// <param name="valueName">Value name.</param>
        /// <param name="throwOnMissingValue">
        ///     Indicates whether to raise an exception if <paramref name="valueName" /> does not
        ///     exist.
        /// </param>
        void DeleteValue(string valueName, bool throwOnMissingValue = true);

        /// <summary>
        ///     Gets subkeys names.
        /// </summary>
        /// <returns>Array of string.</returns>
        string[] GetSubKeyNames();

        /// <summary>
        ///     Gets registry value <typeparamref name="T" />.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="valueName">Value name.</param>
        /// <param name="defaultValue">Default value, if <paramref name="valueName" /> does not exist.</param>
        /// <param name="registryValueOptions">Optional.</param>
        /// <returns>Returns value of type <typeparamref name="T" />.</returns>
        T GetValue<T>(
            string valueName,
            T defaultValue = default,
            RegistryValueOptions registryValueOptions = RegistryValueOptions.None
        );

        /// <summary>
        ///     Gets <see cref="RegistryValueKind" /> of <paramref name="valueName" />.
        /// </summary>
        /// <param name="valueName">Value name.</param>
        /// <returns>Returns <see cref="RegistryValueKind" />.</returns>
        RegistryValueKind GetValueKind(string valueName);

        /// <summary>
        ///     Gets registry values names.
        /// </summary>
        /// <returns>Returns array of string.</returns>
        string[] GetValueNames();

        /// <summary>
        ///     Opens sub key with.
        /// </summary>
        /// <param name="subKeyPath">Sub key path</param>
        /// <param name="writable">Allows to change key, can be obsolete parameter.</param>
        /// <returns>
        ///     Returns new <see cref="IRegistryKey" /> instance; throws when path does not exist.
        /// </returns>
        IRegistryKey OpenSubKey(string subKeyPath, bool writable = false);

        /// <summary>
        ///     Sets registry value.
        /// </summary>
        /// <param name="valueName">Value name.</param>
        /// <param name="value">Value to set.</param>
        void SetValue(string valueName, object value);

        /// <summary>
        ///     Sets registry value.
        /// </summary>
        /// <param name="valueName">Value name.</param>
        /// <param name="value">Value to set.</param>
        /// <param name="registryValueKind">
        ///     Kind of registry value.
        ///     <see cref="RegistryValueKind" />.
        /// </param>
        void SetValue(string valueName, object value, RegistryValueKind registryValueKind);

        /// <summary>
        ///     Try getting registry value (<typeparamref name="T" />).
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="valueName">Value name.</param>
        /// <param name="value">Value got.</param>
        /// <param name="registryValueOptions">
        ///     Value specifying how a registry value is opened and what effect different
        ///     opening modes have on automatic keys.
        /// </param>
        /// <returns><see langword="true" />, when successful.</returns>
        bool TryGetValue<T>(string valueName, out T value,
            RegistryValueOptions registryValueOptions = RegistryValueOptions.None);
    }
}
