using Microsoft.Win32;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.RegistryProvider
{
    /// <summary>
    ///     Registry Service Interface.
    /// </summary>
    public interface IRegistryService
    {
        /// <summary>
        ///     Gets registry key located in OpenBaseKey(<paramref name="registryHive" />,
        ///     <paramref name="registryView" />) and <paramref name="keyPath" />.
        /// </summary>
        /// <param name="keyPath">Sub key path.</param>
        /// <param name="registryHive">Registry hive.</param>
        /// <param name="writeable">Optional, allows for modifying the registry.</param>
        /// <param name="registryView">Registry view, default value <see cref="RegistryView.Default" />.</param>
        /// <returns>Returns new instance <see cref="IRegistryKey" />.</returns>
        IRegistryKey GetRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        );

        /// <summary>
        ///     Gets or creates registry key located in OpenBaseKey(<paramref name="registryHive" />,
        ///     <paramref name="registryView" />) and <paramref name="keyPath" />.
        /// </summary>
        /// <param name="keyPath">Sub key path.</param>
        /// <param name="registryHive">Registry hive.</param>
        /// <param name="writeable">Optional, allows for modifying the registry.</param>
        /// <param name="registryView">Registry view, default value <see cref="RegistryView.Default" />.</param>
        /// <returns>Returns new instance <see cref="IRegistryKey" />.</returns>
        IRegistryKey GetOrCreateRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        );

        /// <summary>
        ///     Try Getting registry key located in OpenBaseKey(<paramref name="registryHive" />,
        ///     <paramref name="registryView" />) and <paramref name="keyPath" />.
        /// </summary>
        /// <param name="keyPath">Sub key path.</param>
        /// <param name="registryHive">Registry hive.</param>
        /// <param name="registryKey">
        ///     <see cref="IRegistryKey" />.
        /// </param>
        /// <param name="writeable">Optional, allows for modifying the registry.</param>
        /// <param name="registryView">Registry view, default value <see cref="RegistryView.Default" />.</param>
        /// <returns>Returns <see langword="true" />, when operation succeeds.</returns>
        bool TryGetRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            out IRegistryKey registryKey,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        );

        /// <summary>
        ///     Try Getting or creating registry key located in OpenBaseKey(<paramref name="registryHive" />,
        ///     <paramref name="registryView" />) and <paramref name="keyPath" />.
        /// </summary>
        /// <param name="keyPath">Sub key path.</param>
        /// <param name="registryHive">Registry hive.</param>
        /// <param name="registryKey">
        ///     <see cref="IRegistryKey" />.
        /// </param>
        /// <param name="writeable">Optional, allows for modifying the registry.</param>
        /// <param name="registryView">Registry view, default value <see cref="RegistryView.Default" />.</param>
        /// <returns>Returns <see langword="true" />, when operation succeeds.</returns>
        bool TryGetOrCreateRegistryKey(
            string keyPath,
            RegistryHive registryHive,
            out IRegistryKey registryKey,
            bool writeable = false,
            RegistryView registryView = RegistryView.Default
        );
    }
}
