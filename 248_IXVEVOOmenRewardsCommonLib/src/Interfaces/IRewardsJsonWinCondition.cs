/*
 * Read-only win condition: body, display name, application id and win condition id, all strings.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IRewardsJsonWinCondition
    {
        string Body { get; }
        
        string DisplayName { get; }
        
        string ApplicationId { get; }

        string WinConditionId { get; }
    }
}
