/*
 * Callback signature that takes the new foreground app's path and its process ID.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    internal delegate void ForegroundAppChanged (string foregroundAppPath, int processId);
}
