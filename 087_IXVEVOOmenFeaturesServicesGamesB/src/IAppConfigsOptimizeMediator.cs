using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    /// <summary>
    /// Entry point for tuning supported apps' config files in the background.
    /// </summary>
    public interface IAppConfigsOptimizeMediator
    {
        /// <summary>
        /// Starts optimizing applications' configs in background, such as increasing the video quality slider <br/>
        /// Returns once one of the sub-tasks are done <br/>
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to stop execution once possible</param>
        /// <returns>The <see cref="Task"/></returns>
        Task StartOptimizingAppConfigsInBackgroundAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Tries increasing the video quality slider for the supported apps by analyzing their app configs<br/>
        /// If the config file is missing or is in an invalid format, no action will be taken
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        Task OptimizeAppConfigsAsync(CancellationToken cancellationToken = default);
    }
}
