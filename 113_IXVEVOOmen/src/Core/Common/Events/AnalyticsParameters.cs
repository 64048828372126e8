namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Label and value of an analytics event raised by a view.
    /// </summary>
    public class AnalyticsParameters
    {
        public string label { get; set; }

        public int value { get; set; }
    }
}
