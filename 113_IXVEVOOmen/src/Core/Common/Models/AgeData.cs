namespace IXVEVO.Omen.Core.Common.Models
{
    /// <summary>
    /// One entry of the MINIMUM_AGE_BY_COUNTRY config: the age gate values for a country.
    /// </summary>
    public class AgeData
    {
        public string Country { get; set; }

        public int MinimumAge { get; set; }

        public int TimeOutHours { get; set; }
    }
}
