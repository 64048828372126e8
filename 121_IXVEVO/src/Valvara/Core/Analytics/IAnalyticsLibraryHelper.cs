/*
 * A single query for whether analytics is blocked, answered asynchronously.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics
{
    public interface IAnalyticsLibraryHelper
    {
        Task<bool> IsAnalyticsBlockedAsync();
    }
}
