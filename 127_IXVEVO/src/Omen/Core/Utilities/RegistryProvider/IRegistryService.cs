using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Utilities.RegistryProvider
{
    /// <summary>
    /// Opens registry keys by hive, path and view; every key returned must be disposed by the
    /// caller.
    /// </summary>
    public interface IRegistryService
    {
        /// <summary>
        /// Gets or creates a <see cref="IRegistryKey"/> at the specified registry key path
        /// </summary>
        /// <param name="keyPath">The registry key path to open or create</param>
        /// <param name="registryHive">The registry hive containing path</param>
        /// <param name="writeable">True to open the registry key with write access, otherwise false</param>
        /// <param name="registryView">The registry view to use</param>
        IRegistryKey GetOrCreateRegistryKey(string keyPath, RegistryHive registryHive, bool writeable = false, RegistryView registryView = RegistryView.Default);

        /// <summary>
        /// Gets a <see cref="IRegistryKey"/> at the specified registry key path
        /// </summary>
        /// <param name="keyPath">The registry key path to open</param>
        /// <param name="registryHive">The registry hive containing path</param>
        /// <param name="writeable">True to open the registry key with write access, otherwise false</param>
        /// <param name="registryView">The registry view to use</param>
        IRegistryKey GetRegistryKey(string keyPath, RegistryHive registryHive, bool writeable = false, RegistryView registryView = RegistryView.Default);

        /// <summary>
        /// Tries to get or create a <see cref="IRegistryKey"/> at the specified registry key path
        /// </summary>
        /// <param name="keyPath">The registry key path to open or create</param>
        /// <param name="registryHive">The registry hive containing path</param>
        /// <param name="registryKey">The registry key if registry key exists or created, otherwise null</param>
        /// <param name="writeable">True to open the registry key with write access, otherwise false</param>
        /// <param name="registryView">The registry view to use</param>
        bool TryGetOrCreateRegistryKey(string keyPath, RegistryHive registryHive, out IRegistryKey registryKey, bool writeable = false,
            RegistryView registryView = RegistryView.Default);

        /// <summary>
        /// Tries to get a <see cref="IRegistryKey"/> at the specified registry key path
        /// </summary>
        /// <param name="keyPath">The registry key path to open</param>
        /// <param name="registryHive">The registry hive containing path</param>
        /// <param name="registryKey">The registry key if registry found, otherwise null</param>
        /// <param name="writeable">True to open the registry key with write access, otherwise false</param>
        /// <param name="registryView">The registry view to use</param>
        bool TryGetRegistryKey(string keyPath, RegistryHive registryHive, out IRegistryKey registryKey, bool writeable = false, RegistryView registryView = RegistryView.Default);
    }
}
