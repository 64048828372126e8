namespace SystemVitals.Models
{
    /// <summary>
    /// One reading of the values the model gathers itself (RAM); the others come through pipes.
    /// </summary>
    public class SystemPerformanceItem
    {
        public string ram_Percentage;
    }
}
