/*
 * Describes a rewards challenge: display text, timing, rank limits, linked games and processes,
 * its prize and its win condition. Most members are read-only, but the cover image, package names,
 * prize, game id, game name and process names can be set.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IRewardsChallenge
    {
        string CoverImageUrl { get; set; }

        DateTime CreatedAt { get; }

        string DisplayLongDescription { get; }

        string DisplayName { get; }

        string DisplayShortDescription { get; }

        List<string> EventNames { get; }

        /// <summary>
        /// ExpiresAt and IsExpired are separate members, so an implementation may set IsExpired
        /// directly, as RewardsChallengeMock does.
        /// </summary>
        DateTime ExpiresAt { get; }
        bool IsExpired { get; }

        bool IsInstance { get; }

        bool IsSweepstakesChallenge { get; }

        int MinRankRequired { get; }
        int MaxRankRequired { get; }
        
        string[] ApiIntegratedGames { get; }

        string[] PackageNames { get; set; }
        
        IRewardsPrize Prize { get; set; }

        string Progress { get; }

        string ChallengeInstanceId { get; }
        string ChallengeStructureId { get; }

        DateTime? SettledAt { get; }

        bool ShowTimeRemaining { get; }

        DateTime StartedAt { get; }

        string State { get; }

        DateTime? SweepstakesDrawing { get; }

        DateTime? CompletedAt { get; }

        int GameId { get; set; }

        string GameName { get; set; }

        int TimeLimit { get; }

        TimeSpan TimeRemaining { get; }

        object VsChallenge { get; }

        IRewardsJsonWinCondition WinConditionObj { get; }

        string[] ProcessNames { get; set; }
    }
}
