namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command
{
    /// <summary>
    /// Command functions of the rewards pipe. The background switches on nameof(member), so each
    /// member name equals the FuncType string in RewardsCommonEventStr that clients send.
    /// </summary>
    public enum RewardsFunc
    {
        Command_Init,
        Command_Logout,
        Command_GetSdkStatus,
        Command_RefreshNetworkStatus,
        Command_PrivacyLocationEnabled,
        Command_UpdateLocation,
        Command_SkipLocation,
        Command_RequestLocationFromMobile,
        Command_SetLanguage,
        Command_RefreshAvailableChallenges,
        Command_RefreshActiveChallenges,
        Command_RefreshHistoryChallenges,
        Command_JoinChallenge,
        Command_ResendPrizeEmail,
        Command_UpdateSupportedEvents,
        Command_EnableIntelligentOverclockingEvents,
        Command_EnableReactorEvents,
        Command_EnablePhotonEvents,
        Command_GetRewards360Report,
        Command_ThirdPartyAuth,
        Command_ResetPipe,
        Command_GetAvailableChallengesByPrize,
        Command_GetAvailablePrizesByChallenge,
        Command_StartPhoneVerification,
        Command_VerifyPhone,
    }
}
