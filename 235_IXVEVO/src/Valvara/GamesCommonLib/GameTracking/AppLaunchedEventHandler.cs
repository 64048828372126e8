/*
 * Callback signature for handlers that receive an app-launch event's arguments.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
        internal delegate void AppLaunchedEventHandler (AppLaunchedEventArgs appLaunchedEventArgs);
}
