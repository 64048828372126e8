using IXVEVO.Omen.AnalyticsTracking.Providers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Interface for providing credentials for analytics tracking.
    /// </summary>
    public interface ICredentialsProvider<T> where T : IAnalyticsProvider
    {
        /// <summary>
        /// Gets the analytics credentials asynchronously.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains the analytics credentials.</returns>
        Task<IReadOnlyDictionary<string, string>> GetNormalCredentialsAsync();

        /// <summary>
        /// Gets the anonymous analytics credentials asynchronously.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains the anonymous analytics credentials.</returns>
        Task<IReadOnlyDictionary<string, string>> GetAnonymousCredentialsAsync();

        /// <summary>
        /// Gets the primary ID asynchronously.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains the primary ID.</returns>
        Task<string> GetPrimaryID();
    }
}
