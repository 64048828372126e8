using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.SDKs.CylaNex;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Logger.APIs;
using Xunit;

namespace IXVEVO.Tests.CylaNex
{
    /// <summary>
    /// What the analytics library (141 facade + event builder) hands to its provider.
    /// </summary>
    public class AnalyticsLibraryTests
    {
        private sealed class RecordingProvider : IAnalyticsProvider
        {
            public readonly List<string> Calls = new List<string>();
            public bool IsInitialized { get; private set; }
            public void Initialize(AnalyticsProviderArgs providerArgs, IReadOnlyDictionary<string, string> credentials, ITrace trace) => IsInitialized = true;
            public void Resume() { }
            public Task SuspendAsync() => Task.CompletedTask;
            public Task<bool> IsAnalyticsBlockedAsync() => Task.FromResult(false);
            public void SetAnalyticsPermission(bool isPermissionGiven) => Calls.Add($"permission {isPermissionGiven}");
            public void SetCustomDimension(string eventId, int index, string value) => Calls.Add($"cd {eventId} {index} {value}");
            public void SetCustomMetric(string eventId, int index, long metricValue) => Calls.Add($"cm {eventId} {index} {metricValue}");
            public Task<string[]> GetUntrackedEventIdsAsync() => Task.FromResult(new string[0]);
            public void SetDispatchPeriod(TimeSpan dispatchPeriod) { }
            public void StartAnalyticsSession(bool isPermissionGiven) => Calls.Add($"session {isPermissionGiven}");
            public Task TrackEvent(string eventId, string category, string action, string label, long value) { Calls.Add($"event {eventId} {category}/{action}/{label}/{value}"); return Task.CompletedTask; }
            public Task ForceTrackEvent(string eventId, string category, string action, string label, long value) { Calls.Add($"force {eventId} {category}/{action}/{label}/{value}"); return Task.CompletedTask; }
            public Task TrackException(string eventId, string exception, bool isFatal) { Calls.Add($"exception {exception}"); return Task.CompletedTask; }
            public Task TrackView(string eventId, string view) { Calls.Add($"view {view}"); return Task.CompletedTask; }
            public void EnableMessageRequeueStats(string countKey, string causeKey) { }
            public void DisableMessageRequeueStats() { }
        }

        private static (AnalyticsLibrary library, RecordingProvider provider, AnalyticsLibraryTrackEvent trackEvent) Create(bool permission, bool loadingCompleted)
        {
            var provider = new RecordingProvider();
            var args = new AnalyticsLibraryArgs(new AnalyticsProviderArgs("app", "APP", "1.2.3", null, null), "folder", true);
            var library = new AnalyticsLibrary(args, provider, null, new Dictionary<string, string>(), false);
            library.Start(1280, 912, permission).Wait();
            library.OmenLoadingCompleted = loadingCompleted;
            provider.Calls.Clear();
            var trackEvent = new AnalyticsLibraryTrackEvent(new Lazy<IAnalyticsTrackingService>(() => library));
            return (library, provider, trackEvent);
        }

        [Fact]
        public async Task EventBuilder_SendsDimensionAndEventUnderOneEventId()
        {
            var (library, provider, trackEvent) = Create(permission: true, loadingCompleted: true);

            var builder = trackEvent.SetEventAnalytics("Gallery", "HeartClick", "wallpaper-1", 5);
            string eventId = builder.GetEventId();
            await builder.SetModuleCustomDimension("GalleryModule").SendAsync();

            Assert.Equal(new[]
            {
                $"cd {eventId} 19 GalleryModule",
                $"event {eventId} Gallery/HeartClick/wallpaper-1/5",
            }, provider.Calls);
            Assert.Equal("1.2.3", library.InstallVersion);
        }

        [Fact]
        public async Task WithoutConsent_OnlyForcedCallsReachTheProvider()
        {
            var (library, provider, trackEvent) = Create(permission: false, loadingCompleted: true);

            await trackEvent.SetEventAnalytics("Launch", "Start", "NA").SendAsync();
            await trackEvent.SetViewAnalytics("/Home").SendAsync();
            await trackEvent.TrackException("boom");
            var forced = trackEvent.SetEventAnalytics("Privacy", "OptOut", "NA");
            await forced.ForceSendAsync();

            Assert.Equal(new[] { $"force {forced.GetEventId()} Privacy/OptOut/NA/0" }, provider.Calls);

            library.AnalyticsOptIn(true);
            await trackEvent.SetViewAnalytics("/Home").SendAsync();
            Assert.Equal(new[] { $"force {forced.GetEventId()} Privacy/OptOut/NA/0", "permission True", "view /Home" }, provider.Calls);
        }

        [Fact]
        public async Task EventsBeforeLoadingCompleted_AreHeldUntilLoaded_UnlessForced()
        {
            var (library, provider, _) = Create(permission: true, loadingCompleted: false);

            await library.TrackEvent("e1", "Shell", "Loaded", "NA", 0);
            await library.TrackEvent("e2", "Shell", "Early", "NA", 0, forceTrackingEventWhenLoading: true);
            Assert.Equal(new[] { "event e2 Shell/Early/NA/0" }, provider.Calls);

            library.OmenLoadingCompleted = true;
            await Task.Delay(50);
            Assert.Equal(new[] { "event e2 Shell/Early/NA/0", "event e1 Shell/Loaded/NA/0" }, provider.Calls);
        }
    }
}
