using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Providers
{
    /// <summary>
    /// Resolves the signed-in user of a single app and may throw on cancellation.
    /// </summary>
    public interface IApplicationUserProvider
    {
        /// <summary>
        /// Gets the active user ID of an app - e.g. the Epic user ID in Fortnite app
        /// </summary>
        /// <param name="app">The app to get the user ID</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/></param>
        /// <returns>The active user ID</returns>
        /// <exception cref="OperationCanceledException">Canceled</exception>
        Task<string> GetActiveUserIdAsync(App app, CancellationToken cancellationToken = default);
    }
}
