/*
 * Implements IRewardsSdk with fixed, in-memory answers and no outside calls. Each data request
 * builds its result on the spot and returns it synchronously, either by invoking the caller's
 * EventHandler before the method returns or as an already-completed Task. No state is kept between
 * calls, so repeated calls give equal results, apart from durations derived from DateTime.Now.
 * Registration and setter methods ignore their arguments, so callbacks passed to them are never
 * raised. Some methods invoke their callback with default rather than a built result, so consumers
 * of those callbacks must accept that value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.Mocks;

namespace IXVEVO.Omen.Background.RewardsBg.RewardsSdk
{
    /// <summary>
    /// Mock of Rewards SDK
    /// </summary>
    internal sealed class RewardsSdkMock : IRewardsSdk
    {
        #region APIs conforms to the interface 
        #region Rewards SDK Initialize
        // Call once, after RewardSdk initialize, to accept the agreement text from the end-customer
        public void AcceptAgreements()
        {
        }
        #endregion

        #region Login and Logout
        /// <summary>
        /// Always reports failure, with HasError true and ErrorCode int.MaxValue, so any sign-in
        /// flow run against this class ends in its error path.
        /// </summary>
        public Task<RewardsCallbackResult> ConfirmAuthentication()
        {
            return Task.FromResult(new RewardsCallbackResult { HasError = true, ErrorCode = int.MaxValue });
        }

        /// <summary>
        /// The callback is discarded, so a re-authentication request never arrives.
        /// </summary>
        public void SetReAuthenticateCallback(EventHandler reAuthenticateCallback)
        {
        }
        #endregion

        #region DataSet Request
        /// <summary>
        /// The list is built to cover awkward inputs: one name, two names, a name list that also
        /// holds an empty string and a null, a null list, and a last entry that repeats the first
        /// entry's list.
        /// </summary>
        public void ExampleChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getExampleChallengesCallback)
        {
            getExampleChallengesCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                ErrorMessage = string.Empty,
                ErrorCode = 0,
                Result = new List<IRewardsChallenge>
                {
                    new RewardsChallengeMock(new List<string> { "PLAY:ROCKET_LEAGUE" }),
                    new RewardsChallengeMock(new List<string> { "PLAY:FORTNITE", "PLAY:FIFA_20" }),
                    new RewardsChallengeMock(new List<string> { "Launch OMEN Command Center" }),
                    new RewardsChallengeMock(new List<string> { "Event Name Not In List To Test Use Case", string.Empty, null }),
                    new RewardsChallengeMock(null),
                    new RewardsChallengeMock(new List<string> { "PLAY:ROCKET_LEAGUE" })
                }
            });
        }

        /// <summary>
        /// Returns two entries that differ only in their numbering, the first bool argument (false,
        /// then true) and the trailing string ("20", then "50").
        /// </summary>
        public void GetActiveChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getActiveChallengesCallback)
        {
            // DateTime.Now is read once so that current.AddDays(5) - current is exactly
            // TimeSpan.FromDays(5). Reading the clock twice would shift the duration by the
            // elapsed ticks.
            var current = DateTime.Now;

            getActiveChallengesCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                Result = new List<IRewardsChallenge>()
                {
                    new RewardsChallengeMock(false, current.AddDays(5) - current, "Challenge DisplayLongDescription1","Challenge DisplayName1","Challenge DisplayShortDescription1", new RewardsPrizeMock("Prize DisplayDescription1", "Prize DisplayName1", string.Empty, string.Empty, string.Empty), "20"),
                    new RewardsChallengeMock(true, current.AddDays(5) - current, "Challenge DisplayLongDescription3","Challenge DisplayName3","Challenge DisplayShortDescription3", new RewardsPrizeMock("Prize DisplayDescription3", "Prize DisplayName3", string.Empty, string.Empty, string.Empty), "50")
                }
            });
        }

        public void GetAvailableChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getAvailableChallengesCallback)
        {
            var current = DateTime.Now;

            // Unlike the active entries, this one passes string.Empty as the trailing argument.
            getAvailableChallengesCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                Result = new List<IRewardsChallenge>()
                {
                    new RewardsChallengeMock(false, current.AddDays(5) - current, "Challenge DisplayLongDescription2","Challenge DisplayName2","Challenge DisplayShortDescription2", new RewardsPrizeMock("Prize DisplayDescription2", "Prize DisplayName2", string.Empty, string.Empty, string.Empty), string.Empty)
                }
            });
        }

        public void GetAvailableChallengesByPrize(EventHandler<RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>> getAvailableChallengesByPrizeCallback)
        {
            // The result is an empty list rather than null, so consumers iterate nothing instead
            // of failing.
            getAvailableChallengesByPrizeCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>
            {
                Result = new List<IRewardsPrizesWithChallenges>()
            });
        }

        public void GetAvailablePrizesByChallenge(EventHandler<RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>> getAvailablePrizesByChallengeCallback)
        {
            getAvailablePrizesByChallengeCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>
            {
                Result = new List<IRewardsChallengesWithPrizes>()
            });
        }

        /// <summary>
        /// birthDate is ignored, and both URL fields get the same fixed value.
        /// </summary>
        public Task<RewardsCallbackResult<RewardsCodeUrl>> GetCodeUrl(DateTime? birthDate)
        {
            return Task.FromResult(new RewardsCallbackResult<RewardsCodeUrl>
            {
                Result = new RewardsCodeUrl
                {
                    CodeUrl = "https://www.rewards.example",
                    FinalRedirectUrl = "https://www.rewards.example"
                }
            });
        }

        public void GetHistoryChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getHistoryChallengesCallback)
        {
            // AddDays(-5) makes the duration negative: -5 days, against +5 for the active and
            // available entries.
            var current = DateTime.Now;

            getHistoryChallengesCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                Result = new List<IRewardsChallenge>()
                {
                    new RewardsChallengeMock(true, current.AddDays(-5) - current, "Challenge DisplayLongDescription4","Challenge DisplayName4","Challenge DisplayShortDescription4", new RewardsPrizeMock("Prize DisplayDescription4", "Prize DisplayName4", string.Empty, string.Empty, "Today"), "100")
                }
            });
        }

        public void GetPrizes(EventHandler<RewardsCallbackResult<List<IRewardsPrize>>> getPrizesCallback)
        {
            // The prize carries the same values as the one inside the history challenge, but it is
            // a separate instance.
            getPrizesCallback?.Invoke(this, new RewardsCallbackResult<List<IRewardsPrize>>
            {
                Result = new List<IRewardsPrize>()
                {
                    new RewardsPrizeMock("Prize DisplayDescription4", "Prize DisplayName4", string.Empty, string.Empty, "Today")
                }
            });
        }

        /// <summary>
        /// The cancellation token is not observed. The result always confirms the region, sets
        /// Country to "US" and marks the IP as sufficient.
        /// </summary>
        public Task<RewardsValidationEndpoint> GetValidationEndpoint(System.Threading.CancellationToken cancellationToken)
        {
            return Task.FromResult(new RewardsValidationEndpoint
            {
                ValidRegionConfirmed = true,
                Country = "US",
                Location = string.Empty,
                IsIPSufficient = true
            });
        }

        /// <summary>
        /// Always reports the SDK as current, so no update path is taken.
        /// </summary>
        public Task<RewardsCallbackResult<bool>> IsSdkCurrent()
        {
            return Task.FromResult(new RewardsCallbackResult<bool>
            {
                Result = true
            });
        }

        public void JoinChallenge(EventHandler<RewardsCallbackResult<IRewardsChallenge>> joinChallengeCallback, IRewardsChallenge challenge)
        {
            // Echoes the caller's challenge object back as the result without changing it.
            joinChallengeCallback?.Invoke(this, new RewardsCallbackResult<IRewardsChallenge> { Result = challenge });
        }

        public Task Logout(EventHandler<RewardsCallbackResult> logoutCallback)
        {
            // The callback runs before the completed Task is returned, so it has already fired by
            // the time a caller awaits.
            logoutCallback?.Invoke(this, default);

            return Task.CompletedTask;
        }

        // Post Event - Value
        public Task PostEvent(string eventName, int value)
        {
            // Both arguments are ignored and nothing is recorded. The same holds for the other
            // PostEvent and PostTimedEvent overloads below.
            return TaskConstants.TrueTaskResult;
        }

        // Post Event - Start and End
        public Task PostEvent(string eventName, DateTime startTime, DateTime endTime)
        {
            return TaskConstants.TrueTaskResult;
        }

        // Post Timed Event - End
        public Task PostTimedEventEnd(string eventName, DateTime endTime)
        {
            return TaskConstants.TrueTaskResult;
        }

        // Post Timed Event - Start
        public Task PostTimedEventStart(string eventName, DateTime startTime)
        {
            return TaskConstants.TrueTaskResult;
        }

        public Task<IRewardsChallenge> RefreshChallengePrize(IRewardsChallenge challenge)
        {
            // Returns the same challenge reference, unchanged.
            return Task.FromResult(challenge);
        }

        public void ResendPrizeEmail(IRewardsPrize rewardsPrize, EventHandler<RewardsCallbackResult> resendPrizeEmailCallback)
        {
            // Invokes the callback synchronously with default rather than a built result.
            resendPrizeEmailCallback?.Invoke(this, default);
        }

        /// <summary>
        /// Ignored, so challenge-update notifications never fire.
        /// </summary>
        public void SetChallengesUpdatedCallback(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> challengesUpdatedCallback)
        {
        }

        /// <summary>
        /// Ignored, so challenge-won notifications never fire.
        /// </summary>
        public void SetChallengesWonCallback(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> challengesWonCallback)
        {
        }

        public void SetGeopositionCallback(EventHandler geopositionCallback)
        {
        }

        public void SetLanguage(string appDefaultLanguage = "en", string userPreferredLanguage = "en")
        {
        }

        /// <summary>
        /// Unlike ResendPrizeEmail, this never invokes its callback.
        /// </summary>
        public void StartPhoneVerification(string phoneNumber, EventHandler<RewardsCallbackResult> startPhoneVerificationCallback)
        {
        }

        public void ThirdPartyAuth(string temporaryUserToken, DateTime? birthDate, EventHandler<RewardsCallbackResult<bool>> thirdPartyAuthenticationCallback)
        {
            // The token and birthDate are ignored, and the callback always receives Result true.
            thirdPartyAuthenticationCallback?.Invoke(this, new RewardsCallbackResult<bool>
            {
                Result = true
            });
        }

        public void UpdateLocation(float latitude, float longitude, System.Threading.Tasks.TaskCompletionSource<bool> updateSessionTaskCompletionSource)
        {
            // SetResult throws InvalidOperationException if the source is already completed, so
            // each source can be passed here only once.
            updateSessionTaskCompletionSource?.SetResult(true);
        }

        public void UpdateSupportedEvents(string[] eventNames, System.Threading.Tasks.TaskCompletionSource<bool> updateSessionTaskCompletionSource)
        {
            updateSessionTaskCompletionSource?.SetResult(true);
        }

        /// <summary>
        /// The verification code is ignored and the callback is never invoked.
        /// </summary>
        public void VerifyPhone(string verificationCode, EventHandler<RewardsCallbackResult> verifyPhoneCallback)
        {
        }
        #endregion
        #endregion
    }
}
