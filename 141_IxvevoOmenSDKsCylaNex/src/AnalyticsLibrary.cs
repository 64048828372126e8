using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Logger.APIs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    /// <summary>
    /// The analytics library behind the builders: keeps the view and module state and hands
    /// events, views, exceptions and custom dimensions to its provider. Track calls send only
    /// after permission is given, Force calls always send. Events and dimensions that are not
    /// forced are held until OmenLoadingCompleted is set.
    /// </summary>
    public class AnalyticsLibrary : IAnalyticsTrackingService
    {
        private readonly AnalyticsLibraryArgs _args;
        private readonly IAnalyticsProvider _analyticsProvider;
        private readonly LogConfig _logConfig;
        private readonly Trace _trace = new Trace();
        private readonly HashSet<string> _loadedModules = new HashSet<string>();
        private readonly HashSet<string> _totalModules = new HashSet<string>();
        private readonly ConcurrentQueue<Func<Task>> _heldUntilLoaded = new ConcurrentQueue<Func<Task>>();
        private string _currentView = string.Empty;
        private bool _loadingCompleted;
        private bool _permissionGiven;

        public AnalyticsLibrary(AnalyticsLibraryArgs args, IAnalyticsProvider analyticsProvider, LogConfig logConfig,
            IReadOnlyDictionary<string, string> credentials, bool logGaHits)
        {
            _args = args;
            _analyticsProvider = analyticsProvider;
            _logConfig = logConfig;

            if (logConfig?.Logger != null)
                _trace.Initialize(new LoggerAdapter(logConfig.Logger));

            _analyticsProvider.Initialize(args.ProviderArgs, credentials, _trace);

            if (logGaHits && _analyticsProvider is IAnalyticsProviderWithHitLogging hitLogging)
                hitLogging.LogAnalyticHits(args.AnalyticsFolderPath);
        }

        public string CurrentModule { get; set; }

        public string CurrentView
        {
            get => _currentView;
            set
            {
                if (value == _currentView)
                    return;

                PreviousView = _currentView;
                _currentView = value;
            }
        }

        public string PreviousView { get; private set; } = string.Empty;

        public ITrace Trace => _trace;

        public string InstallVersion => _args.ProviderArgs.AppVersion;

        public bool OmenLoadingCompleted
        {
            get => _loadingCompleted;
            set
            {
                _loadingCompleted = value;
                if (!value)
                    return;

                while (_heldUntilLoaded.TryDequeue(out Func<Task> heldCall))
                    _ = TryTrack(heldCall);
            }
        }

        public bool OptInSeen { get; set; }

        public bool PermissionGiven
        {
            get => _permissionGiven;
            set
            {
                _permissionGiven = value;
                _analyticsProvider.SetAnalyticsPermission(value);
            }
        }

        public double ScreenHeight { get; set; }

        public double ScreenWidth { get; set; }

        public bool AddToLoadedModules(string module)
        {
            lock (_loadedModules)
                return _loadedModules.Add(module);
        }

        public bool AddToTotalModules(string module)
        {
            lock (_totalModules)
                return _totalModules.Add(module);
        }

        public void RemoveFromLoadedModules(string module)
        {
            lock (_loadedModules)
                _loadedModules.Remove(module);
        }

        public void RemoveFromTotalModules(string module)
        {
            lock (_totalModules)
                _totalModules.Remove(module);
        }

        public HashSet<string> GetLoadedModulesCopy()
        {
            lock (_loadedModules)
                return new HashSet<string>(_loadedModules);
        }

        public HashSet<string> GetTotalModulesCopy()
        {
            lock (_totalModules)
                return new HashSet<string>(_totalModules);
        }

        public Task<bool> AnalyticsBlockedAsync() => _analyticsProvider.IsAnalyticsBlockedAsync();

        public void AnalyticsOptIn(bool isPermissionGiven)
        {
            PermissionGiven = isPermissionGiven;
        }

        public Task<bool> Start(double width, double height, bool optIn = false)
        {
            ScreenWidth = width;
            ScreenHeight = height;
            _permissionGiven = optIn;
            _analyticsProvider.StartAnalyticsSession(optIn);
            _trace.Info($"AnalyticsLibrary: started, optIn: {optIn}, initialized: {_analyticsProvider.IsInitialized}");
            return Task.FromResult(_analyticsProvider.IsInitialized);
        }

        public Task StopAsync() => _analyticsProvider.SuspendAsync();

        public async Task Close()
        {
            (_analyticsProvider as IAnalyticsProviderWithHitLogging)?.StopLoggingHits();
            await _analyticsProvider.SuspendAsync().ConfigureAwait(false);
            _logConfig?.StopTracing();
        }

        public IAnalyticsTrackingService EnableMessageRequeueStats(string countKey, string causeKey)
        {
            _analyticsProvider.EnableMessageRequeueStats(countKey, causeKey);
            return this;
        }

        public IAnalyticsTrackingService DisableMessageRequeueStats()
        {
            _analyticsProvider.DisableMessageRequeueStats();
            return this;
        }

        public IAnalyticsProvider GetAnalytics() => _analyticsProvider;

        public void LogExternal(string logData)
        {
            _trace.Info(logData);
        }

        public async Task LogUntrackedEventsAsync()
        {
            string[] eventIds = await _analyticsProvider.GetUntrackedEventIdsAsync().ConfigureAwait(false);
            if (eventIds != null && eventIds.Length > 0)
                _trace.Warn($"AnalyticsLibrary: untracked events: {string.Join(", ", eventIds)}");
        }

        public void SetCustomDimension(string eventId, int index, string customDimensionValue, bool forceSetCustomDimensionWhenLoading = false)
        {
            if (!forceSetCustomDimensionWhenLoading && !_loadingCompleted)
            {
                _heldUntilLoaded.Enqueue(() =>
                {
                    _analyticsProvider.SetCustomDimension(eventId, index, customDimensionValue);
                    return Task.CompletedTask;
                });
                return;
            }

            _analyticsProvider.SetCustomDimension(eventId, index, customDimensionValue);
        }

        public void SetCustomMetric(string eventId, int index, long metricValue)
        {
            _analyticsProvider.SetCustomMetric(eventId, index, metricValue);
        }

        public Task TrackEvent(string eventId, string category, string action, string label, long value, bool forceTrackingEventWhenLoading = false)
        {
            if (!_permissionGiven)
                return Task.CompletedTask;

            if (!forceTrackingEventWhenLoading && !_loadingCompleted)
            {
                _heldUntilLoaded.Enqueue(() => _analyticsProvider.TrackEvent(eventId, category, action, label, value));
                return Task.CompletedTask;
            }

            return _analyticsProvider.TrackEvent(eventId, category, action, label, value);
        }

        public Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            return _analyticsProvider.ForceTrackEvent(eventId, category, action, label, value);
        }

        public Task TrackException(string exceptionMessage, bool isFatal = false)
        {
            return TrackException(Guid.NewGuid().ToString(), exceptionMessage, isFatal);
        }

        public Task TrackException(string eventId, string exceptionMessage, bool isFatal = false)
        {
            if (!_permissionGiven)
                return Task.CompletedTask;

            return _analyticsProvider.TrackException(eventId, exceptionMessage, isFatal);
        }

        public Task ForceTrackException(string eventId, string exceptionMessage, bool isFatal = false)
        {
            return _analyticsProvider.TrackException(eventId, exceptionMessage, isFatal);
        }

        public Task TrackView(string eventId, string viewData)
        {
            if (!_permissionGiven)
                return Task.CompletedTask;

            return _analyticsProvider.TrackView(eventId, viewData);
        }

        public Task ForceTrackView(string eventId, string viewData)
        {
            return _analyticsProvider.TrackView(eventId, viewData);
        }

        public async Task TryTrack(Func<Task> trackAction)
        {
            try
            {
                await trackAction().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _trace.Error(ex, "AnalyticsLibrary: tracking failed");
            }
        }
    }
}
