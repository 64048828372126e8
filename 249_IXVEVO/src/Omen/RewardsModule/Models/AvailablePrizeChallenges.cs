using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Models available prize challenges
    /// </summary>
    public class AvailablePrizeChallenges : BindableBase
    {
        /// <summary>Challenges</summary>
        public ObservableCollection<ChallengeItem> Challenges { get; } = new ObservableCollection<ChallengeItem>();

        /// <summary>Modeling  to AvailablePrizeChallenges</summary>
        /// <param name="prize">Reward prize</param>
        /// <param name="challengeType">Type of challenge</param>
        /// <param name="viewDetailsCommand">Command for viewing details</param>
        /// <param name="learnMoreCommand">Command for learning more details</param>
        /// <param name="startChallengeCommand">Command for starting a challenge</param>
        public AvailablePrizeChallenges(IRewardsPrize prize, ChallengeType challengeType,
            DelegateCommand<AvailablePrizeChallenges> viewDetailsCommand, DelegateCommand learnMoreCommand,
            DelegateCommand startChallengeCommand)
        {
            // Prize must not be null, because the ChallengeType line below reads
            // IsSweepstakeTicket from it.
            Prize = prize;
            ViewDetails = viewDetailsCommand;
            LearnMoreCommand = learnMoreCommand;
            StartChallengeCommand = startChallengeCommand;

            // A sweepstake ticket prize is always treated as a Daily challenge, whatever type the
            // caller passed; for every other prize the passed type is kept.
            ChallengeType = Prize.IsSweepstakeTicket ? ChallengeType.Sweepstake : challengeType;
        }

        /// <summary>Reward prize</summary>
        public IRewardsPrize Prize { get; }

        /// <summary>Flag to indicate if game is installed</summary>
        public bool IsGameInstalled { get => _isGameInstalled; set => SetProperty(ref _isGameInstalled, value); }
        /// <summary>
        /// Unlike the constructor-set members, this flag can change after construction, and
        /// SetProperty raises PropertyChanged only when the value actually differs, so bound views
        /// refresh on install state changes.
        /// </summary>
        private bool _isGameInstalled;

        /// <summary>Command to view details</summary>
        public DelegateCommand<AvailablePrizeChallenges> ViewDetails { get; }
        /// <summary>Command to open learn more</summary>
        public DelegateCommand LearnMoreCommand { get; }
        /// <summary>Command to start challenge</summary>
        public DelegateCommand StartChallengeCommand { get; }

        /// <summary>Type of challenge</summary>
        public ChallengeType ChallengeType { get; }
    }
}
