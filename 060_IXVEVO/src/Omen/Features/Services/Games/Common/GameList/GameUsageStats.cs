/*
 * Three usage figures held as strings, with no JSON attributes.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    public class GameUsageStats
    {
        public string PercentageChangeLastWeek { get; set; }
        public string TotalUsageLast24Hrs { get; set; }
        public string TotalUsageLast7Days { get; set; }
    }
}
