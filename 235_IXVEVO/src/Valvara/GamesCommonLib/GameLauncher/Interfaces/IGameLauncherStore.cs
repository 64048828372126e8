namespace IXVEVO.Valvara.GamesCommonLib.GameLauncher.Interfaces
{
    public interface IGameLauncherStore
    {
        int ZoomLevel { get; set; }
    }
}
