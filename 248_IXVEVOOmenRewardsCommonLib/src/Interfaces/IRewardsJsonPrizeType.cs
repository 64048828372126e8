/*
 * Exposes a prize type as a read-only name and id string.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IRewardsJsonPrizeType
    {
        string Name { get; }
        
        string PrizeTypeId { get; }
    }
}
