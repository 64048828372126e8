/*
 * Gets configuration JSON from the background through the shared value cache, keyed by
 * "GetConfigEvent". Replies arrive in ResponseNewValue, which stores them in the cache. A
 * non-empty reply is also parsed and raised as a config-loaded event on a pool thread.
 * GetConfigAsync awaits the cached string and parses it.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App
{
    internal sealed class ForegroundConfigSource : ForegroundValueCache, IConfigSource
    {
        public ForegroundConfigSource()
        : base("GetConfigEvent")
        {
            OnResponseNewValue = ResponseNewValue;
        }

        private void ResponseNewValue(string newCacheValue)
        {
            this.LogInfo("Got GetConfigEvent");
            if (string.IsNullOrEmpty(newCacheValue))
            {
                // An empty reply is cached as null for one hour before another request goes out. A
                // real value is kept for one day.
                SetNewCacheValue(null, TimeSpan.FromHours(1));
            }
            else
            {
                SetNewCacheValue(newCacheValue, TimeSpan.FromDays(1));
                Task.Run(() => RaiseConfigLoadedEvent(newCacheValue)).ConfigureAwait(false);
            }
        }

        private void RaiseConfigLoadedEvent(string newCacheValue)
        {
            new CustomEventHandler().RaiseEvent(JObject.Parse(newCacheValue));
        }

        public async Task<JObject?> GetConfigAsync()
        {
            try
            {
                // Any exception while getting or parsing the value returns null.
                return JObject.Parse(await GetValue().ConfigureAwait(false));
            }
            catch
            {
                return null;
            }
        }
    }
}
