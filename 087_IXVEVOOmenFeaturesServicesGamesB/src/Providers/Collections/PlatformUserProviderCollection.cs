/*
 * Holds two platform user providers built in the constructor and chooses between them by platform:
 * Platform.steam gets the one built with the registry service, and every other platform gets the
 * default one.
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using System.Collections;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background.Providers.Collections
{
    /// <summary>
    /// <see cref="IPlatformUserProviderCollection"/> implementation.
    /// </summary>
    public class PlatformUserProviderCollection : IPlatformUserProviderCollection
    {
        private readonly List<IPlatformUserProvider> _platformUserProviders;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="registryService">Registry access service.</param>
        public PlatformUserProviderCollection(IRegistryService registryService)
        {
            // GetPlatformUserProvider relies on this order: index 0 must stay the steam provider
            // and index 1 the fallback, so reordering or inserting entries changes which provider
            // a platform gets.
            _platformUserProviders = new List<IPlatformUserProvider>
            {
                new SteamPlatformUserProvider(registryService),
                new DefaultPlatformUserProvider()
            };
        }

        /// <inheritdoc cref="IPlatformUserProviderCollection.GetPlatformUserProvider(Platform)" />
        public IPlatformUserProvider GetPlatformUserProvider(Platform platform)
        {
            if (platform == Platform.steam)
            {
                return _platformUserProviders[0];
            }

            // Any value other than Platform.steam falls back to the default provider.
            return _platformUserProviders[1];
        }

        /// <inheritdoc cref="IReadOnlyCollection{T}.Count"/>
        public int Count => _platformUserProviders.Count;

        /// <inheritdoc cref="IEnumerable{T}.GetEnumerator"/>
        public IEnumerator<IPlatformUserProvider> GetEnumerator() => _platformUserProviders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _platformUserProviders.GetEnumerator();
    }
}
