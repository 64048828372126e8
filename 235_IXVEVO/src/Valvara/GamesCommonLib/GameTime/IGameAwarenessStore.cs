/*
 * Settings contract for the game awareness flag, its start time, and the local game-time toggle.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    public interface IGameAwarenessStore
    {
        bool IsGameAwarenessEnabled { get; set; }
        long AwarenessStartTime { get; set; }
        bool EnableLocalGameTime { get; set; }
    }
}
