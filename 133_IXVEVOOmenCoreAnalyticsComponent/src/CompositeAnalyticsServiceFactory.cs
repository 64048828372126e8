/*
 * Combines several analytics back ends into one tracking service. Each injected factory is asked
 * for a components factory, normal or anonymous, and that factory builds a tracking service. Every
 * non-null service that is built goes into one CompositeTrackingService, which then forwards each
 * call to all of them. The normal and anonymous paths follow the same steps and differ only in
 * which components factory they request. The primary ID comes from the first injected factory
 * alone.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger;
using Ixvevo.Omen.SDKs.CylaNex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class CompositeAnalyticsServiceFactory : ICompositeTrackingServiceFactory
    {
        /// <summary>
        /// The caller's list is stored as given, so its order decides which back end answers
        /// GetPrimaryID and the order in which the composite forwards calls.
        /// </summary>
        private readonly IEnumerable<IAnalyticsTrackingServiceFactory> _trackingServiceFactories;

        public CompositeAnalyticsServiceFactory(List<IAnalyticsTrackingServiceFactory> trackingServiceFactories)
        {
            _trackingServiceFactories = trackingServiceFactories;
        }

        public IAnalyticsLibraryTrackEvent CreateAnalyticsLibraryTrackEvent(Lazy<IAnalyticsTrackingService> analyticsLibrary)
        {
           return new AnalyticsLibraryTrackEvent(analyticsLibrary);
        }

        /// <summary>
        /// One back end failing to build is not fatal. The exception is logged and the other
        /// factories are still built.
        /// </summary>
        public IAnalyticsTrackingService CreateAnalyticsTrackingService(AnalyticsLibraryArgs args, bool logGaHits, string logsFilesName, int maxLogKB, int maxArchiveLogFiles)
        {
            List<IAnalyticsTrackingService> trackingServices = new List<IAnalyticsTrackingService>();
            foreach (var factory in _trackingServiceFactories)
            {
                try
                {
                    var component = factory.CreateAnalyticsComponentsFactory();
                    var trackingService = component.CreateAnalyticsTrackingService(args, logGaHits, logsFilesName, maxLogKB, maxArchiveLogFiles);
                    // A factory that returns null counts as not loaded, the same as one that
                    // throws.
                    if (trackingService != null)
                    {
                        trackingServices.Add(trackingService);
                    }
                }
                catch (Exception ex)
                {
                    OMENTrace.Log.Error($"Exception in Creating Analytics component factory: {ex}");
                }
            }

            // For example, with two factories where one throws and the other returns null, the
            // count is 0 and the caller gets an ArgumentException instead of an empty composite.
            if (trackingServices.Count == 0)
            {
                OMENTrace.Log.Info("Analytics services not loaded");
                throw new ArgumentException("Tracking service not available");
            }

            OMENTrace.Log.Info($"Analytics services loaded: {trackingServices.Count}");
            var service = new CompositeTrackingService(trackingServices);
          
            return service;
        }

        /// <summary>
        /// Works like CreateAnalyticsTrackingService but asks each factory for its anonymous
        /// components factory. The same skip-on-failure rule and the same throw when nothing loads
        /// apply here.
        /// </summary>
        public IAnalyticsTrackingService CreateAnonymousAnalyticsTrackingService(AnalyticsLibraryArgs args, bool logGaHits, string logsFilesName, int maxLogKB, int maxArchiveLogFiles)
        {
            List<IAnalyticsTrackingService> trackingServices = new List<IAnalyticsTrackingService>();
            foreach (var factory in _trackingServiceFactories)
            {
                try
                {
                    var component = factory.CreateAnonymousAnalyticsComponentsFactory();
                    var trackingService = component.CreateAnalyticsTrackingService(args, logGaHits, logsFilesName, maxLogKB, maxArchiveLogFiles);
                    if (trackingService != null)
                    {
                        trackingServices.Add(trackingService);
                    }
                }
                catch (Exception ex)
                {
                    OMENTrace.Log.Error($"Exception in Creating Anon Analytics component factory: {ex}");
                }
            }

            if (trackingServices.Count == 0)
            {
                OMENTrace.Log.Info("Anon Analytics services not loaded");
                throw new ArgumentException("Tracking service not available");
            }
            OMENTrace.Log.Info($"Anon Analytics services loaded: {trackingServices.Count}");
            var service =  new CompositeTrackingService(trackingServices);
            return service;
        }

        public string GetPrimaryID()
        {
          // First() throws InvalidOperationException when no factories were injected. Later
          // factories are never asked for an ID.
          return  _trackingServiceFactories.First().GetPrimaryID();
        }
    }
}
