using System.Collections.Generic;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using Ixvevo.Omen.SDKs.CylaNex;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Interface for provider factory
    /// Useful to test the VALVARA analytics module using test doubles
    /// This interface can be used to mock the provider components
    /// </summary>
    public interface IAnalyticsComponentsFactory
    {
        /// <summary>
        /// Create new provider
        /// </summary>
        IAnalyticsTrackingService CreateAnalyticsTrackingService(AnalyticsLibraryArgs args,
                                                                bool logGaHits,
                                                                string logsFilesName,
                                                                int maxLogKB,
                                                                int maxArchiveLogFiles);

        /// <summary>
        /// Returns a fresh provider for each call, which makes it easy to replace with a test
        /// double.
        /// </summary>
        IAnalyticsProvider CreateNewProvider();

        ///<summary>
        /// Returns Credentials used for the SDK
        /// </summary>
        IReadOnlyDictionary<string, string> GetCredentials();
        
        /// <summary>
        ///create unique ID for the machine
        /// </summary>
        string GetPrimaryID();
    }
}
