using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    /// <summary>
    /// Abstraction providing the OMEN Analytics web API
    /// </summary>
    public interface IOmenAnalyticsWebService
    {
        /// <summary>
        /// Uploads a zip file as part of the analytics stream, considering the OMEN Tempest specific configs.
        /// </summary>
        /// <param name="zipFilePath">The full source (absolute) of the zip file generated from an app config.</param>
        /// <param name="cancellationToken">The cancellation token to stop execution if needed.</param>
        /// <returns></returns>
        Task<HttpStatusCode> AnalyticsUploadConfigAsync(string zipFilePath, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a list of optimization specs generated on OMEN Analytics for the Tempest ecosystem
        /// </summary>
        /// <param name="input">The inference input <see cref="OmenAnalyticsRecommendInput"/>.</param>
        /// <param name="cancellationToken">The cancellation token to stop execution if needed.</param>
        /// <returns></returns>
        Task<IReadOnlyList<OptimizeAppInfo>> RecommendAsync(OmenAnalyticsRecommendInput input, CancellationToken cancellationToken = default);
    }
}
