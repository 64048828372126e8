/*
 * Install states; Uninstalled is explicitly zero, so it is the default value.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public enum GameInstallStatus
    {
        Uninstalled = 0,
        InstallingInProgress,
        PausedOrInstalled
    }
}
