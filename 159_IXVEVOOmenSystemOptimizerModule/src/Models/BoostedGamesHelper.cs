/*
 * Fetches the boosted-games list from a remote endpoint and keeps copies in a local DbCache under
 * keys of the form BoostedGames_<unix seconds>. The cache methods read entries, test a key's age,
 * and add or clear entries. They catch and log exceptions, returning an empty list or false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.SystemOptimizerModule.Api;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class BoostedGamesHelper : IBoostedGamesHelper
    {
        /// <summary>
        /// Shared by all instances; its CurrentStack selects which ApiConfig endpoint and lookup
        /// values a request uses.
        /// </summary>
        private static readonly IOCCCommonStore _store = new OCCCommonStore();
        private const string CLIENT_ID = "Client-ID";
        private const string EVENT_DATE = "Event-Date";

        private const string BOOSTED_GAMES_CACHE_KEY = "BoostedGames";
        /// <summary>
        /// An entry stays fresh for one day after the timestamp in its key.
        /// </summary>
        private const int CACHE_EXPIRATION_DAYS = 1;
        private readonly DbCache _cache;

        public BoostedGamesHelper()
        {
            _cache = new DbCache();
        }

        public virtual async Task<BoostedGamesModel> GetBoostedGamesAsync()
        {
            var stack = _store.CurrentStack;
            this.LogTrace("GetBoostedGames start");
            // The Event-Date header carries the previous UTC day, formatted as yyyy-MM-dd.
            var current = DateTime.UtcNow;
            current = current.AddDays(-1d);

            var date = current.ToString("yyyy-MM-dd");

            // The Client-ID header value comes from CryptUtil combining two stack-specific
            // ApiConfig lookups, and is then turned into a plain string for the header.
            var secret = CryptUtil.GetSecret(new List<string> { ApiConfig.BoostedGamesLookupA(stack), ApiConfig.BoostedGamesLookupC(stack) });
            var headers = new WebHeaderCollection
            {
                { CLIENT_ID, CryptUtil.ConvertToUnsecureString(secret) },
                { EVENT_DATE, date },
            };

            var status = HttpStatusCode.NoContent;
            // The request runs synchronously inside this call; Task.FromResult only wraps the
            // finished result so that the method can be awaited.
            var response = await Task.FromResult(
                HttpRequestHelper.GetData<BoostedGamesModel>(new HttpRequestBuilder
                {
                    Endpoint = ApiConfig.GetBaseUrl(stack),
                    Headers = headers
                }, out status));
            // Any status other than 200 OK yields null rather than the parsed body.
            if (status != HttpStatusCode.OK)
            {
                this.LogError(string.Format(" end failure.  Code: {0}", status));
                return null;
            }

            this.LogInfo(" end success.");
            return response;
        }

        public bool CheckCacheHasExpired(string cacheKey)
        {
            // Expects a key as written by AddCacheItem: the BoostedGames_<seconds> suffix is
            // parsed, converted and moved one day ahead, then compared with local time. A key with
            // no underscore or a non-numeric suffix throws here.
            var cacheTimeStamp = Convert.ToInt64(cacheKey.Split('_')[1]);
            var cacheInterval = DateTimeUtil.TransformTimeStamp(cacheTimeStamp).AddDays(CACHE_EXPIRATION_DAYS);

            var isCacheExpired = cacheInterval < DateTime.Now;
            this.LogInfo(string.Format(" cacheInterval {0}, currentDate {1} Is cache has expired: {2}",
                cacheInterval, DateTime.Now, isCacheExpired));

            return isCacheExpired;
        }

        public List<object> GetCacheItems()
        {
            var result = new List<object>();
            try
            {
                result = _cache.GetCacheItemsLike(BOOSTED_GAMES_CACHE_KEY);
            }
            catch (Exception ex)
            {
                this.LogException(ex, " exception while get boosted games cache.");
            }
           
            return result;
        }

        public bool AddCacheItem(BoostedGamesModel data)
        {
            try
            {
                // The key suffix is the current Unix time in seconds, which CheckCacheHasExpired
                // reads back.
                _cache.AddItemToCache($"{BOOSTED_GAMES_CACHE_KEY}_{DateTimeOffset.Now.ToUnixTimeSeconds()}", data);
            }
            catch (Exception ex)
            {
                this.LogException(ex, " Fail to add boosted games cache.");
                return false;
            }

            this.LogInfo("Added boosted games cache. Success.");
            return true;
        }

        public bool DeleteCache()
        {
            try
            {
                // Targets the entries that match the BoostedGames key, not a single timestamped
                // key.
                _cache.DeleteCacheItemsLike(BOOSTED_GAMES_CACHE_KEY);
            }
            catch (Exception ex)
            {
                this.LogException(ex, " Fail to delete boosted games cache");
                return false;
            }

            this.LogInfo("Deleted boosted games cache. Success.");
            return true;
        }
    }
}
