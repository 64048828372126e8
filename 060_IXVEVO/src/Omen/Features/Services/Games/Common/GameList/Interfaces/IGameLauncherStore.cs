/*
 * Contract for the game launcher's persisted zoom level setting.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces
{
    public interface IGameLauncherStore
    {
        int ZoomLevel { get; set; }
    }
}
