/*
 * Read-only drawing data with dates as strings; RewardsChallengeMock parses DrawDate.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IRewardsDrawing
    {
        string StartDate { get; }
        
        string EndDate { get; }
        
        string DrawDate { get; }
        
        string State { get; }
        
        bool Winner { get; }
    }
}
