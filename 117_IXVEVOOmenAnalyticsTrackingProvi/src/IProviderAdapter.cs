namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4
{
    /// <summary>
    /// Sets event dimensions for the GA4 provider, where a value is either scoped to one event or
    /// stored as a user default.
    /// </summary>
    public interface IProviderAdapter
    {
        /// <summary>
        /// Set custom dimension with given value.
        /// </summary>
        /// <param name="eventId">Title or event id of Event/Page/Screen.</param>
        /// <param name="dimensionName">Name of the ParameterKeys/Dimension.</param>
        /// <param name="value">Metric value.</param>
        /// <param name="userScope">Returns true if the given value shoudl be updated as user scoped default paramters otherwise false.</param>
        void SetCustomDimension(string eventId, string dimensionName, string value, bool userScope);

        /// <summary>
        /// Set parameter which is large for the GA4 cache.
        /// </summary>
        /// <param name="eventId">Title or event id of Event/Page/Screen.</param>
        /// <param name="dimensionName">Name of the ParameterKeys/Dimension.</param>
        /// <param name="value">Metric value.</param>
        void SetLargeCustomDimension(string eventId, string dimensionName, string value);
    }
}
