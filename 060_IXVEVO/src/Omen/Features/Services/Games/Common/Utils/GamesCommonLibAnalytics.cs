/*
 * Sends the analytics event for games added to the launcher, built from the MyGames category, the
 * GamesAdded action and the caller's label.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Utilities.Threading.Tasks;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    internal sealed class GamesCommonLibAnalytics : ModuleAnalyticsBase
    {
        #region Methods
        internal static Task MyGamesAddGameToLauncher(string label) => GetOrCreateBuilder(GamesCommonLibStatics.MyGames, GamesCommonLibStatics.GamesAdded, label)
            .SendAsync()
            .AwaitAsync(
                onException: exception =>
                {
                    // Failures passed to onException are written to the error log by message only,
                    // without the stack trace.
                    OMENTrace.Log.Error("MyGamesAddGameToLauncher exception: " + exception.Message.ToString());
                });
        #endregion
    }
}
