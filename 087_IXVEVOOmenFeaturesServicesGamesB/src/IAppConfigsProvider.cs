using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public interface IAppConfigsProvider
    {
        /// <summary>
        /// Gets the app configs for a given app <br/>
        /// Includes reading logic such as variable replacement
        /// </summary>
        /// <param name="app">The app to get the configs</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/></param>
        /// <returns>The read results</returns>
        Task<IReadOnlyList<AppConfigFileReadResult>> GetAppConfigsAsync(App app, CancellationToken cancellationToken);
    }
}
