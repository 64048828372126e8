using Microsoft.Win32;
using System;

namespace IXVEVO.Omen.Core.Utilities.RegistryProvider
{
    /// <summary>
    /// Wrapper over a registry key; it is disposable, so callers that open or create subkeys must
    /// dispose what they get.
    /// </summary>
    public interface IRegistryKey : IDisposable
    {
        /// <summary>
        /// Gets the name of this registry key
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the number of sub keys of this registry key
        /// </summary>
        int SubKeyCount { get; }

        /// <summary>
        /// Gets the number of values of this registry key
        /// </summary>
        int ValueCount { get; }

        /// <summary>
        /// Gets the view of this registry key
        /// </summary>
        RegistryView View { get; }

        /// <summary>
        /// Closes the registry key
        /// </summary>
        void Close();

        /// <summary>
        /// Creates a new subkey, or opens an existing subkey
        /// </summary>
        /// <param name="subKeyPath">Path of subkey to create or open</param>
        /// <param name="writable">True to open in writable mode, otherwise false</param>
        /// <param name="registryOptions">Registry options when creating key</param>
        /// <returns>A <see cref="IRegistryKey"/> representing the subkey</returns>
        IRegistryKey CreateSubKey(string subKeyPath, bool writable = false, RegistryOptions registryOptions = RegistryOptions.None);

        /// <summary>
        /// Deletes the specified subkey
        /// </summary>
        /// <param name="subKeyPath">The subkey path to delete</param>
        /// <param name="throwOnMissingSubKey">Indicates whether to throw an exception if the specified subkey does not exist</param>
        void DeleteSubKey(string subKeyPath, bool throwOnMissingSubKey = true);

        /// <summary>
        /// Deletes the specified subkey tree, and all child subkeys recursively
        /// </summary>
        /// <param name="subKeyPath">The subkey path to delete</param>
        /// <param name="throwOnMissingSubKey">Indicates whether to throw an exception if the specified subkey does not exist</param>
        void DeleteSubKeyTree(string subKeyPath, bool throwOnMissingSubKey = true);

        /// <summary>
        /// Deletes the specified value
        /// </summary>
        /// <param name="valueName">The name of the registry value to delete</param>
        /// <param name="throwOnMissingValue">Indicates whether to throw an exception if the specified value does not exist</param>
        void DeleteValue(string valueName, bool throwOnMissingValue = true);

        /// <summary>
        /// Retrieves the subkey names for this registry key
        /// </summary>
        /// <returns>An array of strings containing the names of subkeys</returns>
        string[] GetSubKeyNames();

        /// <summary>
        /// Retrieves the value associated with the specified name
        /// </summary>
        /// <typeparam name="T">The type of registry key value</typeparam>
        /// <param name="valueName">The name of registry value to retrieve</param>
        /// <param name="defaultValue">The value to return if valueName does not exist</param>
        /// <param name="registryValueOptions">Registry options when getting value</param>
        /// <returns>The value associated with valueName, if valueName exists, otherwise defaultValue</returns>
        T GetValue<T>(string valueName, T defaultValue = default, RegistryValueOptions registryValueOptions = RegistryValueOptions.None);

        /// <summary>
        /// Retrieves the <see cref="RegistryValueKind"/> of the value associated with the specified name
        /// </summary>
        /// <param name="valueName">The name of registry value to retrieve</param>
        /// <returns>The <see cref="RegistryValueKind"/> of the value</returns>
        RegistryValueKind GetValueKind(string valueName);

        /// <summary>
        /// Gets the names of all values stored within this key
        /// </summary>
        /// <returns>An array of strings that represents the value names stored within this key</returns>
        string[] GetValueNames();

        /// <summary>
        /// Retrieves a subkey
        /// </summary>
        /// <param name="subKeyPath">The path of the subkey to retrieve</param>
        /// <param name="writable">True to open the subkey as writable, otherwise false</param>
        /// <returns>A <see cref="IRegistryKey"/> representing the subkey</returns>
        IRegistryKey OpenSubKey(string subKeyPath, bool writable = false);

        /// <summary>
        /// Sets the specified value
        /// </summary>
        /// <param name="valueName">The name of the registry value to set</param>
        /// <param name="value">The registry value to set</param>
        void SetValue(string valueName, object value);

        /// <summary>
        /// Sets the specified value
        /// </summary>
        /// <param name="valueName">The name of the registry value to set</param>
        /// <param name="value">The registry value to set</param>
        /// <param name="registryValueKind">The registry data type to use when storing data</param>
        void SetValue(string valueName, object value, RegistryValueKind registryValueKind);

        /// <summary>
        /// Retrieves the value associated with the specified name
        /// </summary>
        /// <typeparam name="T">The type of registry key value</typeparam>
        /// <param name="valueName">The name of registry value to retrieve</param>
        /// <param name="value">Value of registry value, if valueName exits</param>
        /// <param name="registryValueOptions">Registry options when getting value</param>
        /// <returns>True if valueName exists, otherwise false</returns>
        bool TryGetValue<T>(string valueName, out T value, RegistryValueOptions registryValueOptions = RegistryValueOptions.None);
    }
}
