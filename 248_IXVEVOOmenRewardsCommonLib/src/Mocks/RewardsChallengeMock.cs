/*
 * Serializable, settable IRewardsChallenge that can be built from display text and a prize, from
 * event names, or empty. Sweepstake status and drawing date are not stored; each read derives them
 * from the current Prize, so assigning a new prize changes them too. Members with private setters
 * that no constructor assigns, such as rank limits, settled and completed dates, time limit and
 * win condition, keep their default values.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

#pragma warning disable 1591
namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    [Serializable]
    public class RewardsChallengeMock : IRewardsChallenge
    {
        public RewardsChallengeMock( bool isExpired, TimeSpan timeRemaining, string displayLongDescription,
            string displayName, string displayShortDescription, IRewardsPrize prize, string progress )
        {
            IsExpired = isExpired;
            TimeRemaining = timeRemaining;
            DisplayLongDescription = displayLongDescription;
            DisplayName = displayName;
            DisplayShortDescription = displayShortDescription;
            Prize = prize;
            Progress = progress;
        }

        /// <summary>
        /// Only EventNames is set; Prize stays null, so IsSweepstakesChallenge is false and
        /// SweepstakesDrawing is null until a prize is assigned.
        /// </summary>
        public RewardsChallengeMock( List<string> eventNames )
        {
            EventNames = eventNames;
        }

        public RewardsChallengeMock()
        {
            //default constructor
        }

        public string[] ApiIntegratedGames { get; set; }

        public string ChallengeInstanceId { get; set; }
        public string ChallengeStructureId { get; set; }

        public DateTime? CompletedAt { get; private set; }

        public int GameId { get; set; }

        public string GameName { get; set; }

        public string[] PackageNames { get; set; }

        public string[] ProcessNames { get; set; }

        public string CoverImageUrl { get; set; }
        public DateTime CreatedAt { get; set; }

        public string DisplayLongDescription { get; private set; }

        public string DisplayName { get; private set; }

        public string DisplayShortDescription { get; private set; }

        public List<string> EventNames { get; set; }

        public DateTime ExpiresAt { get; set; }

        public bool IsExpired { get; set; }

        public bool IsInstance { get; set; }

        /// <summary>
        /// A null prize falls back to default(bool), which is false.
        /// </summary>
        public bool IsSweepstakesChallenge => Prize?.IsSweepstakeTicket ?? default;

        public int MinRankRequired { get; private set; }
        public int MaxRankRequired { get; private set; }

        public IRewardsPrize Prize { get; set; }

        public string Progress { get; set; }

        public DateTime? SettledAt { get; private set; }

        public bool ShowTimeRemaining { get; set; }

        public DateTime StartedAt { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Null when the prize, its drawing or the draw date is missing or empty. Otherwise
        /// DateTime.Parse reads the string with the current culture and throws FormatException on
        /// text it cannot parse.
        /// </summary>
        public DateTime? SweepstakesDrawing
            => string.IsNullOrEmpty( Prize?.Drawing?.DrawDate )
                ? (DateTime?) null
                : DateTime.Parse( Prize.Drawing.DrawDate );

        public int TimeLimit { get; private set; }

        public TimeSpan TimeRemaining { get; private set; }

        public object VsChallenge { get; private set; }

        public IRewardsJsonWinCondition WinConditionObj { get; private set; }
    }
}
