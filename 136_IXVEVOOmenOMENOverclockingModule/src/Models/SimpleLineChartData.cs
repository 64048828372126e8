namespace IXVEVO.Omen.OMENOverclockingModule.Models
{
    /// <summary>
    /// One sample of a line chart. The value is kept unscaled; the chart view model divides it by
    /// its denominator when it turns it into text.
    /// </summary>
    public class SimpleLineChartData
    {
        public decimal IntValue { get; set; }
    }
}
