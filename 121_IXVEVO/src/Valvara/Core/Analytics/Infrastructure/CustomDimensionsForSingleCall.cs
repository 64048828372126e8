/*
 * Collects custom dimensions, then sets them all on the analytics service under one track id, in
 * the order they were added. The list is never cleared, so a second SetCustomDimensionsForEvent
 * call sets the same dimensions again under another id, and duplicates are sent as many times as
 * they were added.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    public class CustomDimensionsForSingleCall
    {
        private readonly List<CustomDimension> _customDimensions;

        private readonly IAnalyticsService _analyticsService;
        public CustomDimensionsForSingleCall(IAnalyticsService analyticsService)
        {
            _customDimensions = new List<CustomDimension>();
            this._analyticsService = analyticsService;
        }

        public void AddCustomDimensionToSingleCall(CustomDimension customDimension)
        {
            _customDimensions.Add(customDimension);
        }

        public void SetCustomDimensionsForEvent(string trackId)
        {
            foreach (CustomDimension customDimension in this._customDimensions)
            {
                this._analyticsService.SetCustomDimension(trackId, customDimension.Index, customDimension.Value, customDimension.DoForce);
            }
        }
    }

    /// <summary>
    /// Immutable; default(CustomDimension) has index 0, a null value and DoForce false.
    /// </summary>
    public struct CustomDimension
    {
        public CustomDimension(int index, string value, bool doForce = false) : this()
        {
            Index = index;
            Value = value;
            DoForce = doForce;
        }
        public int Index { get; }
        public string Value { get; }
        public bool DoForce { get; }
    }
}
