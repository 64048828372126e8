/*
 * Sends rewards commands from a client process to the background rewards pipe. Each public method
 * pairs a RewardsCommonEventStr name with an optional payload and passes them to SendCommand,
 * which returns at once without waiting. SendCommand hands its work to PipeUtility.RunWithLock
 * together with the same _pipeSemephore that RewardsEventPipeUtility uses. Inside that work, a
 * one-time reset command goes out before the first real command, and a static flag shared by all
 * callers remembers whether the reset succeeded. SendCommandHelper builds the RewardsRevMsg
 * envelope that actually crosses the pipe, and no reply payload is read here.
 */
#nullable enable
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common;
using System.Diagnostics.CodeAnalysis;
using System;

namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command
{
    public static class RewardsCommandPipeUtility
    {

        /// <summary>
        /// A single client for the whole process, created when the class is first initialized. It
        /// targets the same pipe name as the event client in RewardsEventPipeUtility but is a
        /// separate instance. Its serializer is built from PipeUtility.Setting, so every payload
        /// below is shaped by those shared settings.
        /// </summary>
        private static readonly PipeClient _pipeClientCommands = new SecurePipeClient("IXVEVO.Omen.Background.RewardsBg", true, serializer: new SerializerJson(PipeUtility.Setting));

        // the first command to reset the pipe. this way we know that when this launcher uses the pipe, it's totally ready to communicate with the background process
        private static bool _hasResetPipeMessageBeenSent = false;

        public static void Init()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_INIT);
        }

        /// <summary>
        /// The nullable flag is sent as the parameter exactly as given, including null.
        /// </summary>
        public static void Logout(bool? report)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_LOGOUT, report);
        }

        public static void GetSdkStatus()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_GET_SDK_STATUS);
        }

        public static void RefreshNetworkStatus()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_REFRESH_NETWORK_STATUS);
        }

        /// <summary>
        /// This overload builds a RewardsUpdateLocation holding only the coordinates, so FromMobile
        /// and Success keep their default of false, and sends it through the overload that takes
        /// the object.
        /// </summary>
        public static void UpdateLocation(float latitude, float longitude)
        {
            UpdateLocation(new RewardsUpdateLocation() { Latitude = latitude, Longitude = longitude });
        }

        public static void PrivacyLocationEnabled(bool? enable)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_ENABLE_LOCATION_PRIVACY, enable);
        }

        public static void UpdateLocation(RewardsUpdateLocation location)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_UPDATE_LOCATION, location);
        }

        public static void SkipLocation(bool? enable)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_SKIP_LOCATION, enable);
        }
        public static void RequestLocationFromMobile()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_REQUEST_LOCATION_FROM_MOBILE);
        }

        public static void SetUserPreferredLanguage(string userPreferredLanguage)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_SET_LANGUAGE, userPreferredLanguage);
        }

        /// <summary>
        /// This method sends COMMAND_GET_AVAILABLE_PRIZES_BY_CHALLENGE, while
        /// RefreshAvailablePrizesWithChallenges below sends
        /// COMMAND_GET_AVAILABLE_CHALLENGES_BY_PRIZE. Keep this pairing in step with the receiver
        /// if any of these names change.
        /// </summary>
        public static void RefreshAvailableChallengesWithPrizes()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_GET_AVAILABLE_PRIZES_BY_CHALLENGE);
        }

        public static void RefreshAvailablePrizesWithChallenges()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_GET_AVAILABLE_CHALLENGES_BY_PRIZE);
        }

        public static void RefreshAvailableChallenges()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_REFRESH_AVAILABLE_CHALLENGES);
        }

        public static void RefreshActiveChallenges()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_REFRESH_ACTIVE_CHALLENGES);
        }

        public static void RefreshHistoryChallenges()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_REFRESH_HISTORY_CHALLENGES);
        }

        /// <summary>
        /// The challenge object itself is the payload, so the whole object is serialized with the
        /// pipe serializer.
        /// </summary>
        public static void JoinChallenge(IRewardsChallenge rewardsChallange)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_JOIN_CHALLENGE, rewardsChallange);
        }

        public static void ResendPrizeEmail(IRewardsPrize rewardsPrize)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_RESEND_PRIZE_EMAIL, rewardsPrize);
        }

        public static void UpdateSupportedEvents(string[] supportedList)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_UPDATE_SUPPORTED_EVENTS, supportedList);
        }

        public static void EnableIntelligentOverclockingEvents(bool? isEnabled)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_ENABLE_INTELLIGENT_OVERCLOCKING_EVENTS, isEnabled);
        }

        public static void EnableReactorEvents(bool? isEnabled)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_ENABLE_REACTOR_EVENTS, isEnabled);
        }

        public static void EnablePhotonEvents(bool? isEnabled)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_ENABLE_PHOTON_EVENTS, isEnabled);
        }

        public static void GetRewards360Report()
        {
            SendCommand(RewardsCommonEventStr.COMMAND_GET_REWARDS360REPORT);
        }

        /// <summary>
        /// A null date is sent as a null parameter.
        /// </summary>
        public static void ThirdPartyAuth(DateTime? dateOfBirth)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_THIRD_PARTY_AUTH, dateOfBirth);
        }

        public static void StartPhoneVerification(string phoneNumber)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_START_PHONE_VERIFICATION, phoneNumber);
        }

        public static void VerifyPhone(string verificationCode)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_VERIFY_PHONE, verificationCode);
        }

        public static void RefreshChallengePrize(IRewardsChallenge rewardsChallenge)
        {
            SendCommand(RewardsCommonEventStr.COMMAND_REFRESH_CHALLENGE_PRIZE, rewardsChallenge);
        }

        /// <summary>
        /// The task returned by RunWithLock is discarded, so callers return before anything is
        /// written to the pipe and never see the outcome or any exception. Each call queues
        /// separate work, so the order in which two calls reach the pipe depends on RunWithLock.
        /// </summary>
        private static void SendCommand(string funcType, object? sendParameter = null)
        {
            _ = PipeUtility.RunWithLock(PipeUtility._pipeSemephore, async () =>
            {
                bool success = false;

                // send the pipe reset message if we haven't before
                if(!_hasResetPipeMessageBeenSent)
                {
                    // The flag becomes true only when the reset send reports success. After a
                    // failed reset it stays false, so the next command tries the reset again
                    // first.
                    _hasResetPipeMessageBeenSent = await SendCommandHelper(RewardsCommonEventStr.COMMAND_RESET_PIPE).ConfigureAwait(false);
                }

                // send the actual message and get the response if sending the reset message was successful
                if(_hasResetPipeMessageBeenSent)
                {
                    // This step is skipped while no reset has succeeded, so a command issued then
                    // is dropped rather than queued. The value stored in success does not affect
                    // what the work returns.
                    success = await SendCommandHelper(funcType, sendParameter).ConfigureAwait(false);
                }

                // The work always reports true to RunWithLock, whatever happened to either send.
                return await Task.FromResult(true);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps the command name and optional payload in a RewardsRevMsg, the same envelope type
        /// the notify side pattern-matches on. It returns the client's send task without awaiting
        /// it, and that task's result tells whether the send succeeded.
        /// </summary>
        private static Task<bool> SendCommandHelper(string funcType, object? sendParameter = null)
        {
            RewardsRevMsg revMsg = new RewardsRevMsg
            {
                FuncType = funcType,
                SendParameter = sendParameter
            };
            return _pipeClientCommands.SendMsgAsync(revMsg);
        }
    }
}
