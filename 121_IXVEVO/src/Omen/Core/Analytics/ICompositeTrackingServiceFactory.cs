/*
 * Declares a factory that builds normal and anonymous tracking services from one set of arguments
 * and log settings, and that also supplies the track-event object and a primary ID.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.SDKs.CylaNex;
using System;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Defines a factory interface for creating analytics tracking services.
    /// </summary>
    public interface ICompositeTrackingServiceFactory
    {
        IAnalyticsTrackingService CreateAnalyticsTrackingService(
            AnalyticsLibraryArgs args,
            bool logGaHits,
            string logsFilesName,
            int maxLogKB,
            int maxArchiveLogFiles);

        /// <summary>
        /// Takes the same parameters as the normal variant and returns the anonymous tracking
        /// service instead.
        /// </summary>
        IAnalyticsTrackingService CreateAnonymousAnalyticsTrackingService(
            AnalyticsLibraryArgs args,
            bool logGaHits,
            string logsFilesName,
            int maxLogKB,
            int maxArchiveLogFiles);

        IAnalyticsLibraryTrackEvent CreateAnalyticsLibraryTrackEvent(
            Lazy<IAnalyticsTrackingService> analyticsLibrary);

        string GetPrimaryID();
    }
}
