/*
 * Result of GetRamData. Get-only properties fix display text, percentage text and numeric usage at
 * construction.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public class RamData
    {
        public RamData(string dataString, string percentageString, double usage)
        {
            this.DataString = dataString;
            this.PercentageString = percentageString;
            this.Usage = usage;
        }

        public string DataString { get; }

        public string PercentageString { get; }

        public double Usage { get; }
    }
}
