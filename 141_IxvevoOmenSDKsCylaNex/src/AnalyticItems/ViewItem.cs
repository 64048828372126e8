/*
 * Data holder pairing a generated event id with a view name.
 */
namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticItems
{
    public class ViewItem
    {
        public string EventId { get; set; }
        public string ModuleName { get; set; }
        public string ViewName { get; set; }
    }
}
