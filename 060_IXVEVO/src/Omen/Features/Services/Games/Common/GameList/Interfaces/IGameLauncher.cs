/*
 * Contract for launching an app and checking whether it or its process runs.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces
{
    public interface IGameLauncher
    {
        string LaunchGame(App app);
        bool IsAppRunning(App app);
        bool IsProcessRunning(App app);
    }
}
