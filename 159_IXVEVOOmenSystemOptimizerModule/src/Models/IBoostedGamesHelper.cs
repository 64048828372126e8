/*
 * Contract for loading the boosted games model asynchronously and for its cache: checking expiry
 * by key, listing, adding and deleting entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public interface IBoostedGamesHelper
    {
        Task<BoostedGamesModel> GetBoostedGamesAsync();
        bool CheckCacheHasExpired(string cacheKey);
        List<object> GetCacheItems();
        bool AddCacheItem(BoostedGamesModel data);
        bool DeleteCache();
    }
}
