/*
 * Sends tutorial analytics, screen views and event actions, under one fixed "OGHTutorials"
 * category through the shared module analytics base.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    internal class TutorialAnalytics : ModuleAnalyticsBase
    {
        internal static string TutorialsEventCategory { get; } = "OGHTutorials";

        internal static Task TutorialScreenViewHit(string currentView)
        {
            return GetAnalyticsViewTask(TutorialsEventCategory, currentView);
        }

        internal static Task TutorialEventAction(string eventId, string label)
        {
            // The event id and label are passed through unchanged under the tutorial category.
            return GetOrCreateBuilder(TutorialsEventCategory, eventId, label).SendAsync();
        }
    }
}
