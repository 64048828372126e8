using System;

namespace IXVEVO.Omen.Core.Common.Privacy
{
    /// <summary>
    /// The last privacy choice, stored as JSON under the settings key and read back by the GA4
    /// analytics adapter.
    /// </summary>
    public class PrivacyEventData
    {
        public DateTime LastTimeStamp { get; set; }
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
    }
}
