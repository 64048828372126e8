/*
 * Contract for launching an app with an entry point and GFN flags, and for checking whether its
 * process is already running.
 */
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.GamesCommonLib.GameList.Interfaces
{
    public interface IGameLauncher
    {
        bool LaunchGame(App app, PlayButtonEntryPointTypes playEntryPoint, GFNGameFlags isGFNGame);

        bool IsAppAlreadyRunning(App app);

        bool IsProcessRunningHandler(App app);

    }
}
