/*
 * Declares the contract that supplies the analytics track-event object, separate normal and
 * anonymous component factories, and a primary ID.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using System;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Factory interface for creating analytics tracking services.
    /// </summary>
    public interface IAnalyticsTrackingServiceFactory
    {
        /// <summary>
        /// The tracking service is passed as a Lazy, so its creation can wait until Value is first
        /// read.
        /// </summary>
        IAnalyticsLibraryTrackEvent CreateAnalyticsLibraryTrackEvent(
            Lazy<IAnalyticsTrackingService> analyticsLibrary);

        IAnalyticsComponentsFactory CreateAnalyticsComponentsFactory();

        IAnalyticsComponentsFactory CreateAnonymousAnalyticsComponentsFactory();

        string GetPrimaryID();
    }
}
