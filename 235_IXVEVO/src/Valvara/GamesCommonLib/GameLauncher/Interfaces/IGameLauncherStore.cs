/*
 * Store contract exposing a readable, writable integer zoom level for the game launcher.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameLauncher.Interfaces
{
    public interface IGameLauncherStore
    {
        int ZoomLevel { get; set; }
    }
}
