/*
 * Delegate carrying the foreground app's path and process id.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    internal delegate void ForegroundAppChanged(string foregroundAppPath, int processId);
}
