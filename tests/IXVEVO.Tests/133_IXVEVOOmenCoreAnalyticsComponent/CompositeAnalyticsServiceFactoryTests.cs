using System;
using System.Collections.Generic;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.SDKs.CylaNex;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Components;
using Xunit;

namespace IXVEVO.Tests.CoreAnalyticsComponents
{
    public class CompositeAnalyticsServiceFactoryTests
    {
        private sealed class BackEnd : IAnalyticsTrackingServiceFactory, IAnalyticsComponentsFactory
        {
            private readonly bool _fails;
            public BackEnd(bool fails) => _fails = fails;
            public IAnalyticsComponentsFactory CreateAnalyticsComponentsFactory() => _fails ? throw new InvalidOperationException("no back end") : this;
            public IAnalyticsComponentsFactory CreateAnonymousAnalyticsComponentsFactory() => CreateAnalyticsComponentsFactory();
            public IAnalyticsTrackingService CreateAnalyticsTrackingService(AnalyticsLibraryArgs args, bool logGaHits, string logsFilesName, int maxLogKB, int maxArchiveLogFiles)
                => new CompositeTrackingService(new List<IAnalyticsTrackingService>());
            public IAnalyticsLibraryTrackEvent CreateAnalyticsLibraryTrackEvent(Lazy<IAnalyticsTrackingService> analyticsLibrary) => null;
            public IAnalyticsProvider CreateNewProvider() => null;
            public IReadOnlyDictionary<string, string> GetCredentials() => null;
            public string GetPrimaryID() => null;
        }

        [Fact]
        public void BackEndsAfterOneThatFailsAreStillBuilt()
        {
            var factory = new CompositeAnalyticsServiceFactory(new List<IAnalyticsTrackingServiceFactory> { new BackEnd(true), new BackEnd(false) });

            Assert.NotNull(factory.CreateAnalyticsTrackingService(default, false, null, 0, 0));
            Assert.NotNull(factory.CreateAnonymousAnalyticsTrackingService(default, false, null, 0, 0));
        }
    }
}
