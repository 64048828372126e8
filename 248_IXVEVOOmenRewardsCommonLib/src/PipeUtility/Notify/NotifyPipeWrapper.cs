/*
 * Receives notifications from the background rewards process and turns them into static .NET
 * events. RewardsNotifyPipeManager hosts a pipe server on RewardsBgNotifyStr. Each incoming
 * message is moved to a thread-pool task, checked to be a RewardsRevMsg and dispatched on its
 * FuncType. The payload in SendParameter is converted with the shared serializer and handed to a
 * handler that raises one event. Because the events are static, subscribers hear notifications
 * from any manager instance, but only while an instance is alive, since its server runs from
 * construction until Dispose.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.Core.Common;
using Newtonsoft.Json;

namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify
{
    public static class RewardsCommonNotifyStr
    {
        /// <summary>
        /// The pipe name this process listens on; the background side must connect to the same
        /// name.
        /// </summary>
        public const string RewardsBgNotifyStr = @"IXVEVO.Omen.Background.RewardsBg.Notify";
        /// <summary>
        /// The remaining values are FuncType identifiers compared in OnMessageReceived, so their
        /// text must match what the background side sends.
        /// </summary>
        public const string NOTIFY_UPDATE_SDK_STATUS = "Notify_UpdateSdkStatus";
        public const string NOTIFY_CODE_URL = "Notify_CodeUrl";
        public const string NOTIFY_AUTHENTICATION_COMPLETE = "Notify_AuthenticationComplete";
        public const string NOTIFY_LOCATION_UPDATED = "Notify_LocationUpdated";
        public const string NOTIFY_REFRESH_AVAILABLE_CHALLENGE = "Notify_RefreshAvailableChallenges";
        public const string NOTIFY_REFRESH_ACTIVE_CHALLENGE = "Notify_RefreshActiveChallenges";
        public const string NOTIFY_REFRESH_HISTORY_CHALLENGE = "Notify_RefreshHistoryChallenges";
        public const string NOTIFY_JOIN_CHALLENGE = "Notify_JoinChallenge";
        public const string NOTIFY_RESEND_PRIZE_EMAIL = "Notify_ResendPrizeEmail";
        public const string NOTIFY_CHALLENGES_UPDATED = "Notify_ChallengesUpdated";
        public const string NOTIFY_REWARDS360REPORT = "Notify_Rewards360Report";
        public const string NOTIFY_SEND_AVAILABLE_CHALLENGES_BY_PRIZE = "Notify_SendAvailableChallengesByPrize";
        public const string NOTIFY_SEND_AVAILABLE_PRIZES_BY_CHALLENGE = "Notify_SendAvailablePrizesByChallenge";
        public const string NOTIFY_START_PHONE_VERIFICATION = "Notify_StartPhoneVerification";
        public const string NOTIFY_VERIFY_PHONE = "Notify_VerifyPhone";
        /// <summary>
        /// This is static readonly rather than const; the switch in OnMessageReceived matches it
        /// through nameof.
        /// </summary>
        public static readonly string NOTIFY_REFRESH_CHALLENGE_PRIZE = nameof(NOTIFY_REFRESH_CHALLENGE_PRIZE);
    }

    /// <summary>
    /// Each instance owns one notify pipe server, while the events are static and shared by all
    /// instances. Two instances therefore start two servers on the same pipe name but raise the
    /// same events.
    /// </summary>
    public sealed class RewardsNotifyPipeManager : IDisposable
    {
        /// <summary>
        /// Every event is raised with a null sender. Because dispatch happens inside Task.Run,
        /// handlers run on a thread-pool thread, so UI subscribers must marshal back to their own
        /// thread.
        /// </summary>
        public static event EventHandler<RewardsSdkStatus>? OnAuthenticationComplete;
        public static event EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>>? OnChallengesUpdated;
        public static event EventHandler<RewardsCallbackResult<IRewardsChallenge>>? OnJoinChallenge;
        public static event EventHandler<RewardsSdkStatus>? OnLocationUpdated;
        public static event EventHandler<RewardsCallbackResult<RewardsCodeUrl>>? OnNotifyCodeUrl;
        public static event EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>>? OnNotifyRefreshActiveChallenges;
        public static event EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>>? OnNotifyRefreshAvailableChallenges;
        /// <summary>
        /// This event is fed by NOTIFY_SEND_AVAILABLE_PRIZES_BY_CHALLENGE, and the next event by
        /// NOTIFY_SEND_AVAILABLE_CHALLENGES_BY_PRIZE.
        /// </summary>
        public static event EventHandler<RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>>? OnNotifyRefreshAvailableChallengesWithPrizes;
        public static event EventHandler<RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>>? OnNotifyRefreshAvailablePrizesWithChallenges;
        public static event EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>>? OnNotifyRefreshHistoryChallenges;
        public static event EventHandler<Rewards360Report>? OnNotifyRewards360Report;
        public static event EventHandler<RewardsCallbackResult>? OnResendPrizeEmail;
        public static event EventHandler<RewardsSdkStatus>? OnSdkStatus;
        public static event EventHandler<RewardsCallbackResult>? StartPhoneVerification;
        public static event EventHandler<RewardsCallbackResult>? VerifyPhone;
        public static event EventHandler<IRewardsPrize>? PrizeRefreshed;

        /// <summary>
        /// Created and started in the constructor and released only in Dispose.
        /// </summary>
        private readonly PipeServer _pipeServerNotify;


        public RewardsNotifyPipeManager()
        {
            // Registers OnMessageReceived as the callback for every message the server receives.
            // The remaining arguments go to SecurePipeServer unchanged.
            _pipeServerNotify = new SecurePipeServer(RewardsCommonNotifyStr.RewardsBgNotifyStr, OnMessageReceived, true,new SerializerJson(PipeUtility.Setting), 3);
            // Listening starts here, so notifications can arrive as soon as the constructor
            // returns. Subscribe to the static events before constructing an instance, or
            // notifications arriving before subscription reach no one, because each raise is a
            // null-conditional Invoke.
            _pipeServerNotify.StartServer();
        }


        public void Dispose()
        {
            // Stops receiving; the static events keep their subscribers after disposal.
            _pipeServerNotify?.Dispose();
        }

        /// <summary>
        /// A null prize is dropped without raising PrizeRefreshed, even though the call site
        /// applies ! to the argument.
        /// </summary>
        private static void OnRefreshChallengePrize(IRewardsPrize refreshedPrize)
        {
            if (refreshedPrize != null)
            {
                PrizeRefreshed?.Invoke(null, refreshedPrize);
            }
        }

        /// <summary>
        /// The nullable result is unwrapped with .Value only after the null check, so a null
        /// payload raises nothing and subscribers get no signal at all.
        /// </summary>
        private static void HandleChallengeUpdated(RewardsCallbackResult<List<IRewardsChallenge>>? challengeResults)
        {
            if (challengeResults != null)
            {
                OnChallengesUpdated?.Invoke(null, challengeResults.Value);
            }
        }

        private static void HandleJoinChallenge(RewardsCallbackResult<IRewardsChallenge>? challengeResult)
        {
            // Unlike most handlers, this one turns a missing payload into a result with HasError =
            // true, so OnJoinChallenge subscribers always get an answer to a join attempt.
            if (challengeResult == null)
            {
                challengeResult = new RewardsCallbackResult<IRewardsChallenge> { HasError = true };
            }

            OnJoinChallenge?.Invoke(null, challengeResult.Value);
        }

        /// <summary>
        /// SDK status payloads go to their event directly, with no .Value unwrap, and a null status
        /// raises nothing.
        /// </summary>
        private static void HandleNotifyAuthenticationComplete(RewardsSdkStatus? updateRewardsSdkStatus)
        {
            if (updateRewardsSdkStatus != null)
            {
                OnAuthenticationComplete?.Invoke(null, updateRewardsSdkStatus);
            }
        }

        /// <summary>
        /// Despite the handler's name, this raises OnNotifyRefreshAvailableChallengesWithPrizes,
        /// fed by NOTIFY_SEND_AVAILABLE_PRIZES_BY_CHALLENGE.
        /// </summary>
        private static void HandleNotifyAvailablePrizesByChallenge(RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>? results)
        {
            if (results != null)
            {
                OnNotifyRefreshAvailableChallengesWithPrizes?.Invoke(null, results.Value);
            }
        }

        /// <summary>
        /// Raises OnNotifyRefreshAvailablePrizesWithChallenges, fed by
        /// NOTIFY_SEND_AVAILABLE_CHALLENGES_BY_PRIZE.
        /// </summary>
        private static void HandleNotifyAvailableChallengesByPrizes(RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>? results)
        {
            if (results != null)
            {
                OnNotifyRefreshAvailablePrizesWithChallenges?.Invoke(null, results.Value);
            }
        }

        private static void HandleNotifyCodeUrl(RewardsCallbackResult<RewardsCodeUrl>? codeUrlResult)
        {
            if (codeUrlResult != null)
            {
                OnNotifyCodeUrl?.Invoke(null, codeUrlResult.Value);
            }
        }

        private static void HandleNotifyLocationUpdated(RewardsSdkStatus? updateRewardsSdkStatus)
        {
            if (updateRewardsSdkStatus != null)
            {
                OnLocationUpdated?.Invoke(null, updateRewardsSdkStatus);
            }
        }

        private static void HandleNotifyRefreshActiveChallenges(RewardsCallbackResult<List<IRewardsChallenge>>? challengeResults)
        {
            if (challengeResults != null)
            {
                OnNotifyRefreshActiveChallenges?.Invoke(null, challengeResults.Value);
            }
        }

        private static void HandleNotifyRefreshAvailableChallenges(RewardsCallbackResult<List<IRewardsChallenge>>? challengeResults)
        {
            if (challengeResults != null)
            {
                OnNotifyRefreshAvailableChallenges?.Invoke(null, challengeResults.Value);
            }
        }

        private static void HandleNotifyRefreshHistoryChallenges(RewardsCallbackResult<List<IRewardsChallenge>>? challengeResults)
        {
            if (challengeResults != null)
            {
                OnNotifyRefreshHistoryChallenges?.Invoke(null, challengeResults.Value);
            }
        }

        private static void HandleNotifyResendPrizeEmail(RewardsCallbackResult? emailResult)
        {
            // As with joining, a missing payload becomes an error result, so OnResendPrizeEmail
            // always fires for this notification.
            if (emailResult == null)
            {
                emailResult = new RewardsCallbackResult { HasError = true };
            }
            OnResendPrizeEmail?.Invoke(null, emailResult.Value);
        }

        private static void HandleNotifyRewards360Report(Rewards360Report? rewards360Report)
        {
            if (rewards360Report != null)
            {
                OnNotifyRewards360Report?.Invoke(null, rewards360Report.Value);
            }
        }

        private static void HandleNotifyUpdateSdkStatus(RewardsSdkStatus? updateRewardsSdkStatus)
        {
            if (updateRewardsSdkStatus != null)
            {
                OnSdkStatus?.Invoke(null, updateRewardsSdkStatus);
            }
        }

        /// <summary>
        /// There is no null handling here; the converted value is raised as is.
        /// </summary>
        private static void OnNotifyStartPhoneVerification(RewardsCallbackResult rewardsCallbackResult)
        {
            StartPhoneVerification?.Invoke(null, rewardsCallbackResult);
        }

        private static void OnNotifyVerifyPhone(RewardsCallbackResult rewardsCallbackResult)
        {
            VerifyPhone?.Invoke(null, rewardsCallbackResult);
        }

        /// <summary>
        /// Called on the pipe server's task. The work is pushed to Task.Run and not awaited, so the
        /// server callback returns at once. Each message gets its own task, so two notifications
        /// can be handled at the same time and their events raised in a different order from
        /// arrival.
        /// </summary>
        private static void OnMessageReceived(object message)
        {
            //Note: this is called from the pipe server task. Need to run this task in background thread,
            //      otherwise UI notifications from the background task will deadlock with the UI thread
            _ = Task.Run(() =>
            {
                // Any message that is not a RewardsRevMsg is ignored without a trace.
                if (message is not RewardsRevMsg revMsg)
                {
                    return;
                }

                // The shared serializer from PipeUtility, used by every conversion below.
                JsonSerializer s = PipeUtility.Serializer;

                // An unknown FuncType matches no case and the message is dropped silently. A new
                // notification needs a constant, a case here and a handler.
                switch (revMsg.FuncType)
                {
                    case RewardsCommonNotifyStr.NOTIFY_UPDATE_SDK_STATUS:
                        var updateRewardsSdkStatus = CommonStr.ConvertToObject<RewardsSdkStatus>(revMsg.SendParameter, s);
                        HandleNotifyUpdateSdkStatus(updateRewardsSdkStatus);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_CODE_URL:
                        var codeUrlResult = CommonStr.ConvertToObject<RewardsCallbackResult<RewardsCodeUrl>?>(revMsg.SendParameter, s);
                        HandleNotifyCodeUrl(codeUrlResult);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_AUTHENTICATION_COMPLETE:
                        RewardsSdkStatus? rewardsSdkStatus = CommonStr.ConvertToObject<RewardsSdkStatus>(revMsg.SendParameter, s);
                        HandleNotifyAuthenticationComplete(rewardsSdkStatus);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_LOCATION_UPDATED:
                        RewardsSdkStatus? updateLocation = CommonStr.ConvertToObject<RewardsSdkStatus>(revMsg.SendParameter, s);
                        HandleNotifyLocationUpdated(updateLocation);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_REFRESH_AVAILABLE_CHALLENGE:
                        var availableChallengeResults = CommonStr.ConvertToObject<RewardsCallbackResult<List<IRewardsChallenge>>?>(revMsg.SendParameter, s);
                        HandleNotifyRefreshAvailableChallenges(availableChallengeResults);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_REFRESH_ACTIVE_CHALLENGE:
                        var activeChallengeResults = CommonStr.ConvertToObject<RewardsCallbackResult<List<IRewardsChallenge>>?>(revMsg.SendParameter, s);
                        HandleNotifyRefreshActiveChallenges(activeChallengeResults);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_REFRESH_HISTORY_CHALLENGE:
                        var historyChallengeResults = CommonStr.ConvertToObject<RewardsCallbackResult<List<IRewardsChallenge>>?>(revMsg.SendParameter, s);
                        HandleNotifyRefreshHistoryChallenges(historyChallengeResults);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_JOIN_CHALLENGE:
                        // A null conversion result is passed on, and HandleJoinChallenge replaces
                        // it with an error result.
                        var challengeResult = CommonStr.ConvertToObject<RewardsCallbackResult<IRewardsChallenge>?>(revMsg.SendParameter, s);
                        HandleJoinChallenge(challengeResult);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_RESEND_PRIZE_EMAIL:
                        var emailResult = CommonStr.ConvertToObject<RewardsCallbackResult?>(revMsg.SendParameter, s);
                        HandleNotifyResendPrizeEmail(emailResult);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_CHALLENGES_UPDATED:
                        var availableChallengesUpdated = CommonStr.ConvertToObject<RewardsCallbackResult<List<IRewardsChallenge>>?>(revMsg.SendParameter, s);
                        HandleChallengeUpdated(availableChallengesUpdated);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_REWARDS360REPORT:
                        var rewards360Report = CommonStr.ConvertToObject<Rewards360Report?>(revMsg.SendParameter, s);
                        HandleNotifyRewards360Report(rewards360Report);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_SEND_AVAILABLE_CHALLENGES_BY_PRIZE:
                        // The BY_PRIZE notification is converted to prizes-with-challenges, and
                        // the BY_CHALLENGE one below to challenges-with-prizes.
                        var challengesWithPrizes = CommonStr.ConvertToObject<RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>?>(revMsg.SendParameter, s);
                        HandleNotifyAvailableChallengesByPrizes(challengesWithPrizes);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_SEND_AVAILABLE_PRIZES_BY_CHALLENGE:
                        var prizesWithChallenges = CommonStr.ConvertToObject<RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>?>(revMsg.SendParameter, s);
                        HandleNotifyAvailablePrizesByChallenge(prizesWithChallenges);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_START_PHONE_VERIFICATION:
                        // The ! below only silences the nullable warning; it performs no check at
                        // run time.
                        var startPhoneVerification = CommonStr.ConvertToObject<RewardsCallbackResult>(revMsg.SendParameter, s);
                        OnNotifyStartPhoneVerification(startPhoneVerification!);
                        break;
                    case RewardsCommonNotifyStr.NOTIFY_VERIFY_PHONE:
                        var verifyPhone = CommonStr.ConvertToObject<RewardsCallbackResult>(revMsg.SendParameter, s);
                        OnNotifyVerifyPhone(verifyPhone!);
                        break;
                    // nameof yields the field name, and the field's value is that same name, so
                    // this label matches messages whose FuncType is
                    // NOTIFY_REFRESH_CHALLENGE_PRIZE.
                    case nameof(RewardsCommonNotifyStr.NOTIFY_REFRESH_CHALLENGE_PRIZE):
                        // Converts straight to the IRewardsPrize interface type, so whether this
                        // yields an object depends on the shared serializer's settings.
                        var refreshedChallengePrize = CommonStr.ConvertToObject<IRewardsPrize>(revMsg.SendParameter, s);
                        OnRefreshChallengePrize(refreshedChallengePrize!);
                        break;
                }
                return;
            }).ConfigureAwait(false);
        }
    }
}
