namespace IXVEVO.Valvara.GamesCommonLib.GameTracking
{
        internal delegate void AppLaunchedEventHandler (AppLaunchedEventArgs appLaunchedEventArgs);
}
