using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    /// <summary>
    /// Applies or reverts config changes. The bool result reports whether the operation succeeded.
    /// </summary>
    public interface IAppConfigsOptimizer
    {
        /// <summary>
        /// Takes no cancellation token, so a call in progress cannot be cancelled through this
        /// interface.
        /// </summary>
        Task<bool> OptimizeAppConfigsAsync(OptimizeAppInfo optimizeAppInfo);

        /// <summary>
        /// Reverts app's config file back to original file based on the backup
        /// </summary>
        /// <param name="app">The application</param>
        Task<bool> RevertAppConfigsAsync(App app);
    }
}
