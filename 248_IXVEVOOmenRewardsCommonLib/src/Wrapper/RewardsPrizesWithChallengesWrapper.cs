/*
 * Pairs one prize, wrapped on construction, with the array of challenges passed in. Neither can be
 * replaced after construction.
 */
using System;

using Versus;

using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
	[Serializable]
	public class RewardsPrizesWithChallengesWrapper : IRewardsPrizesWithChallenges
	{
		public RewardsPrizesWithChallengesWrapper(VsPrize prize, IRewardsChallenge[] challenges)
		{
			Prize = new RewardsPrizeWrapper(prize);
			Challenges = challenges;
		}

		#region IRewardsPrizesWithChallenges

		public IRewardsChallenge[] Challenges { get; }

		public IRewardsPrize Prize { get; }
		#endregion
	}
}
