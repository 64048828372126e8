namespace IXVEVO.Valvara.GamesCommonLib.GameTracking
{
    internal delegate void ForegroundAppChanged (string foregroundAppPath, int processId);
}
