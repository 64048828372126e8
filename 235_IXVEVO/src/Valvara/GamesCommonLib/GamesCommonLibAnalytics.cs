namespace IXVEVO.Omen.GamesCommonLib;

using System.Threading.Tasks;
using Core.Analytics.Infrastructure;

/// <summary>
/// defines all the analytics to be sent from My Games Module
/// </summary>
internal sealed class GamesCommonLibAnalytics : ModuleAnalyticsBase
{
    /// <summary>
    /// Returns the send task so callers can await delivery; the game name goes in as the event
    /// value.
    /// </summary>
    internal static Task MyGamesAddGameToLauncher(string gameName)
    {
        return (GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GamesCommonLibStatics.GamesAdded, gameName))
                .SendAsync();
    }

    /// <summary>
    /// Fire-and-forget, unlike the method above, which returns a task.
    /// </summary>
    internal static void TrackLaunchGameEvent(string playButtonEntry, string outcome)
    {
        TrackEvent(GamesCommonLibStatics.MyGamesModule, playButtonEntry, outcome, 0);
    }
}
