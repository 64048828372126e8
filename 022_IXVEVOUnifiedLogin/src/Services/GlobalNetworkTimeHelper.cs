/*
 * Returns the server's current time for a token, reusing a value fetched within the last ten
 * seconds and otherwise fetching a fresh one through the client config.
 * GetSessionManagerServerTime reads a ServerTimeState from the process-wide MemoryCache under one
 * fixed key and checks its age against WaitTimeInSeconds. On a miss it blocks on the async fetch,
 * and StoreItemsInCache replaces the entry with the result. The cache, key and wait setting are
 * static, so every instance shares one cached time. Errors are logged and reported to analytics,
 * and the method then returns whatever retVal held, which is null if the fetch itself threw.
 */
using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Utilities;
using static IXVEVO.UnifiedLogin.Utilities.AnalyticsLibraryEnums;
using System;
using System.Net;
using System.Runtime.Caching;
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin.Services
{
    public class GlobalNetworkTimeHelper
    {
        private static CommonStore _store = new CommonStore();
        private static string _key = "serverTime";
        /// <summary>
        /// MemoryCache.Default is the default cache for the whole process, so the "serverTime"
        /// entry is visible to any other code using that cache and key.
        /// </summary>
        private static MemoryCache _cache = MemoryCache.Default;

        private static readonly SettingsDataProvider settingsData = new SettingsDataProvider();

        /// <summary>
        /// Ten seconds does two jobs: it is the largest age accepted when reading the cached time,
        /// and it is the absolute expiration of the cache entry.
        /// </summary>
        private static ServerTimeSettings serverWaitTime = new ServerTimeSettings()
        {
            WaitTimeInSeconds = 10,

        };

        public virtual SessionServerTimeResponse GetSessionManagerServerTime(string token)
        {
            SessionServerTimeResponse retVal = null;
            WELVAVELClientConfig clientConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);

            try
            {
                var serverTime = GetItemsFromCache<ServerTimeState>();

                if (serverTime != null)
                {
                    DateTime now = DateTime.Now;
                    // Both this age check and RetrievalTime use local DateTime.Now, so they are on
                    // the same clock. Example: a value retrieved 7 s ago gives 7 <= 10, which is a
                    // hit; one retrieved 11 s ago triggers a fetch.
                    var time = now.Subtract(serverTime.RetrievalTime);
                    var timeinseconds = time.TotalSeconds;

                    if (timeinseconds <= serverWaitTime.WaitTimeInSeconds)
                    {
                        Log.Info($"{nameof(GlobalNetworkTimeHelper)}:{nameof(GetSessionManagerServerTime)}:Retrieving cached server time");
                        retVal = new SessionServerTimeResponse();
                        retVal.serverTime = serverTime.ServerTime;
                        // A hit reports status "OK", so callers such as CalculateTimeRemaining
                        // treat it the same as a successful fetch.
                        retVal.statusCode = HttpStatusCode.OK.ToString();

                        return retVal;
                    }
                }

                // Send out the request
                if (_store.CurrentServerStack != ServerStack.Production)
                {
                    // Outside Production only the presence of a token is logged, never the token.
                    IXVEVO.UnifiedLogin.Utilities.Log.Info($"{nameof(GlobalNetworkTimeHelper)}:{nameof(GetSessionManagerServerTime)}: Get server time, token present: " + !string.IsNullOrEmpty(token));
                }
                else
                {
                    IXVEVO.UnifiedLogin.Utilities.Log.Info($"{nameof(GlobalNetworkTimeHelper)}:{nameof(GetSessionManagerServerTime)}: Get server time.");
                }

                // Runs the async fetch on the thread pool and blocks until it finishes, so this
                // method stays synchronous for its callers.
                retVal = Task.Run(async () => { return await clientConfig.GetServerTimeAsync(token).ConfigureAwait(false); }).ConfigureAwait(true).GetAwaiter().GetResult();

                // A null response is not cached, because StoreItemsInCache returns early.
                StoreItemsInCache(retVal);

                IXVEVO.UnifiedLogin.Utilities.Log.Info(string.Format(nameof(GlobalNetworkTimeHelper) + ":" + nameof(GetSessionManagerServerTime) + ": status code: {0}, Server time is {1} ", retVal?.statusCode, retVal?.serverTime));
            }
            catch (Exception e)
            {
                IXVEVO.UnifiedLogin.Utilities.Log.Info($"{nameof(GlobalNetworkTimeHelper)}:{nameof(GetSessionManagerServerTime)}: Error getting Server time is " + e.Message + " ");
                AnalyticsBridge.TrackHttpException(AnalyticsExceptions.GetServerTimeException, -1, e.Message).ConfigureAwait(false);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", string.Format("Exception in " + nameof(GlobalNetworkTimeHelper) + ":" + nameof(GetSessionManagerServerTime) + ": Error getting Server time is: {0}", e));

                return retVal;
            }

            return retVal;
        }
        /// <summary>
        /// Returns null both when the key is absent and when the stored object is not a T, because
        /// of the as cast.
        /// </summary>
        private static T GetItemsFromCache<T>() where T : class
        {
            if (!_cache.Contains(_key))
            {
                return default(T);
            }

            return _cache.Get(_key) as T;
        }
        private static void StoreItemsInCache(SessionServerTimeResponse retVal)
        {
            if (retVal == null) { return; }

            // retVal is non-null here, so the nullable produced by ?. always has a value for the
            // cast.
            ServerTimeState serverTimeState = new ServerTimeState
            {
                ServerTime = (DateTime)retVal?.serverTime,
                RetrievalTime = DateTime.Now
            };
            RemoveItemsFromCache(_key);


            // The entry expires about when the age check would reject it anyway.
            var policy = new CacheItemPolicy
            {
                AbsoluteExpiration = DateTime.Now.AddSeconds(serverWaitTime.WaitTimeInSeconds)
            };

            IXVEVO.UnifiedLogin.Utilities.Log.Info($"{nameof(GlobalNetworkTimeHelper)}:{nameof(GetSessionManagerServerTime)}:Storing server time in cache.");
            _cache.Set(_key, serverTimeState, policy);
        }
        private static void RemoveItemsFromCache(string key)
        {
            _cache.Remove(key);
        }
    }
}
