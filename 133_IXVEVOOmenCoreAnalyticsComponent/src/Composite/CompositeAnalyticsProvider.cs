/*
 * Fans each analytics call out to a list of providers so that one caller can feed several
 * providers at once. Setters and requeue-stat switches are forwarded in list order. Tracking calls
 * start every provider's task and return one Task.WhenAll. Untracked event ids from all providers
 * are merged into a single array.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Logger.APIs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics.Components.Composite
{
    public class CompositeAnalyticsProvider : IAnalyticsProvider
    {
        /// <summary>
        /// Holds the list reference passed to the constructor, not a copy, so later changes to that
        /// list change which providers receive calls.
        /// </summary>
        private readonly IReadOnlyCollection<IAnalyticsProvider> _providers;

        public bool IsInitialized
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// With an empty list, every forwarding method does nothing and every tracking method
        /// returns an already completed task. With a null list, the methods throw when their
        /// foreach starts.
        /// </summary>
        public CompositeAnalyticsProvider(List<IAnalyticsProvider> providers)
        {
            _providers = providers;
        }

        public void DisableMessageRequeueStats()
        {
            foreach (IAnalyticsProvider provider in _providers)
            {
                provider.DisableMessageRequeueStats();
            }
        }

        public void EnableMessageRequeueStats(string countKey, string causeKey)
        {
            foreach (IAnalyticsProvider provider in _providers)
            {
                provider.EnableMessageRequeueStats(countKey, causeKey);
            }
        }

        /// <summary>
        /// Each provider's ForceTrackEvent is started before any of them is awaited. The combined
        /// task faults if any provider's task faults, but only after all of them have finished. If
        /// a provider throws synchronously instead of returning a task, the loop stops and later
        /// providers are never called.
        /// </summary>
        public Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            List<Task> trackEventTasks = new List<Task>();
            foreach (var provider in _providers)
            {
                trackEventTasks.Add(provider.ForceTrackEvent(eventId, category, action, label, value));
            }
            return Task.WhenAll(trackEventTasks);
        }

        /// <summary>
        /// Collects every provider's id array and joins them in provider order. For example, arrays
        /// [a, b] and [c] give a total length of 3, are copied at offsets 0 and 2, and produce [a,
        /// b, c].
        /// </summary>
        public Task<string[]> GetUntrackedEventIdsAsync()
        {
            List<Task<string[]>> idTasks = new List<Task<string[]>>();
            foreach (var provider in _providers)
            {
                idTasks.Add(provider.GetUntrackedEventIdsAsync());
            }
            Task<string[][]> idAllCompleted = Task.WhenAll(idTasks);
            int count = 0;
            // Reading Result makes the calling thread wait until every provider has answered, and
            // a faulted provider surfaces here as an AggregateException. Any task this method
            // returns is therefore already complete.
            string[] ids = new string[idAllCompleted.Result.Sum(a => a.Length)];
            foreach (string[] completedIds in idAllCompleted.Result)
            {
                Array.Copy(completedIds, 0, ids, count, completedIds.Length);
                // count is the next free offset in ids, advanced by the length of each copied
                // array.
                count += completedIds.Length;
            }
            return Task.FromResult(ids);
        }

        public void Initialize(AnalyticsProviderArgs providerArgs, IReadOnlyDictionary<string, string> credentials, ITrace trace)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsAnalyticsBlockedAsync()
        {
            throw new NotImplementedException();
        }

        public void Resume()
        {
            throw new NotImplementedException();
        }

        public void SetAnalyticsPermission(bool isPermissionGiven)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The same index and value reach every provider in list order; nothing here checks whether
        /// the index is valid.
        /// </summary>
        public void SetCustomDimension(string eventId, int index, string value)
        {
            foreach (var provider in _providers)
            {
                provider.SetCustomDimension(eventId, index, value);
            }
        }

        public void SetCustomMetric(string eventId, int index, long metricValue)
        {
            foreach (var provider in _providers)
            {
                provider.SetCustomMetric(eventId, index, metricValue);
            }
        }

        public void SetDispatchPeriod(TimeSpan dispatchPeriod)
        {
            throw new NotImplementedException();
        }

        public void StartAnalyticsSession(bool isPermissionGiven)
        {
            throw new NotImplementedException();
        }

        public Task SuspendAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uses the same fan-out as ForceTrackEvent: every provider receives the event in list
        /// order, and the combined task completes when the last one does.
        /// </summary>
        public Task TrackEvent(string eventId, string category, string action, string label, long value)
        {
            List<Task> trackEventTasks = new List<Task>();
            foreach (var provider in _providers)
            {
                trackEventTasks.Add(provider.TrackEvent(eventId, category, action, label, value));
            }
            return Task.WhenAll(trackEventTasks);
        }

        public Task TrackException(string eventId, string exception, bool isFatal)
        {
            List<Task> trackEventTasks = new List<Task>();
            foreach (var provider in _providers)
            {
                trackEventTasks.Add(provider.TrackException(eventId, exception, isFatal));
            }
            return Task.WhenAll(trackEventTasks);
        }

        /// <summary>
        /// Follows the TrackEvent pattern; the view name is passed unchanged to each provider.
        /// </summary>
        public Task TrackView(string eventId, string view)
        {
            List<Task> trackViewTasks = new List<Task>();
            foreach (var provider in _providers)
            {
                trackViewTasks.Add(provider.TrackView(eventId, view));
            }
            return Task.WhenAll(trackViewTasks);
        }
    }
}
