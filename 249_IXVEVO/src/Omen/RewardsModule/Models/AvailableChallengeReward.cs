using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Used to model the AvailableChallengeReward
    /// </summary>
    public sealed class AvailableChallengeReward : IEquatable<AvailableChallengeReward>
    {
        /// <summary>Modeling to AvailableChallengeReward</summary>
        /// <param name="challenge">Challenge details</param>
        /// <param name="prizes">Prizes available for the challenge</param>
        /// <param name="prizeChallenges">Prize challenges</param>
        /// <param name="isGameInstalled">If game is installed or not</param>
        public AvailableChallengeReward(ChallengeItem challenge, IRewardsPrize[] prizes, ChallengeItem[] prizeChallenges, bool isGameInstalled)
        {
            // Challenge must not be null: ChallengeType and Equals both dereference it, and Equals
            // also dereferences other without a check.
            Challenge = challenge;
            // The arrays are copied into new collections, so changes to them after construction do
            // not reach this model, and null arrays throw.
            RewardsPrizes = new ObservableCollection<IRewardsPrize>(prizes);
            PrizeChallenges = new ObservableCollection<ChallengeItem>(prizeChallenges);
            // IsGameInstalled has no setter and the class raises no change notifications, so a
            // change in install state needs a new instance.
            IsGameInstalled = isGameInstalled;
        }

        /// <summary>Is game installed</summary>
        public bool IsGameInstalled { get; }

        /// <summary>Collection of prize challenges</summary>
        public ObservableCollection<ChallengeItem> PrizeChallenges { get; }

        /// <summary>Prizes available for the challenge</summary>
        public ObservableCollection<IRewardsPrize> RewardsPrizes { get; }

        /// <summary>Type of challenge</summary>
        public ChallengeType ChallengeType => Challenge.TypeOfChallenge;

        /// <summary>Challenge details</summary>
        public ChallengeItem Challenge { get; }

        /// <summary>Checks for the equality of the challenge details</summary>
        public bool Equals(AvailableChallengeReward other) => Challenge.Equals(other.Challenge);
    }

}
