namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// App Center event names; the member name is the event name sent.
    /// </summary>
    public enum AnalyticsActivity
    {
        UIActivityEvent
    }
}
