/*
 * Delegate that receives an AppLaunchedEventArgs when an app launch is reported.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    internal delegate void AppLaunchedEventHandler(AppLaunchedEventArgs appLaunchedEventArgs);
}
