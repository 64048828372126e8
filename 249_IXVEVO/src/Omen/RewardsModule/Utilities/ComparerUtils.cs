/*
 * Supplies shared equality comparers and one sort comparer for rewards models. Challenge items
 * count as equal by challenge structure id or by challenge instance id, depending on the comparer,
 * and prizes count as equal by campaign id. Each hash code uses the same key as its equality
 * check, so these comparers work in hash sets and Distinct. The sort comparer puts rewards whose
 * game id is -1 or lower first, then rewards whose game id is in the set built from a supplied
 * game list, then orders by description.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsModule.Models;

namespace IXVEVO.Omen.RewardsModule.Utilities;

static class ComparerUtils
{
    /// <summary>
    /// Stateless singletons that any caller can share; items and their Challenge must be non-null
    /// because no null checks are made.
    /// </summary>
    internal static readonly ChallengeItemEqualityComparer ChallengeComparer = new();
    internal static readonly IEqualityComparer<ChallengeItem> ChallengeInstanceComparer = new ChallengeInstanceEqualityComparer();
    internal static readonly RewardsPrizeEqualityComparer RewardsPrizeComparer = new();

    internal class ChallengeItemEqualityComparer : IEqualityComparer<ChallengeItem>
    {
        public bool Equals(ChallengeItem x, ChallengeItem y)
        {
            return x.Challenge.ChallengeStructureId.Equals(y.Challenge.ChallengeStructureId);
        }

        public int GetHashCode(ChallengeItem obj)
        {
            return obj.Challenge.ChallengeStructureId.GetHashCode();
        }
    }

    private class ChallengeInstanceEqualityComparer : IEqualityComparer<ChallengeItem>
    {
        public bool Equals(ChallengeItem x, ChallengeItem y)
        {
            return x.Challenge.ChallengeInstanceId.Equals(y.Challenge.ChallengeInstanceId);
        }

        public int GetHashCode(ChallengeItem obj)
        {
            return obj.Challenge.ChallengeInstanceId.GetHashCode();
        }
    }

    internal class RewardsPrizeEqualityComparer : IEqualityComparer<IRewardsPrize>
    {
        public bool Equals(IRewardsPrize x, IRewardsPrize y)
        {
            return x.CampaignId.Equals(y.CampaignId);
        }

        public int GetHashCode(IRewardsPrize obj)
        {
            return obj.CampaignId.GetHashCode();
        }
    }

    //Use this comparer to sort challenge rewards by related to our client then tthe alphabetics
    internal class AvailableChallengeRewardComparer : IComparer<AvailableChallengeReward>
    {
        /// <summary>
        /// Game ids taken from the game-list entries that have GameData; entries without it add
        /// nothing.
        /// </summary>
        private readonly ISet<int> _rewardGameIdSet;

        internal AvailableChallengeRewardComparer(List<App> rewardsGameList)
        {
            _rewardGameIdSet = new HashSet<int>();

            foreach (var item in rewardsGameList)
            {
                if (item.GameData != null)
                    _rewardGameIdSet.Add(item.GameData.GameId);
            }
        }

        public int Compare(AvailableChallengeReward x, AvailableChallengeReward y)
        {
            var xId = x.Challenge.Challenge.GameId;
            var yId = y.Challenge.Challenge.GameId;

            // Example: xId -1 and yId 5 return -1, so x sorts first; the next check is the mirror
            // case.
            if (xId <= -1 && yId > -1)
            {
                return -1;
            }
            if (xId > -1 && yId <= -1)
            {
                return 1;
            }
            else
            {
                // Reached only when both ids are on the same side of -1; membership in the reward
                // game set then decides.
                if (_rewardGameIdSet.Contains(xId) && _rewardGameIdSet.Contains(yId) == false)
                {
                    return -1;
                }
                if (_rewardGameIdSet.Contains(xId) == false && _rewardGameIdSet.Contains(yId))
                {
                    return 1;
                }
            }
            // Ties on both rules fall back to the description's string CompareTo, which uses
            // culture-sensitive ordering.
            return x.Challenge.ChallengeDescription.CompareTo(y.Challenge.ChallengeDescription);
        }
    }
}
