/*
 * Runs rewards SDK challenge and prize operations one at a time and forwards each result to
 * RewardsBgNotifyUtility. Every Handle entry point and RefreshChallengePrize runs its work inside
 * rewardsBgArgs.rewardsSdkLock. The callback-based SDK calls are wrapped in a
 * TaskCompletionSource, so the lock stays held until the SDK callback arrives and the result has
 * been notified. Most paths check SDK readiness first and return false or do nothing when it is
 * not ready. Synchronous exceptions from the SDK call are logged through LogException, and the
 * task then completes as false. The history refresh chains two SDK calls and merges prizes into
 * history challenges before notifying.
 */
using IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook;
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.Mocks;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    public static class RewardsBgChallengesUtility
    {
        /// <summary>
        /// Prefix for every log line written by LogException, which adds another "::" and the
        /// caller name after it.
        /// </summary>
        private static readonly string _logPrefix = "RewardsBgChallengesUtility::";

        #region Handlers
        /// <summary>
        /// The handlers are async void, so callers return at the first await and cannot observe
        /// completion or exceptions; the work continues in the background.
        /// </summary>
        internal static async void HandleGetAvailableChallengesByPrize(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            // The lock is released only when the returned task completes, which happens after the
            // SDK callback has run and the notification has been sent.
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() => GetAvailableChallengesByPrize(rewardsBgArgs, rewardsBgNotifyArgs)).ConfigureAwait(false);
        }

        internal static async void HandleGetAvailablePrizesByChallenge(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() => GetAvailablePrizesByChallenge(rewardsBgArgs, rewardsBgNotifyArgs)).ConfigureAwait(false);
        }

        /// <summary>
        /// Joins rewardsChallenge through the SDK, notifies the outcome, and on success sets up
        /// third-party app tracking through the rule book before the lock is released.
        /// </summary>
        internal static async void HandleJoinChallenge(IRewardsChallenge rewardsChallenge, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs, RewardsChallengesRuleBook rewardsChallengesRuleBook)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() =>
            {
                // When the SDK is not ready, the lock is released at once and no join notification
                // is sent.
                if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
                {
                    return Task.CompletedTask;
                }

                // RunContinuationsAsynchronously keeps the lock release and any awaiting code from
                // running inline on the thread that completes the source.
                TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                try
                {
                    // The task is completed only at the end of this callback, so the lock covers
                    // the awaited tracking setup as well as the notification.
                    rewardsBgArgs.rewardsSdk.JoinChallenge(async (sender, joinChallengeResult) =>
                    {
                        if (joinChallengeResult.HasError)
                        {
                            // On error the result carries the requested challenge, so the
                            // notification still identifies which challenge failed to join.
                            joinChallengeResult.Result = rewardsChallenge;
                        }
                        else
                        {
                            await rewardsChallengesRuleBook.Setup3rdPartyAppTracking().ConfigureAwait(false);
                        }

                        RewardsBgNotifyUtility.NotifyJoinChallenge(joinChallengeResult, rewardsBgNotifyArgs);
                        // TrySetResult is used because the catch path below may also complete the
                        // source, and a second completion is ignored instead of throwing.
                        taskCompletionSource.TrySetResult(!joinChallengeResult.HasError);
                    }, rewardsChallenge);
                }
                catch (Exception e)
                {
                    // Reached only if JoinChallenge throws synchronously; the task then completes
                    // as false without any notification.
                    LogException(e);
                    taskCompletionSource.TrySetResult(false);
                }

                return taskCompletionSource.Task;
            }).ConfigureAwait(false);
        }

        internal static async void HandleRefreshActiveChallenges(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() => RefreshActiveChallenges(rewardsBgArgs, rewardsBgNotifyArgs)).ConfigureAwait(false);
        }

        internal static async void HandleRefreshAvailableChallenges(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() => RefreshAvailableChallenges(rewardsBgArgs, rewardsBgNotifyArgs)).ConfigureAwait(false);
        }

        internal static async void HandleRefreshHistoryChallenges(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() => RefreshHistoryChallenges(rewardsBgArgs, rewardsBgNotifyArgs)).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the SDK to resend the email for rewardsPrize and notifies the result, following the
        /// same lock and completion pattern as HandleJoinChallenge.
        /// </summary>
        internal static async void HandleResendPrizeEmail(IRewardsPrize rewardsPrize, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(() =>
            {
                if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
                {
                    return Task.CompletedTask;
                }

                TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                try
                {
                    rewardsBgArgs.rewardsSdk.ResendPrizeEmail(rewardsPrize, (sender, resendPrizeEmailResult) =>
                    {
                        RewardsBgNotifyUtility.NotifyResendPrizeEmail(resendPrizeEmailResult, rewardsBgNotifyArgs);
                        taskCompletionSource.TrySetResult(!resendPrizeEmailResult.HasError);
                    });
                }
                catch (Exception e)
                {
                    LogException(e);
                    taskCompletionSource.TrySetResult(false);
                }

                return taskCompletionSource.Task;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the supported event names to the SDK, which completes installEventsTcs itself. On
        /// true, the available and active lists are refreshed while the lock is still held.
        /// </summary>
        internal static async void HandleUpdateSupportedEvents(string[] supportedEvents, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(async () =>
            {
                try
                {
                    TaskCompletionSource<bool> installEventsTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    // The SDK call receives the completion source, so the await below waits until
                    // the SDK reports whether the events were installed.
                    rewardsBgArgs.rewardsSdk.UpdateSupportedEvents(supportedEvents, installEventsTcs);
                    if (await installEventsTcs.Task.ConfigureAwait(false))
                    {
                        // The private refresh methods do not take the lock themselves, so they are
                        // called directly here and run concurrently. Their false results are not
                        // inspected.
                        await Task.WhenAll(RefreshAvailableChallenges(rewardsBgArgs, rewardsBgNotifyArgs), RefreshActiveChallenges(rewardsBgArgs, rewardsBgNotifyArgs)).ConfigureAwait(false);
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }).ConfigureAwait(false);
        }
        #endregion

        #region Util

        /// <summary>
        /// Refreshes the prize of one challenge and always notifies a prize. It falls back to the
        /// challenge's current Prize when the SDK is not ready or the refresh throws.
        /// </summary>
        internal static async void RefreshChallengePrize(IRewardsChallenge rewardsChallenge, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(async () =>
            {
                IRewardsPrize refreshedPrize = rewardsChallenge.Prize;

                if (RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
                {
                    try
                    {
                        var challengeResult = await rewardsBgArgs.rewardsSdk.RefreshChallengePrize(rewardsChallenge);
                        refreshedPrize = challengeResult.Prize;
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }

                // Runs on every path, including failures, so the receiver always gets a prize for
                // this request.
                RewardsBgNotifyUtility.NotifyRefreshChallengePrize(rewardsBgNotifyArgs, refreshedPrize);
            }).ConfigureAwait(false);
        }

        private static IRewardsChallenge CreateReplacementHistoryChallengeFromPrize(IRewardsPrize prize)
        {
            return new RewardsChallengeMock(true, TimeSpan.MinValue, prize.DisplayDescription, prize.DisplayName, prize.DisplayName, prize, "100")
            {
                ChallengeInstanceId = !string.IsNullOrEmpty(prize.ChallengeInstanceId) ? prize.ChallengeInstanceId : $"prizeId_{prize.PrizeId}",
                ChallengeStructureId = string.Empty,
                CoverImageUrl = prize.ImageUrl,
                CreatedAt = DateTime.MinValue,
                EventNames = new List<string>(),
                ExpiresAt = DateTime.MinValue,
                IsInstance = false,
                ShowTimeRemaining = false,
                StartedAt = DateTime.MinValue,
                State = IXVEVO.Omen.RewardsCommonLib.Utilities.Utilities.CHALLENGE_WON_STATE,
            };
        }

        /// <summary>
        /// When the SDK is not ready, returns TaskConstants.FalseTaskResult without calling the
        /// SDK. Otherwise the task completes with the negated HasError of the callback result after
        /// the notification has been sent.
        /// </summary>
        private static Task<bool> GetAvailableChallengesByPrize(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
            {
                return TaskConstants.FalseTaskResult;
            }

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                rewardsBgArgs.rewardsSdk.GetAvailableChallengesByPrize((sender, rewardsPrizesWithChallengesResults) =>
                {
                    RewardsBgNotifyUtility.NotifySendAvailableChallengesByPrize(rewardsPrizesWithChallengesResults, rewardsBgNotifyArgs);
                    taskCompletionSource.TrySetResult(!rewardsPrizesWithChallengesResults.HasError);
                });
            }
            catch (Exception e)
            {
                LogException(e);
                taskCompletionSource.TrySetResult(false);
            }

            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Same readiness check, callback and completion pattern as GetAvailableChallengesByPrize,
        /// using the prizes-by-challenge SDK call.
        /// </summary>
        private static Task<bool> GetAvailablePrizesByChallenge(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
            {
                return TaskConstants.FalseTaskResult;
            }

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                rewardsBgArgs.rewardsSdk.GetAvailablePrizesByChallenge((sender, prizesByChallengeCallbackResult) =>
                {
                    RewardsBgNotifyUtility.NotifySendAvailablePrizesByChallenge(prizesByChallengeCallbackResult, rewardsBgNotifyArgs);
                    taskCompletionSource.TrySetResult(!prizesByChallengeCallbackResult.HasError);
                });
            }
            catch (Exception e)
            {
                LogException(e);
                taskCompletionSource.TrySetResult(false);
            }

            return taskCompletionSource.Task;
        }

        /// <summary>
        /// CallerMemberName gives the enclosing method name even when the call is made from a
        /// lambda inside it, so each log line names the handler, e.g.
        /// "RewardsBgChallengesUtility::::HandleJoinChallenge - &lt;exception&gt;".
        /// </summary>
        private static void LogException(Exception exception, [CallerMemberName] string callerMemberName = "")
        {
            OMENEventSource.Log.Error($"{_logPrefix}::{callerMemberName} - {exception}");
        }

        /// <summary>
        /// Fetches active challenges and notifies them; the task is true only when the SDK result
        /// has no error.
        /// </summary>
        private static Task<bool> RefreshActiveChallenges(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
            {
                return TaskConstants.FalseTaskResult;
            }

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                rewardsBgArgs.rewardsSdk.GetActiveChallenges((sender, activeChallengesResult) =>
                {
                    RewardsBgNotifyUtility.NotifyRefreshActiveChallenges(activeChallengesResult, rewardsBgNotifyArgs);
                    taskCompletionSource.TrySetResult(!activeChallengesResult.HasError);
                });
            }
            catch (Exception e)
            {
                LogException(e);
                taskCompletionSource.TrySetResult(false);
            }

            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Fetches available challenges and notifies them; the task is true only when the SDK
        /// result has no error.
        /// </summary>
        private static Task<bool> RefreshAvailableChallenges(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
            {
                return TaskConstants.FalseTaskResult;
            }

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                rewardsBgArgs.rewardsSdk.GetAvailableChallenges((sender, availableChallengeResults) =>
                {
                    RewardsBgNotifyUtility.NotifyRefreshAvailableChallenges(availableChallengeResults, rewardsBgNotifyArgs);
                    taskCompletionSource.TrySetResult(!availableChallengeResults.HasError);
                });
            }
            catch (Exception e)
            {
                LogException(e);
                taskCompletionSource.TrySetResult(false);
            }

            return taskCompletionSource.Task;
        }

        // Note: When loading prizes, the prize results are matched with the history challenge results in order to generate a challenge record.
        //       If a prize result is not tied to a challenge, it will be placed into the history challenge list with a replacement challenge object.
        private static Task<bool> RefreshHistoryChallenges(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            if (!RewardsBgSdkReadyUtility.IsSdkReady(rewardsBgArgs))
            {
                return TaskConstants.FalseTaskResult;
            }

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                rewardsBgArgs.rewardsSdk.GetHistoryChallenges((challengesSender, historyChallenges) =>
                {
                    // If the history call fails, prizes are not fetched, nothing is notified, and
                    // the task completes as false.
                    if (historyChallenges.HasError)
                    {
                        taskCompletionSource.TrySetResult(!historyChallenges.HasError);
                        return;
                    }

                    // GetPrizes is started only from inside the history callback, so the two SDK
                    // calls run one after the other.
                    rewardsBgArgs.rewardsSdk.GetPrizes((prizesSender, prizes) =>
                    {
                        if (prizes.HasError)
                        {
                            // If the prize call fails, nothing is notified, and the task completes
                            // as false.
                            taskCompletionSource.TrySetResult(!prizes.HasError);
                            return;
                        }

                        // HasError is copied from prizes, which is always false once the error
                        // branch above has been passed, so the task at the end completes as true.
                        RewardsCallbackResult<List<IRewardsChallenge>> challengesWithPrizes = new RewardsCallbackResult<List<IRewardsChallenge>>()
                        {
                            Result = new List<IRewardsChallenge>(),
                            HasError = prizes.HasError,
                            ErrorMessage = prizes.ErrorMessage,
                            ErrorCode = prizes.ErrorCode,
                        };

                        // History challenges that share an instance id overwrite one another here.
                        // Only the last one can receive a prize; when that id has a prize, the
                        // earlier duplicates are left out of the result.
                        Dictionary<string, IRewardsChallenge> instanceToChallenge = new Dictionary<string, IRewardsChallenge>();
                        for (int i = 0; i < historyChallenges.Result.Count; ++i)
                        {
                            IRewardsChallenge historyChallenge = historyChallenges.Result[i];
                            if (!string.IsNullOrEmpty(historyChallenge.ChallengeInstanceId))
                            {
                                instanceToChallenge[historyChallenge.ChallengeInstanceId] = historyChallenge;
                            }
                        }

                        Dictionary<string, bool> instanceHasAssociatedPrize = new Dictionary<string, bool>();
                        // Each prize adds exactly one entry. Two prizes with the same instance id
                        // add the same challenge object twice, and both entries then show the
                        // later prize.
                        foreach (IRewardsPrize prize in prizes.Result)
                        {
                            IRewardsChallenge challengeWithPrize = null;
                            if (!string.IsNullOrEmpty(prize.ChallengeInstanceId) && instanceToChallenge.TryGetValue(prize.ChallengeInstanceId, out challengeWithPrize))
                            {
                                // The challenge object returned by the SDK is modified in place
                                // rather than copied.
                                challengeWithPrize.Prize = prize;
                                instanceHasAssociatedPrize[prize.ChallengeInstanceId] = true;
                            }

                            if (challengeWithPrize == null)
                            {
                                challengeWithPrize = CreateReplacementHistoryChallengeFromPrize(prize);
                            }

                            challengesWithPrizes.Result.Add(challengeWithPrize);
                        }

                        // History challenges with no matched prize are appended after all
                        // prize-derived entries, in the order the SDK returned them.
                        foreach (IRewardsChallenge historyChallenge in historyChallenges.Result)
                        {
                            if (!string.IsNullOrEmpty(historyChallenge.ChallengeInstanceId) && !instanceHasAssociatedPrize.ContainsKey(historyChallenge.ChallengeInstanceId))
                            {
                                challengesWithPrizes.Result.Add(historyChallenge);
                            }
                        }

                        RewardsBgNotifyUtility.NotifyRefreshHistoryChallenges(challengesWithPrizes, rewardsBgNotifyArgs);
                        taskCompletionSource.TrySetResult(!challengesWithPrizes.HasError);
                    });
                });
            }
            catch (Exception e)
            {
                LogException(e);
                taskCompletionSource.TrySetResult(false);
            }

            return taskCompletionSource.Task;
        }
        #endregion
    }
}
