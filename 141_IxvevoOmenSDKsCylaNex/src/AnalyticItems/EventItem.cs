/*
 * Plain data holder for one analytics event: a generated id plus category, action, label, numeric
 * value and module name.
 */
using System;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticItems
{
    public class EventItem
    {
        public string EventId { get; set; }
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public long Value { get; set; }
        public string ModuleName { get; set; }
    }
}
