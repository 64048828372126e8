/*
 * Data holder for one timing record; the duration is an unsigned millisecond count, so it can't be
 * negative.
 */
using System;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticItems
{
    public class TimingItem
    {
        public string EventId { get; set; }
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public uint TrackingTimeMilliseconds { get; set; }
        public string ModuleName { get; set; }
    }
}
