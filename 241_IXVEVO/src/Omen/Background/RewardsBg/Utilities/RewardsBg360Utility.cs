/*
 * Builds a report that lists the games with available challenges along with the rewards SDK's
 * status, and passes it to the notify utility. HandleGetRewards360Report holds the shared SDK lock
 * while it awaits GetChallenges and then GetRewards360Report, so these SDK calls do not overlap
 * with other work guarded by the same lock. GetChallenges turns the SDK's callback-style calls
 * into a task. GetRewards360Report matches each challenge's event names against the configured
 * supported events to collect game IDs and process names. SendRewards360Request only sends the
 * command message that names this report.
 */
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Models;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    public static class RewardsBg360Utility
    {
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its completion; any exception
        /// thrown inside the locked block is logged rather than propagated.
        /// </summary>
        internal static async void HandleGetRewards360Report(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(async () =>
            {
                try
                {
                    var challenges = await GetChallenges(rewardsBgArgs).ConfigureAwait(false);
                    var rewards360Report = GetRewards360Report(challenges, rewardsBgArgs).ConfigureAwait(false);
                    RewardsBgNotifyUtility.NotifySendRewards360Report(await rewards360Report, rewardsBgNotifyArgs);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error(
                        string.Format("{0}::{1} - Exception: {2}", nameof(RewardsBg360Utility),
                        nameof(HandleGetRewards360Report), ex)
                    );
                }
            }).ConfigureAwait(false);
        }

        private static async Task<Rewards360Report> GetRewards360Report(List<RewardsCommonLib.Interfaces.IRewardsChallenge> challenges, RewardsBgArgs rewardsBgArgs)
        {
            // The status flags are filled in before any early return, so even an empty report
            // still carries the SDK, authentication and internet state.
            var rewards360Report = new Rewards360Report()
            {
                GamesThatHaveChallenges = new List<string>(),
                IsVersusInit = rewardsBgArgs.rewardsSdkStatus.IsSdkInitialized,
                IsAuthenticatedWithVersus = rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated,
                IsInternetAvailable = rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable
            };

            // In this case GamesThatHaveChallenges stays as the empty list set above and
            // GameIdsThatHaveChallenges is never assigned.
            if (challenges == null || challenges.Count == 0)
            {
                OMENEventSource.Log.Info("RewardsBg: No challenges reported for GetRewards360Report");
                return rewards360Report;
            }

            var supportedEvents = await rewardsBgArgs.rewardsConfig.GetSupportedEvents(false).ConfigureAwait(false);
            // Keys ignore case, so a challenge event "KILL" matches a token "kill"; two tokens
            // that differ only by case make ToDictionary throw, and the caller's catch logs it.
            var eventLookup = supportedEvents.ToDictionary(key => key.Token, StringComparer.OrdinalIgnoreCase);
            if (eventLookup.Count == 0)
            {
                return rewards360Report;
            }

            // Sets remove duplicates when several events or challenges point at the same game or
            // process.
            var gamesThatHaveChallenges = new HashSet<string>();
            var gameIdsThatHaveChallenges = new HashSet<int>();

            foreach (var challenge in challenges)
            {
                if (challenge?.EventNames is null || challenge.EventNames.Count == 0)
                {
                    continue;
                }

                foreach (var currentChallengeEvent in challenge.EventNames)
                {
                    if (string.IsNullOrEmpty(currentChallengeEvent)
                        || !eventLookup.TryGetValue(currentChallengeEvent, out var rewardsConfigEvent))
                    {
                        continue;
                    }

                    gameIdsThatHaveChallenges.Add(rewardsConfigEvent.GameId);

                    foreach (var eventProcess in rewardsConfigEvent.Processes)
                    {
                        // A non-empty PackageName wins; for example, an empty PackageName with
                        // ExecutableName "game.exe" adds "game.exe".
                        gamesThatHaveChallenges.Add(
                            string.IsNullOrEmpty(eventProcess.PackageName)
                            ? eventProcess.ExecutableName
                            : eventProcess.PackageName);
                    }
                }
            }

            rewards360Report.GamesThatHaveChallenges = gamesThatHaveChallenges.ToList();
            rewards360Report.GameIdsThatHaveChallenges = gameIdsThatHaveChallenges.ToList();

            return rewards360Report;
        }

        private static Task<List<RewardsCommonLib.Interfaces.IRewardsChallenge>> GetChallenges(RewardsBgArgs rewardsBgArgs)
        {
            if (RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
            {
                // RunContinuationsAsynchronously keeps the awaiting code from running inline on
                // the SDK's callback thread; the task completes only when the SDK invokes the
                // callback.
                var tcs = new TaskCompletionSource<List<RewardsCommonLib.Interfaces.IRewardsChallenge>>(TaskCreationOptions.RunContinuationsAsynchronously);

                rewardsBgArgs.rewardsSdk.GetAvailableChallenges((sender, availableChallengeResults) =>
                {
                    tcs.TrySetResult(availableChallengeResults.Result);
                });

                return tcs.Task;
            }

            // When the SDK is not ready but is online, initialized and error-free, the request
            // goes to ExampleChallenges instead.
            if (rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable &&
                rewardsBgArgs.rewardsSdkStatus.IsSdkInitialized &&
                !rewardsBgArgs.rewardsSdkStatus.HasError)
            {
                var tcs = new TaskCompletionSource<List<RewardsCommonLib.Interfaces.IRewardsChallenge>>(TaskCreationOptions.RunContinuationsAsynchronously);

                rewardsBgArgs.rewardsSdk.ExampleChallenges((sender, availableChallengeResults) =>
                {
                    tcs.TrySetResult(availableChallengeResults.Result);
                });

                return tcs.Task;
            }

            OMENEventSource.Log.Info("RewardsBg: We are offline, so report that there are no challenges in GetRewards360Report");

            // Any other state yields an empty list, and the report then contains only status
            // flags.
            return Task.FromResult(new List<RewardsCommonLib.Interfaces.IRewardsChallenge>());
        }

        internal static void SendRewards360Request(RewardsBgArgs rewardsBgArgs)
        {
            // Only sends the request; the report itself is produced when the matching command
            // reaches HandleGetRewards360Report.
            rewardsBgArgs.rewardsCommand(new RewardsRevMsg()
            {
                FuncType = "Command_GetRewards360Report"
            });
        }
    }
}
