/*
 * Turns rewards results and status changes into messages for the process hosting the pipe server.
 * Each Notify method pairs a fixed FuncType string with one payload and passes both to SendNotify.
 * SendNotify wraps them in a RewardsRevMsg, checks that the server exists and sends the message
 * inside RewardsBgUtilites.RunWithLock on the notify args. The overloads that take RewardsBgArgs
 * only unwrap rewardsSdkStatus. Sends are fire-and-forget, so callers never learn whether a
 * message arrived; failures reach only the log.
 */
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using IXVEVO.Omen.Background.RewardsBg.Extensions;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204", Justification = "Utility Class")]
    public static class RewardsBgNotifyUtility
    {
        /// <summary>
        /// The FuncType strings are the contract with the receiver, so renaming one changes which
        /// handler, if any, receives the message on the other side.
        /// </summary>
        internal static void NotifyCodeUrl(RewardsCallbackResult<RewardsCodeUrl> getCodeUrl, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_CodeUrl", getCodeUrl);
        }

        /// <summary>
        /// Convenience overload: reads rewardsSdkStatus from the args and delegates, so the args
        /// must not be null.
        /// </summary>
        internal static void NotifyAuthenticationComplete(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            NotifyAuthenticationComplete(rewardsBgArgs.rewardsSdkStatus, rewardsBgNotifyArgs);
        }

        /// <summary>
        /// Sends the result of Clone() rather than the shared status object, which other handlers
        /// keep changing after the call returns.
        /// </summary>
        internal static void NotifyAuthenticationComplete(RewardsSdkStatus rewardsSdkStatus, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_AuthenticationComplete", rewardsSdkStatus.Clone());
        }

        internal static void NotifyLocationUpdated(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            NotifyLocationUpdated(rewardsBgArgs.rewardsSdkStatus, rewardsBgNotifyArgs);
        }

        /// <summary>
        /// Used both for confirmed coordinates and for LocationSkip changes; the receiver gets the
        /// whole status either way.
        /// </summary>
        internal static void NotifyLocationUpdated(RewardsSdkStatus rewardsSdkStatus, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_LocationUpdated", rewardsSdkStatus.Clone());
        }

        /// <summary>
        /// Available, active and history refreshes each use their own FuncType but share the same
        /// list-of-challenges payload type.
        /// </summary>
        internal static void NotifyRefreshAvailableChallenges(RewardsCallbackResult<List<IRewardsChallenge>> result, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_RefreshAvailableChallenges", result);
        }

        internal static void NotifyRefreshActiveChallenges(RewardsCallbackResult<List<IRewardsChallenge>> result, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_RefreshActiveChallenges", result);
        }

        internal static void NotifyRefreshHistoryChallenges(RewardsCallbackResult<List<IRewardsChallenge>> result, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_RefreshHistoryChallenges", result);
        }

        internal static void NotifyJoinChallenge(RewardsCallbackResult<IRewardsChallenge> result, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_JoinChallenge", result);
        }

        internal static void NotifyResendPrizeEmail(RewardsCallbackResult result, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_ResendPrizeEmail", result);
        }

        /// <summary>
        /// Carries the same payload type as the refresh notifications under a separate FuncType.
        /// </summary>
        internal static void NotifyChallengesUpdated(RewardsCallbackResult<List<IRewardsChallenge>> result, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_ChallengesUpdated", result);
        }

        internal static void NotifyUpdateSdkStatus(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            NotifyUpdateSdkStatus(rewardsBgArgs.rewardsSdkStatus, rewardsBgNotifyArgs);
        }

        /// <summary>
        /// Used when fields such as LocationPrivacyEnabled change; the status is cloned like the
        /// other status notifications.
        /// </summary>
        internal static void NotifyUpdateSdkStatus(RewardsSdkStatus rewardsSdkStatus, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_UpdateSdkStatus", rewardsSdkStatus.Clone());
        }

        /// <summary>
        /// The report object is passed through as it is, without cloning.
        /// </summary>
        internal static void NotifySendRewards360Report(
            Rewards360Report rewards360Report,
            RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_Rewards360Report", rewards360Report);
        }

        /// <summary>
        /// async void, so callers continue at once and exceptions thrown before the try are not
        /// observable to them. The default null parameter lets a message carry no payload.
        /// </summary>
        private static async void SendNotify(RewardsBgNotifyArgs rewardsBgNotifyArgs, string funcType, object sendParameter = null)
        {
            var success = false;

            // Sends run through RunWithLock on the notify args, not on RewardsBgArgs, so
            // notifications use a different lock argument from the location and event handlers.
            await RewardsBgUtilites.RunWithLock(rewardsBgNotifyArgs, async () =>
            {
                try
                {
                    var revMsg = new RewardsRevMsg
                    {
                        FuncType = funcType,
                        SendParameter = sendParameter
                    };

                    // A null pipe client counts the same as a missing server, and then nothing is
                    // sent.
                    var isParentProcessExist = rewardsBgNotifyArgs.pipeNotifyClient?.IsServerExist() ?? false;

                    if (isParentProcessExist)
                    {
                        // The 3000 is the timeout argument handed to SendMsgAsync; the returned
                        // flag is copied into success for the checks below.
                        var unusedIsSuccess = await rewardsBgNotifyArgs.pipeNotifyClient.SendMsgAsync(revMsg, 3000)
                            .ConfigureAwait(false);
                        success = unusedIsSuccess;
                    }

                    // The two log lines separate a missing server from a send that returned false,
                    // which helps tell where a notification was lost.
                    if (!isParentProcessExist)
                    {
                        OMENEventSource.Log.Info($"Error No Pipe ready in RewardsBg SendNotify for: {funcType}");
                    }
                    else
                    {
                        if (!success)
                        {
                            OMENEventSource.Log.Info($"Error in RewardsBg SendNotify for: {funcType}");
                        }
                    }
                }
                catch
                {
                    OMENEventSource.Log.Error("RewardsBg: Exception in SendNotify");
                }

                // The value goes back to RunWithLock; SendNotify itself returns nothing, so
                // callers cannot see it.
                return success;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends prizes grouped with their challenges; NotifySendAvailablePrizesByChallenge below
        /// sends the reverse grouping under its own FuncType.
        /// </summary>
        internal static void NotifySendAvailableChallengesByPrize(
            RewardsCallbackResult<List<IRewardsPrizesWithChallenges>> rewardsCallbackResult,
            RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(
                rewardsBgNotifyArgs,
                "Notify_SendAvailableChallengesByPrize",
                rewardsCallbackResult);
        }

        internal static void NotifySendAvailablePrizesByChallenge(
            RewardsCallbackResult<List<IRewardsChallengesWithPrizes>> rewardsCallbackResult,
            RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(
                rewardsBgNotifyArgs,
                "Notify_SendAvailablePrizesByChallenge",
                rewardsCallbackResult);
        }

        /// <summary>
        /// Phone verification start and result use separate FuncTypes, so the receiver can tell the
        /// two steps apart.
        /// </summary>
        internal static void NotifyVerifyPhoneResult(RewardsCallbackResult rewardsCallbackResult, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_VerifyPhone", rewardsCallbackResult);
        }
        
        internal static void NotifyStartPhoneVerificationResult(RewardsCallbackResult rewardsCallbackResult, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SendNotify(rewardsBgNotifyArgs, "Notify_StartPhoneVerification", rewardsCallbackResult);
        }

        /// <summary>
        /// The only FuncType here taken from RewardsCommonNotifyStr instead of a literal; the prize
        /// object is sent without cloning.
        /// </summary>
        internal static void NotifyRefreshChallengePrize(RewardsBgNotifyArgs rewardsBgNotifyArgs, IRewardsPrize refreshedPrize)
        {
            SendNotify(rewardsBgNotifyArgs, RewardsCommonNotifyStr.NOTIFY_REFRESH_CHALLENGE_PRIZE, refreshedPrize);
        }
    }
}
