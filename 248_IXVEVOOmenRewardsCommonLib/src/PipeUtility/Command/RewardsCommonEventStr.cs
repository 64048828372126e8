/*
 * Holds the command identifiers a client sends to the background rewards process. Each value
 * travels as RewardsRevMsg.FuncType, and the receiving side must compare against exactly the same
 * text.
 */
#nullable enable

namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command
{
    public static class RewardsCommonEventStr
    {
        /// <summary>
        /// These values are wire identifiers, not display text. Renaming a constant is harmless,
        /// but changing its string breaks matching with the receiver.
        /// </summary>
        public const string COMMAND_INIT = "Command_Init";
        public const string COMMAND_LOGOUT = "Command_Logout";
        public const string COMMAND_GET_SDK_STATUS = "Command_GetSdkStatus";
        public const string COMMAND_REFRESH_NETWORK_STATUS = "Command_RefreshNetworkStatus";

        public const string COMMAND_ENABLE_LOCATION_PRIVACY = "Command_PrivacyLocationEnabled";
        public const string COMMAND_UPDATE_LOCATION = "Command_UpdateLocation";

        public const string COMMAND_SKIP_LOCATION = "Command_SkipLocation";
        public const string COMMAND_REQUEST_LOCATION_FROM_MOBILE = "Command_RequestLocationFromMobile";

        public const string COMMAND_SET_LANGUAGE = "Command_SetLanguage";

        public const string COMMAND_REFRESH_AVAILABLE_CHALLENGES = "Command_RefreshAvailableChallenges";
        public const string COMMAND_REFRESH_ACTIVE_CHALLENGES = "Command_RefreshActiveChallenges";
        public const string COMMAND_REFRESH_HISTORY_CHALLENGES = "Command_RefreshHistoryChallenges";
        public const string COMMAND_JOIN_CHALLENGE = "Command_JoinChallenge";

        public const string COMMAND_RESEND_PRIZE_EMAIL = "Command_ResendPrizeEmail";

        public const string COMMAND_UPDATE_SUPPORTED_EVENTS = "Command_UpdateSupportedEvents";
        public const string COMMAND_ENABLE_INTELLIGENT_OVERCLOCKING_EVENTS = "Command_EnableIntelligentOverclockingEvents";
        public const string COMMAND_ENABLE_REACTOR_EVENTS = "Command_EnableReactorEvents";
        public const string COMMAND_ENABLE_PHOTON_EVENTS = "Command_EnablePhotonEvents";

        public const string COMMAND_GET_REWARDS360REPORT = "Command_GetRewards360Report";
        public const string COMMAND_THIRD_PARTY_AUTH = "Command_ThirdPartyAuth";

        /// <summary>
        /// SendCommand sends this automatically before the first other command, so callers never
        /// need to send it themselves.
        /// </summary>
        public const string COMMAND_RESET_PIPE = "Command_ResetPipe";
        /// <summary>
        /// RefreshAvailablePrizesWithChallenges sends this one and
        /// RefreshAvailableChallengesWithPrizes sends the next, so the word order in the method
        /// names is the reverse of the constant names.
        /// </summary>
        public const string COMMAND_GET_AVAILABLE_CHALLENGES_BY_PRIZE = "Command_GetAvailableChallengesByPrize";
        public const string COMMAND_GET_AVAILABLE_PRIZES_BY_CHALLENGE = "Command_GetAvailablePrizesByChallenge";
        public const string COMMAND_START_PHONE_VERIFICATION = "Command_StartPhoneVerification";
        public const string COMMAND_VERIFY_PHONE = "Command_VerifyPhone";

        /// <summary>
        /// Unlike the others, this is static readonly rather than const, and nameof makes its value
        /// equal to its own field name. A non-const value cannot be used as a case label.
        /// </summary>
        public static readonly string COMMAND_REFRESH_CHALLENGE_PRIZE = nameof(COMMAND_REFRESH_CHALLENGE_PRIZE);
    }
}
