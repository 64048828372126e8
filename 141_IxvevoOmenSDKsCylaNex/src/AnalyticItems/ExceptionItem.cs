/*
 * Data holder for one tracked error; IsFatal starts false unless set.
 */
namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticItems
{
    class ExceptionItem
    {
        public string EventId { get; set; }
        public string ExceptionMessage { get; set; }
        public bool IsFatal { get; set; } = false;
    }
}
