using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background.Providers.Collections
{
    /// <summary>
    /// Store all existing application user providers <see cref="IPlatformUserProvider"/>
    /// </summary>
    public interface IPlatformUserProviderCollection : IReadOnlyCollection<IPlatformUserProvider>
    {
        /// <summary>
        /// Gets the user provider with the Platform specified.
        /// </summary>
        /// <param name="platform">The platform of the user</param>
        /// <returns>The user provider</returns>
        IPlatformUserProvider GetPlatformUserProvider(Platform platform);
    }
}
