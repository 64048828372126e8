/*
 * Presents a list of tracking services as one. Setters and void or fluent calls go to each service
 * in list order. Task-returning calls start every service's task and combine them with
 * Task.WhenAll, and the two boolean async calls report true only when every service does. Getters
 * read the first service only and fall back to a default when the list is empty. The composite
 * analytics provider and trace are built once in the constructor, while CurrentModule and
 * CurrentView are also kept locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Core.Analytics.Components.Composite;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Logger.APIs;

namespace IXVEVO.Omen.Core.Analytics
{
    public class CompositeTrackingService : IAnalyticsTrackingService, IDisposable
    {
        /// <summary>
        /// Built from a snapshot of the providers taken in the constructor. Services added to the
        /// list later get forwarded calls, but their providers are not part of this composite.
        /// </summary>
        private readonly IAnalyticsProvider _analyticsProvider;
        /// <summary>
        /// Holds the caller's list reference and does not copy it.
        /// </summary>
        private readonly List<IAnalyticsTrackingService> _services;
        private string _currentModule;
        private string _currentView;
        private bool _disposedValue;
        private CompositeTrace _trace;

        private CompositeTrackingService()
        {

        }

        /// <summary>
        /// A null list throws here during the foreach. An empty list is accepted, in which case
        /// getters return defaults and the boolean async calls return true.
        /// </summary>
        public CompositeTrackingService(List<IAnalyticsTrackingService> services)
        {
            _services = services;

            List<IAnalyticsProvider> analyticsProviders = new List<IAnalyticsProvider>();
            foreach (var service in services)
            {
                // GetAnalytics is called once per service, and the results are combined below.
                analyticsProviders.Add(service.GetAnalytics());
            }

            _analyticsProvider = new CompositeAnalyticsProvider(analyticsProviders);

            _trace = new CompositeTrace(services);
        }

        /// <summary>
        /// The getter returns the last value set through this composite, which can differ from an
        /// inner service's own value if that service was changed directly.
        /// </summary>
        public string CurrentModule
        {
            get => _currentModule;
            set
            {
                _currentModule = value;
                foreach (var service in _services)
                {
                    service.CurrentModule = value;
                }

            }
        }

        public string CurrentView
        {
            get => _currentView;
            set
            {
                _currentView = value;
                foreach (var service in _services)
                {
                    service.CurrentView = value;
                }
            }
        }

        public ITrace Trace => _trace;

        /// <summary>
        /// Read from the first service only. An empty list or a null value gives an empty string.
        /// </summary>
        public string InstallVersion
        {
            get => _services.FirstOrDefault()?.InstallVersion ?? string.Empty;
        }

        public bool OmenLoadingCompleted
        {
            // Only the first service decides the answer, and an empty list gives false. For
            // example, if service A holds true and B holds false, the getter returns true.
            get => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.OmenLoadingCompleted ?? false : false;
            set
            {
                foreach (var service in _services)
                {
                    service.OmenLoadingCompleted = value;
                }

            }
        }

        public bool OptInSeen
        {
            get => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.OptInSeen ?? false : false;
            set
            {
                foreach (var service in _services)
                {
                    service.OptInSeen = value;
                }

            }
        }

        public bool PermissionGiven
        {
            get => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.PermissionGiven ?? false : false;
            set
            {
                foreach (var service in _services)
                {
                    service.PermissionGiven = value;
                }

            }
        }

        public string PreviousView
        {
            // Read-only view of the first service's value, with an empty string as the fallback.
            get => _services.FirstOrDefault()?.PreviousView ?? string.Empty;
        }

        public double ScreenHeight
        {
            // An empty list gives 0. The setter pushes the same height to every service.
            get => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.ScreenHeight ?? 0 : 0;
            set
            {
                foreach (var service in _services)
                {
                    service.ScreenHeight = value;
                }

            }
        }

        public double ScreenWidth
        {
            get => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.ScreenWidth ?? 0 : 0;
            set
            {
                foreach (var service in _services)
                {
                    service.ScreenWidth = value;
                }

            }
        }

        /// <summary>
        /// Every service is called, but only the last one's result is returned. For example, if A
        /// returns true and B returns false, the result is false. An empty list also gives false.
        /// </summary>
        public bool AddToLoadedModules(string module)
        {
            var temp = false;
            foreach (var service in _services)
            {
                temp = service.AddToLoadedModules(module);
            }

            return temp;
        }

        public bool AddToTotalModules(string module)
        {
            var temp = false;
            foreach (var service in _services)
            {
                temp = service.AddToTotalModules(module);
            }

            return temp;
        }

        /// <summary>
        /// Queries all services at the same time. TrueForAll over an empty array is true, so an
        /// empty list reports blocked. If any task faults, the await rethrows its exception.
        /// </summary>
        public async Task<bool> AnalyticsBlockedAsync()
        {
            var tasks = new List<Task<bool>>();
            foreach (var service in _services)
            {
                tasks.Add(service.AnalyticsBlockedAsync());
            }

            return Array.TrueForAll(await Task.WhenAll(tasks), x => x);
        }

        public void AnalyticsOptIn(bool isPermissionGiven)
        {
            foreach (var service in _services)
            {
                service.AnalyticsOptIn(isPermissionGiven);
            }
        }

        /// <summary>
        /// The returned task completes once every service has closed, and it faults if any of them
        /// does.
        /// </summary>
        public Task Close()
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.Close());
            }

            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// Returns the composite rather than an inner service, so chained calls keep fanning out.
        /// </summary>
        public IAnalyticsTrackingService DisableMessageRequeueStats()
        {
            foreach (var service in _services)
            {
                service.DisableMessageRequeueStats();
            }

            return this;
        }

        public IAnalyticsTrackingService EnableMessageRequeueStats(string countKey, string causeKey)
        {
            foreach (var service in _services)
            {
                service.EnableMessageRequeueStats(countKey, causeKey);
            }

            return this;
        }

        public Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.ForceTrackEvent(eventId, category, action, label, value));
            }

            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// The composite provider built in the constructor, not any single service's provider.
        /// </summary>
        public IAnalyticsProvider GetAnalytics() => _analyticsProvider;

        /// <summary>
        /// Returns null when there are no services. Otherwise it is the first service's copy only,
        /// and other services' module sets are not merged in.
        /// </summary>
        public HashSet<string> GetLoadedModulesCopy() => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.GetLoadedModulesCopy() : null;

        public HashSet<string> GetTotalModulesCopy() => _services.FirstOrDefault() is not null ? _services.FirstOrDefault()?.GetTotalModulesCopy() : null;

        public void LogExternal(string logData)
        {
            foreach (var service in _services)
            {
                service.LogExternal(logData);
            }
        }

        public Task LogUntrackedEventsAsync()
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.LogUntrackedEventsAsync());
            }

            return Task.WhenAll(tasks);
        }

        public void RemoveFromLoadedModules(string module)
        {
            foreach (var service in _services)
            {
                service.RemoveFromLoadedModules(module);
            }
        }

        public void RemoveFromTotalModules(string module)
        {
            foreach (var service in _services)
            {
                service.RemoveFromTotalModules(module);
            }
        }

        public void SetCustomDimension(string eventId, int index, string customDimensionValue, bool forceSetCustomDimensionWhenLoading = false)
        {
            foreach (var service in _services)
            {
                service.SetCustomDimension(eventId, index, customDimensionValue, forceSetCustomDimensionWhenLoading);
            }
        }

        public void SetCustomMetric(string eventId, int index, long metricValue)
        {
            foreach (var service in _services)
            {
                service.SetCustomMetric(eventId, index, metricValue);
            }
        }

        /// <summary>
        /// Reports true only if every service started successfully. For example, if A returns true
        /// and B returns false, the result is false. An empty list gives true.
        /// </summary>
        public async Task<bool> Start(double width, double height, bool optIn = false)
        {
            var tasks = new List<Task<bool>>();
            foreach (var service in _services)
            {
                tasks.Add(service.Start(width, height, optIn));
            }
            return Array.TrueForAll(await Task.WhenAll(tasks), x => x);
        }

        public Task StopAsync()
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.StopAsync());
            }

            return Task.WhenAll(tasks);
        }

        public Task TrackEvent(string eventId, string category, string action, string label, long value, bool forceTrackingEventWhenLoading = false)
        {
            // Logged once per call, not once per service.
            OMENTrace.Log.Info($"CompositeTrackingService:TrackEvent: EventId:{eventId}, category:{category}, action:{action}, label:{label}, value:{value}, forceTracking:{forceTrackingEventWhenLoading}");
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.TrackEvent(eventId, category, action, label, value, forceTrackingEventWhenLoading));
            }
            return Task.WhenAll(tasks);
        }

        public Task ForceTrackException(string eventId, string exceptionMessage, bool isFatal = false)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.ForceTrackException(eventId, exceptionMessage, isFatal));
            }

            return Task.WhenAll(tasks);
        }

        public Task TrackException(string exceptionMessage, bool isFatal = false)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.TrackException(exceptionMessage, isFatal));
            }

            return Task.WhenAll(tasks);
        }

        public Task TrackException(string eventId, string exceptionMessage, bool isFatal = false)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.TrackException(eventId, exceptionMessage, isFatal));
            }
            return Task.WhenAll(tasks);
        }

        public Task ForceTrackView(string eventId, string viewData)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.ForceTrackView(eventId, viewData));
            }

            return Task.WhenAll(tasks);
        }

        public Task TrackView(string eventId, string viewData)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.TrackView(eventId, viewData));
            }

            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// The same delegate goes unchanged to every service, and the returned task waits for all
        /// of them.
        /// </summary>
        public Task TryTrack(Func<Task> trackAction)
        {
            var tasks = new List<Task>();
            foreach (var service in _services)
            {
                tasks.Add(service.TryTrack(trackAction));
            }

            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// Standard dispose pattern. SuppressFinalize stops the finalizer from running after an
        /// explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }
    }
}
