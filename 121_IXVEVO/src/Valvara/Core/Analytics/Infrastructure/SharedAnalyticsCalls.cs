/*
 * Builds an event with the HomePage category and HomeVideoClicked action, the code name as label
 * and value 0, and returns its send task.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    public sealed class SharedAnalyticsCalls : ModuleAnalyticsBase
    {
        public static Task TrackHomeVideoClicked(string codeName)
        {
            return GetOrCreateBuilder(SharedEventCategoryNames.HomePage.ToString(), SharedEventActionNames.HomeVideoClicked.ToString(), codeName)
                .SendAsync();
        }
    }
}
