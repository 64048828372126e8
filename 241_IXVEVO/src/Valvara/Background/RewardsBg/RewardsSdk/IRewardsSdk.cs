namespace IXVEVO.Omen.Background.RewardsBg.RewardsSdk
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using IXVEVO.Omen.RewardsCommonLib.Interfaces;
    using Windows.Foundation.Metadata;

    /// <summary>
    /// Interface for the Rewards SDK.
    /// </summary>
    internal interface IRewardsSdk
    {
        /// <summary>
        /// Accepts the Terms and Conditions and Privacy Policy without showing an accept/decline dialog.
        /// Should only be called if the host has already shown an accept/decline dialog and is presenting
        /// their own dialog.
        /// </summary>
        void AcceptAgreements();

        /// <summary>
        /// Need to refresh a users Valvara Rewards token?
        /// </summary>
        /// <returns>A value indicating whether re-login is required in order to successfully communicate with the back-end Valvara Rewards API.</returns>
        Task<RewardsCallbackResult> ConfirmAuthentication();

        /// <summary>
        /// An exmple set of challenges that is used when a new user first logs in.
        /// </summary>
        /// <param name="getExampleChallengesCallback">The callback that returns a list of available challenges.</param>
        void ExampleChallenges(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getExampleChallengesCallback);

        /// <summary>
        /// Retrieves a list of active challenges.
        /// </summary>
        /// <param name="getActiveChallengesCallback">The callback that returns a list of active challenges.</param>
        void GetActiveChallenges(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getActiveChallengesCallback);

        /// <summary>
        /// Retrieves a list of challenges that the user can join.
        /// </summary>
        /// <param name="getAvailableChallengesCallback">The callback that returns a list of available challenges.</param>
        void GetAvailableChallenges(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getAvailableChallengesCallback);

        /// <summary>
        /// Retrieves a list of available challenges available sorted by prize.
        /// </summary>
        /// <param name="getAvailableChallengesByPrizeCallback">The callback that returns a list of prises with available challenges.</param>
        void GetAvailableChallengesByPrize(
            EventHandler<RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>> getAvailableChallengesByPrizeCallback);

        /// <summary>
        /// Retrieves a list of available prizes available sorted by challenge.
        /// </summary>
        /// <param name="getAvailablePrizesByChallengeCallback">The callback that returns a list of challenges with available prizes.</param>
        void GetAvailablePrizesByChallenge(
            EventHandler<RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>> getAvailablePrizesByChallengeCallback);

        /// <summary>
        /// Get the URL that points to an HTML page that will perform an OAuth login.
        /// If the user's birthday is not provided, the user's locale will be used as a fallback to determine the legal age for joining challenges.
        /// It is only in cases where there is not an alternate method to determine the user's locale that this parameter might be needed.
        /// </summary>
        /// <param name="birthDate">Optional birth date to identify user's jurisdiction.</param>
        /// <returns>The validation endpoint object result describing a URL and a session state.</returns>
        [Deprecated("Use the ThirdPartyAuth function - this will be removed in a future version.", DeprecationType.Deprecate, 1)]
        Task<RewardsCallbackResult<RewardsCodeUrl>> GetCodeUrl(DateTime? birthDate);

        /// <summary>
        /// Retrieves the history of challenges that started before the current date and time.
        /// </summary>
        /// <param name="getHistoryChallengesCallback">The callback that returns a list of historical challenges.</param>
        void GetHistoryChallenges(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getHistoryChallengesCallback);

        /// <summary>
        /// Get a list of available prizes.
        /// </summary>
        /// <param name="getPrizesCallback">The callback that returns a list of available prizes.</param>
        void GetPrizes(
            EventHandler<RewardsCallbackResult<List<IRewardsPrize>>> getPrizesCallback);

        /// <summary>
        /// Get the URL and client session state that points to an token validation endpoint to verify the user.
        /// </summary>
        /// <param name="cancellationToken">Used to cancel the operation that obtains the validation endpoint before
        /// the network request completes.</param>
        /// <returns>The validation endpoint object result describing a URL and a session state.</returns>
        [Deprecated("Changed expectation for OGH so IP is always sufficient - this will be removed in a future version.", DeprecationType.Deprecate, 1)]
        Task<RewardsValidationEndpoint> GetValidationEndpoint(CancellationToken cancellationToken);

        /// <summary>
        /// Have the Terms and Conditions or Privacy Policy Changed?
        /// </summary>
        /// <returns>A value inciating whether the Terms and Privacy Policies have been reaccepted.</returns>
        Task<RewardsCallbackResult<bool>> IsSdkCurrent();

        /// <summary>
        /// Join the specified challenge.
        /// </summary>
        /// <param name="joinChallengeCallback">The callback that returns the joined challenge.</param>
        /// <param name="challenge">The challenge to join.</param>
        void JoinChallenge(EventHandler<RewardsCallbackResult<IRewardsChallenge>> joinChallengeCallback, IRewardsChallenge challenge);

        /// <summary>
        /// Logout the user from the reward challenge service,
        /// send the corresponding data object to the reward challenge service to logout the user.
        /// </summary>
        /// <param name="logoutCallback">The callback that returns the logout status.</param>
        Task Logout(
            EventHandler<RewardsCallbackResult> logoutCallback);

        /// <summary>
        /// Post a user activity event path to the back-end for username, if user is not logged in
        /// the event path will be buffered until user logs in (FIFO per user).
        /// </summary>
        /// <param name="eventName">Path of the event being posted.</param>
        /// <param name="value">Value of the event being posted.</param>
        Task PostEvent(string eventName, int value);

        /// <summary>
        /// Post an user timed activity event start and end times to the back-end for username, if user is not logged in
        /// the event path will be buffered until user logs in (FIFO per user).
        /// </summary>
        /// <param name="eventName">Path of the event being posted.</param>
        /// <param name="startTime">Start time of the event being posted.</param>
        /// <param name="endTime">End time of the event being posted.</param>
        Task PostEvent(string eventName, DateTime startTime, DateTime endTime);

        /// <summary>
        /// Post a user timed activity event end time to the back-end for username, if user is not logged in
        /// the event path will be buffered until user logs in (FIFO per user).
        /// </summary>
        /// <param name="eventName">Path of the event being posted.</param>
        /// <param name="endTime">End time of the event being posted.</param>
        Task PostTimedEventEnd(string eventName, DateTime endTime);

        /// <summary>
        /// Post a user timed activity event start time to the back-end for username, if user is not logged in
        /// the event path will be buffered until user logs in (FIFO per user).
        /// </summary>
        /// <param name="eventName">Path of the event being posted.</param>
        /// <param name="startTime">Start time of the event being posted.</param>
        Task PostTimedEventStart(string eventName, DateTime startTime);

        /// <summary>
        /// Refreshes the status of the prize on the the specified challenge from the back-end.
        /// </summary>
        /// <param name="challenge">The challenge for which to refresh the prize status.</param>
        /// <returns>The challenge for which the prize status has been refreshed.</returns>
        Task<IRewardsChallenge> RefreshChallengePrize(IRewardsChallenge challenge);

        /// <summary>
        /// Resends the delivery email for a specific prize.
        /// </summary>
        /// <param name="rewardsPrize">The prize.</param>
        /// <param name="resendPrizeEmailCallback">The callback for if the action was successful or failed.</param>
        void ResendPrizeEmail(
            IRewardsPrize rewardsPrize,
            EventHandler<RewardsCallbackResult> resendPrizeEmailCallback);

        /// <summary>
        /// Set the callback that is called when a user's challenges gets updated.
        /// One example is when a new challenge is started and the user is automatically enrolled.
        /// </summary>
        /// <param name="challengesUpdatedCallback">The callback to use when the user's challenges get updated.</param>
        void SetChallengesUpdatedCallback(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> challengesUpdatedCallback);

        /// <summary>
        /// Set the callback that is called when challenges are won.
        /// </summary>
        /// <param name="challengesWonCallback">The callback to use when challenges are won.</param>
        void SetChallengesWonCallback(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> challengesWonCallback);

        /// <summary>
        /// Set the callback to use when we need the geoposition.
        /// </summary>
        /// <param name="geopositionCallback">The callback to use when we need the geoposition.</param>
        void SetGeopositionCallback(
            EventHandler geopositionCallback);

        /// <summary>
        /// Set this value to current language value.
        /// </summary>
        /// <param name="appDefaultLanguage">App default language.</param>
        /// <param name="userPreferredLanguage">User preferred language.</param>
        void SetLanguage(string appDefaultLanguage = "en", string userPreferredLanguage = "en");

        /// <summary>
        /// Set the callback that is used to notify the app whatever re-authentication is required.
        /// </summary>
        /// <param name="reAuthenticateCallback">The callback to call when re-authentication is required.</param>
        void SetReAuthenticateCallback(
            EventHandler reAuthenticateCallback);

        /// <summary>
        /// Start the phone verification proccess by sending the specified phone number
        /// to the back-end to request an SMS verification to be sent to the phone.
        /// </summary>
        /// <param name="phoneNumber">The phone with which to associate the user's account.</param>
        /// <param name="startPhoneVerificationCallback">The status of the request.</param>
        void StartPhoneVerification(
            string phoneNumber,
            EventHandler<RewardsCallbackResult> startPhoneVerificationCallback);

        /// <summary>
        /// Send the unique code that was returned to the native application by the OAuth process to the reward
        /// challenge service.
        /// If the user's birthday is not provided, the user's locale will be used as a fallback to determine the legal age for joining challenges.
        /// It is only in cases where there is not an alternate method to determine the user's locale
        /// that this parameter might be needed.
        /// </summary>
        /// <param name="temporaryUserToken">The unique code that was returned to the native application by the OAuth process.</param>
        /// <param name="birthDate">Optional birth date to identify user's jurisdiction.</param>
        /// <param name="thirdPartyAuthenticationCallback">The callback that returns the authenciation status.</param>
        void ThirdPartyAuth(
            string temporaryUserToken,
            DateTime? birthDate,
            EventHandler<RewardsCallbackResult<bool>> thirdPartyAuthenticationCallback);

        /// <summary>
        /// Updates the location to be used when joining a challenge.
        /// </summary>
        /// <param name="latitude">Latitude of location.</param>
        /// <param name="longitude">Logitude of location.</param>
        /// <param name="updateSessionTaskCompletionSource">The TaskCompletionSource to use.</param>
        void UpdateLocation(float latitude, float longitude, TaskCompletionSource<bool> updateSessionTaskCompletionSource);

        /// <summary>
        /// Updates the supported event paths for the back-end.
        /// </summary>
        /// <param name="eventNames">Event paths supported by the application.</param>
        /// <param name="updateSessionTaskCompletionSource">The TaskCompletionSource to use.</param>
        void UpdateSupportedEvents(string[] eventNames, TaskCompletionSource<bool> updateSessionTaskCompletionSource);

        /// <summary>
        /// Send the verification code that was returned in the SMS to the back-end.
        /// </summary>
        /// <param name="verificationCode">The code sent to the user via SMS to verify the fone number.</param>
        /// <param name="verifyPhoneCallback">The status of the request.</param>
        void VerifyPhone(
            string verificationCode,
            EventHandler<RewardsCallbackResult> verifyPhoneCallback);
    }
}
