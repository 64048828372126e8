/*
 * Contract for the game awareness flags and the awareness start time setting.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameTime
{
    public interface IGameAwarenessStore
    {
        bool IsGameAwarenessEnabled { get; set; }
        long AwarenessStartTime { get; set; }
        bool EnableLocalGameTime { get; set; }
    }
}
