/*
 * Adapts a VersusManager client to the IRewardsSdk interface. The constructor derives the
 * application id from encrypted input and builds the manager with its callbacks. Each public
 * method forwards to the manager and turns its status and data into RewardsCallbackResult objects.
 * Challenge and prize lists are fetched page by page through GetChallengesHelper and
 * GetPrizesHelper, which await a TaskCompletionSource for each callback and collect everything
 * into one result before calling the caller's handler. Challenges are enriched by
 * SetChallengeDetails from the supported events in RewardsConfig and the device's own event list,
 * and pushed updates, wins and session requests go to the handlers last stored by the
 * Set...Callback methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using Versus;
using IXVEVO.Omen.Background.RewardsBg.Extensions;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.Models;
using IXVEVO.Omen.RewardsCommonLib.Wrapper;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.Background.RewardsBg.RewardsSdk
{
    /// <summary>
    /// Each instance owns its own VersusManager and its own table of timed-event starts; only
    /// ServerStack is shared between instances.
    /// </summary>
    internal sealed class RewardsSdkWrapper : IRewardsSdk
    {
        /// <summary>
        /// Sent as the page size with every paged request. Paging ends when the server's current
        /// page number reaches its total page count, not when a page comes back short.
        /// </summary>
        private const int DEFAULT_REQUEST_PAGE_SIZE = 100;
        private readonly RewardsConfig _rewardsConfig;
        /// <summary>
        /// Start times of timed events, keyed by event name. PostTimedEventStart fills it,
        /// PostTimedEventEnd consumes entries and Logout empties it.
        /// </summary>
        private readonly Dictionary<string, DateTime> _timedEventStarts = new Dictionary<string, DateTime>();
        /// <summary>
        /// Handlers stored by the Set...Callback methods. Each is null until set, and the On...
        /// forwarders skip a null handler.
        /// </summary>
        private EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> _challengesUpdatedCallback;
        private EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> _challengesWonCallback;
        /// <summary>
        /// Relayed by OnGeopositionRequested and OnReAuthenticationRequested, which the constructor
        /// hands to the manager's settings.
        /// </summary>
        private EventHandler _geopositionCallback;
        private EventHandler _reAuthenticateCallback;

        /// <summary>
        /// ServerStack must be set before construction, because it is read here to choose the
        /// environment. rewardsConfig is kept for every later challenge enrichment.
        /// </summary>
        public RewardsSdkWrapper(string shamirsSecretPiece, string init, string[] currentlySupportedEventNames, RewardsConfig rewardsConfig)
        {
            _rewardsConfig = rewardsConfig;
            // Combines two fixed pieces with the supplied piece through CryptUtil.GetSecret,
            // converts the secure result to a string and base64-decodes it into the AES key.
            var ss = Convert.FromBase64String(CryptUtil.ConvertToUnsecureString(CryptUtil.GetSecret(new List<string>
            {
                "<SECRET_SHARE_1>",
                "<SECRET_SHARE_2>",
                shamirsSecretPiece
            })));
            // init must be base64 text, or Convert.FromBase64String throws FormatException out of
            // the constructor. The decrypted bytes are read as UTF-16 (Encoding.Unicode) to form
            // ApplicationId.
            var temp = CryptUtil.DecryptAes(Convert.FromBase64String(init), ss, null);
            ApplicationId = Encoding.Unicode.GetString(temp);
            // Any stack other than Production maps to the sandbox environment.
            var envType = ServerStack == ServerStack.Production
                ? VsEnvironmentType.Production
                : VsEnvironmentType.Sandbox;
            // The geoposition and re-authentication forwarders are registered here, before any
            // handler can be set. A request that arrives earlier is logged and then dropped.
            VersusManager = new VersusManager(new VsSettings(
                ApplicationId,
                envType,
                currentlySupportedEventNames,
                OnGeopositionRequested,
                OnReAuthenticationRequested));
            this.LogInfo("VersusManager successfully initialized");

            // Registered after the manager exists. Pushes that arrive before
            // SetChallengesUpdatedCallback or SetChallengesWonCallback is called are converted and
            // then go nowhere.
            VersusManager.SetChallengesUpdatedCallback(OnChallengesUpdated);
            VersusManager.SetChallengesWonCallback(OnChallengesWon);
        }
        /// <summary>
        /// Static, so it is shared by all instances and only affects wrappers constructed after it
        /// is set.
        /// </summary>
        public static ServerStack ServerStack { get; set; }
        public string ApplicationId { get; }
        private VersusManager VersusManager { get; }
        /// <summary>
        /// Deletes both local state files at the same time and needs no instance. Logout also calls
        /// it as its last step.
        /// </summary>
        public static async Task LogoutHelper()
        {
            await Task.WhenAll(LogoutHelper("winfinite.gd"), LogoutHelper("versus.gd"));
        }
        /// <summary>
        /// TryGetItemAsync gives no StorageFile for a missing item, so that file is skipped. Any
        /// exception is logged and swallowed, so one failed delete does not fault the Task.WhenAll
        /// above.
        /// </summary>
        private static async Task LogoutHelper(string name)
        {
            try
            {
                var storageItem = await ApplicationData.Current.LocalFolder.TryGetItemAsync(name);
                if (storageItem is StorageFile storageFile)
                    await storageFile.DeleteAsync(StorageDeleteOption.PermanentDelete);
            }
            catch (Exception exception)
            {
                nameof(RewardsSdkWrapper).LogException(exception);
            }
        }

        /// <summary>
        /// Forwards directly with no result or error handling; exceptions reach the caller.
        /// </summary>
        public void AcceptAgreements()
        {
            this.LogRewardsTrace(nameof(AcceptAgreements));
            VersusManager.AcceptAgreements();
        }
        /// <summary>
        /// Starts as a failure with error code int.MaxValue, so an exception from the manager still
        /// returns an error result that carries the exception message.
        /// </summary>
        public async Task<RewardsCallbackResult> ConfirmAuthentication()
        {
            var result = new RewardsCallbackResult
            {
                HasError = true,
                ErrorCode = int.MaxValue,
                ErrorMessage = string.Empty
            };

            try
            {
                var confirmAuthenticationResponse = await VersusManager.ConfirmAuthentication();
                this.LogRewardsNetRequestStatusError(confirmAuthenticationResponse, nameof(ConfirmAuthentication));
                result.HasError = confirmAuthenticationResponse.HasError;
                // The code and message are copied even on success, so callers should check
                // HasError before reading them.
                result.ErrorCode = confirmAuthenticationResponse.error.code;
                result.ErrorMessage = confirmAuthenticationResponse.error.message;
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                result.ErrorMessage = exception.Message;
            }

            return result;
        }
        /// <summary>
        /// async void: the caller cannot await this, and the outcome arrives only through the
        /// handler. The same holds for the other list getters that take a handler.
        /// </summary>
        public async void ExampleChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getExampleChallengesCallback)
        {
            await GetChallengesHelper(VersusManager.ExampleChallenges, getExampleChallengesCallback);
        }
        public async void GetActiveChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getActiveChallengesCallback)
        {
            await GetChallengesHelper(VersusManager.GetActiveChallenges, getActiveChallengesCallback);
        }
        public async void GetAvailableChallenges(
            EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getAvailableChallengesCallback)
        {
            await GetChallengesHelper(VersusManager.GetAvailableChallenges, getAvailableChallengesCallback);
        }
        /// <summary>
        /// Requests only the first page of up to 100 entries. Unlike the challenge and prize lists,
        /// this call does not go on to further pages.
        /// </summary>
        public async void GetAvailableChallengesByPrize(EventHandler<RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>> getAvailableChallengesByPrizeCallback)
        {
            var callbackResult = new RewardsCallbackResult<List<IRewardsPrizesWithChallenges>>
            {
                ErrorMessage = string.Empty,
                HasError = true,
                Result = new List<IRewardsPrizesWithChallenges>(),
            };

            try
            {
                // RunContinuationsAsynchronously stops the code after the await from running
                // inline on the manager's callback thread when TrySetResult is called.
                var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                VersusManager.GetAvailableChallengesByPrize(async (netRequestStatus, prizesWithChallenges) =>
                {
                    try
                    {
                        this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(GetAvailableChallengesByPrize));
                        callbackResult.HasError = netRequestStatus.HasError;

                        if (netRequestStatus.HasError)
                        {
                            callbackResult.ErrorMessage = netRequestStatus.error.message;
                            callbackResult.ErrorCode = netRequestStatus.error.code;
                        }
                        else if (prizesWithChallenges.data != null)
                        {
                            // This dictionary uses the default comparer, so token lookup here is
                            // case-sensitive, unlike the OrdinalIgnoreCase lookups elsewhere.
                            // Duplicate tokens make ToDictionary throw, which lands in the catch
                            // below as a failure.
                            var supportedEventsByToken = (await _rewardsConfig.GetSupportedEvents()).ToDictionary(key => key.Token);
                            var deviceEvents = new HashSet<string>(_rewardsConfig.DeviceSupportedEvents);

                            foreach (var prizeWithChallenge in prizesWithChallenges.data)
                            {
                                // One wrapper per challenge, each enriched on its own. A null
                                // challenges array throws and is reported through the catch.
                                IRewardsChallenge[] rewardsChallenges = new IRewardsChallenge[prizeWithChallenge.challenges.Length];
                                for (var i = 0; i < prizeWithChallenge.challenges.Length; ++i)
                                {
                                    rewardsChallenges[i] = new RewardsChallengeWrapper(prizeWithChallenge.challenges[i]);
                                    SetChallengeDetails(supportedEventsByToken, rewardsChallenges[i], deviceEvents);
                                }

                                callbackResult.Result.Add(new RewardsPrizesWithChallengesWrapper(prizeWithChallenge.prize, rewardsChallenges));
                            }
                        }

                        // Set only after the result list is fully built, so the outer await
                        // resumes with the finished list.
                        taskCompletionSource.TrySetResult(!netRequestStatus.HasError);
                    }
                    catch (Exception e)
                    {
                        this.LogException(e);
                        // A throw in the body is reported as a failure, and the outer await
                        // still returns.
                        callbackResult.HasError = true;
                        taskCompletionSource.TrySetResult(false);
                    }
                }, _pageIdx: 0, _pageSize: DEFAULT_REQUEST_PAGE_SIZE);

                // Execution stays here until the lambda completes the source, either with the
                // request status or with false after an exception.
                await taskCompletionSource.Task.ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            // Reached on every path, including after an exception, so the handler always receives
            // a result. HasError stays true from initialization unless a response cleared it.
            getAvailableChallengesByPrizeCallback?.Invoke(this, callbackResult);
        }
        /// <summary>
        /// Same flow as GetAvailableChallengesByPrize but grouped by challenge. Each entry holds
        /// the challenge itself plus one challenge wrapper for every prize, with that prize
        /// attached.
        /// </summary>
        public async void GetAvailablePrizesByChallenge(EventHandler<RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>> getAvailablePrizesByChallengeCallback)
        {
            var callbackResult = new RewardsCallbackResult<List<IRewardsChallengesWithPrizes>>
            {
                ErrorMessage = string.Empty,
                HasError = true,
                Result = new List<IRewardsChallengesWithPrizes>()
            };

            try
            {
                var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                VersusManager.GetAvailablePrizesByChallenge(
                    async (netRequestStatus, challengesWithPrizes) =>
                    {
                        try
                        {
                            this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(GetAvailablePrizesByChallenge));
                            callbackResult.HasError = netRequestStatus.HasError;

                            if (netRequestStatus.HasError)
                            {
                                callbackResult.ErrorMessage = netRequestStatus.error.message;
                                callbackResult.ErrorCode = netRequestStatus.error.code;
                            }
                            else if (challengesWithPrizes.data != null)
                            {
                                // Same case-sensitive lookup and duplicate-token behaviour as in
                                // GetAvailableChallengesByPrize.
                                var supportedEventsByToken = (await _rewardsConfig.GetSupportedEvents()).ToDictionary(key => key.Token);
                                var deviceEvents = new HashSet<string>(_rewardsConfig.DeviceSupportedEvents);

                                foreach (var challengesWithPrize in challengesWithPrizes.data)
                                {
                                    var rewardsChallenge = new RewardsChallengeWrapper(challengesWithPrize.challenge);
                                    SetChallengeDetails(supportedEventsByToken, rewardsChallenge, deviceEvents);

                                    // Sized to the prize count. A challenge with no prizes still
                                    // produces an entry with an empty array.
                                    IPrizeChallenge[] rewardsPrizeChallenges = new IPrizeChallenge[challengesWithPrize.prizes.Length];
                                    for (var i = 0; i < challengesWithPrize.prizes.Length; ++i)
                                    {
                                        var prize = challengesWithPrize.prizes[i];
                                        // The prize field is set to the current prize just before
                                        // the wrapper is built, so each PrizeChallengeWrapper is
                                        // paired with a challenge wrapper built for its prize.
                                        var challenge = challengesWithPrize.challenge;
                                        challenge.prize = prize;
                                        var rewardsPrizeChallenge = new RewardsChallengeWrapper(challenge);
                                        SetChallengeDetails(supportedEventsByToken, rewardsPrizeChallenge, deviceEvents);
                                        rewardsPrizeChallenges[i] = new PrizeChallengeWrapper(prize, rewardsPrizeChallenge);
                                    }

                                    // The first wrapper, built before any prize was assigned,
                                    // stands for the challenge as a whole.
                                    callbackResult.Result.Add(new RewardsChallengesWithPrizesWrapper(rewardsChallenge, rewardsPrizeChallenges));
                                }
                            }

                            taskCompletionSource.TrySetResult(!netRequestStatus.HasError);
                        }
                        catch (Exception e)
                        {
                            this.LogException(e);
                            callbackResult.HasError = true;
                            taskCompletionSource.TrySetResult(false);
                        }
                    }, _pageIdx: 0, _pageSize: DEFAULT_REQUEST_PAGE_SIZE);

                await taskCompletionSource.Task.ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            getAvailablePrizesByChallengeCallback?.Invoke(this, callbackResult);
        }
        /// <summary>
        /// Always returns a RewardsCodeUrl. On failure or exception both URLs are empty strings and
        /// HasError stays true. Only HasError follows the manager's answer; ErrorCode keeps its
        /// initial value.
        /// </summary>
        public async Task<RewardsCallbackResult<RewardsCodeUrl>> GetCodeUrl(DateTime? birthDate)
        {
            var result = new RewardsCallbackResult<RewardsCodeUrl>
            {
                HasError = true,
                ErrorCode = int.MaxValue
            };
            string codeUrl = string.Empty;
            string finalRedirectUrl = string.Empty;

            try
            {
                var vsCodeUrls = await VersusManager.GetCodeURL(birthDate);
                result.HasError = vsCodeUrls.IsError;
                if (!vsCodeUrls.IsError)
                {
                    codeUrl = vsCodeUrls.url;
                    finalRedirectUrl = vsCodeUrls.finalRedirectUrl;
                }     
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            result.Result = new RewardsCodeUrl()
            {
                CodeUrl = codeUrl,
                FinalRedirectUrl = finalRedirectUrl
            };
            return result;
        }
        public async void GetHistoryChallenges(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getHistoryChallengesCallback)
        {
            await GetChallengesHelper(VersusManager.GetHistoryChallenges, getHistoryChallengesCallback);
        }
        public async void GetPrizes(EventHandler<RewardsCallbackResult<List<IRewardsPrize>>> getPrizesCallback)
        {
            await GetPrizesHelper(VersusManager.GetPrizes, getPrizesCallback);
        }
        /// <summary>
        /// Answers at once from values the manager already holds, without a request. IsIPSufficient
        /// is always true, IsCancelled always false, and the token is ignored.
        /// </summary>
        public Task<RewardsValidationEndpoint> GetValidationEndpoint(CancellationToken cancellationToken)
        {
            return Task.FromResult(new RewardsValidationEndpoint
            {
                ValidRegionConfirmed = VersusManager.ValidRegionConfirmed,
                Country = VersusManager.Country,
                Location = VersusManager.Location,
                IsIPSufficient = true,
                IsCancelled = false
            });
        }
        /// <summary>
        /// Result carries isValidSDKVersion and HasError mirrors only isHttpError. After an
        /// exception both keep their defaults: an error, and false.
        /// </summary>
        public async Task<RewardsCallbackResult<bool>> IsSdkCurrent()
        {
            var result = new RewardsCallbackResult<bool>
            {
                HasError = true,
                Result = false
            };

            try
            {
                var applicationInfo = await VersusManager.GetApplicationInfo();
                result.HasError = applicationInfo.isHttpError;
                result.Result = applicationInfo.isValidSDKVersion;

                if (applicationInfo.isHttpError)
                {
                    this.LogError("IsHttpError: " + applicationInfo.isHttpError, nameof(IsSdkCurrent));
                }
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            return result;
        }
        /// <summary>
        /// challenge.VsChallenge must hold the manager's own challenge object. The explicit cast
        /// throws to the caller if it holds a different type.
        /// </summary>
        public void JoinChallenge(
            EventHandler<RewardsCallbackResult<IRewardsChallenge>> joinChallengeCallback,
            IRewardsChallenge challenge)
        {
            VersusManager.JoinChallenge((netRequestStatus, joinedChallenge) =>
            {
                this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(JoinChallenge));

                // Blocks the manager's callback thread until the supported events load. Token
                // lookup is case-insensitive. The wrapper is built and passed on even when the
                // request failed.
                var supportedEventsByToken = _rewardsConfig.GetSupportedEvents()
                    .ConfigureAwait(true).GetAwaiter().GetResult()
                    .ToDictionary(key => key.Token, StringComparer.OrdinalIgnoreCase);
                var deviceEvents = new HashSet<string>(_rewardsConfig.DeviceSupportedEvents);

                var result = new RewardsChallengeWrapper(joinedChallenge);
                SetChallengeDetails(supportedEventsByToken, result, deviceEvents);

                var callbackResult = new RewardsCallbackResult<
                    IRewardsChallenge>
                {
                    HasError = netRequestStatus.HasError,
                    ErrorMessage = netRequestStatus.error.message,
                    ErrorCode = netRequestStatus.error.code,
                    Result = result
                };

                joinChallengeCallback?.Invoke(this, callbackResult);
            }, (VsChallenge)challenge.VsChallenge);
        }
        /// <summary>
        /// Clears pending timed-event starts first, so no end can be posted for a start recorded
        /// before logout. The local files are deleted afterwards even when the manager call throws.
        /// </summary>
        public async Task Logout(EventHandler<RewardsCallbackResult> logoutCallback)
        {
            try
            {
                _timedEventStarts.Clear();

                await VersusManager.Logout(netRequestStatus =>
                {
                    this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(Logout));

                    logoutCallback?.Invoke(this, new RewardsCallbackResult
                    {
                        HasError = netRequestStatus.HasError
                    });
                }).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            await LogoutHelper().ConfigureAwait(false);
        }
        /// <summary>
        /// A null or empty event name returns without a request. Other failures are only logged,
        /// not reported to the caller.
        /// </summary>
        public async Task PostEvent(string eventName, int value)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            var postEventResponse = await VersusManager.PostEvent(eventName, value);
            this.LogRewardsNetRequestStatusError(postEventResponse.netRequestStatus, nameof(PostEvent));
        }
        public async Task PostEvent(string eventName, DateTime startTime, DateTime endTime)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            // Both ends are sent in UTC. A DateTime of Kind Utc is kept unchanged, and Unspecified
            // is treated as local time by ToUniversalTime.
            var startTimeUtc = startTime.ToUniversalTime();
            var endTimeUtc = endTime.ToUniversalTime();
            var postEventResponse = await VersusManager.PostEvent(eventName, startTimeUtc, endTimeUtc);
            this.LogRewardsNetRequestStatusError(postEventResponse.netRequestStatus, nameof(PostEvent));
        }
        /// <summary>
        /// Pairs with PostTimedEventStart: an end with no stored start posts nothing. The entry is
        /// removed before posting, so a second end for the same start is ignored.
        /// </summary>
        public async Task PostTimedEventEnd(string eventName, DateTime endTime)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            if (_timedEventStarts.TryGetValue(eventName, out var startTime))
            {
                _timedEventStarts.Remove(eventName);
                await PostEvent(eventName, startTime, endTime);
            }
        }
        /// <summary>
        /// Completes at once and sends nothing. A repeated start before its end is ignored, so the
        /// span counts from the first one. Example: start at 10:00, start again at 10:05, end at
        /// 10:30 posts 10:00 to 10:30.
        /// </summary>
        public Task PostTimedEventStart(string eventName, DateTime startTime)
        {
            if (!string.IsNullOrEmpty(eventName) && !_timedEventStarts.ContainsKey(eventName))
            {
                _timedEventStarts.Add(eventName, startTime);
            }

            return Task.CompletedTask;
        }
        /// <summary>
        /// Fetches every prize page and, when a prize matches the challenge's ChallengeInstanceId,
        /// sets it as the challenge's Prize and completes with that same challenge object. A failed
        /// fetch completes the task with an InvalidOperationException that carries the error
        /// message.
        /// </summary>
        public Task<IRewardsChallenge> RefreshChallengePrize(IRewardsChallenge challenge)
        {
            var challengeTaskCompletionSource = new TaskCompletionSource<IRewardsChallenge>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The fetch runs on the thread pool and blocks there on GetPrizesHelper, so the caller
            // gets the task back at once and awaits the completion source instead.
            Task.Run(() =>
            {
                GetPrizesHelper(VersusManager.GetPrizes, (sender, prizeResults) =>
                {
                    if (prizeResults.HasError)
                    {
                        challengeTaskCompletionSource.TrySetException(new InvalidOperationException(prizeResults.ErrorMessage));
                        return;
                    }

                    for (var i = 0; i < prizeResults.Result.Count; ++i)
                    {
                        var prize = prizeResults.Result[i];
                        // string.Equals compares ordinally and case-sensitively. Prizes without an
                        // instance id are skipped, and the first match wins.
                        if (!string.IsNullOrEmpty(prize.ChallengeInstanceId) && prize.ChallengeInstanceId.Equals(challenge.ChallengeInstanceId))
                        {                            
                            challenge.Prize = prize;
                            challengeTaskCompletionSource.TrySetResult(challenge);
                            return;
                        }
                    }
                }, "RefreshChallengePrize").GetAwaiter().GetResult();
            }).ConfigureAwait(false);

            return challengeTaskCompletionSource.Task;
        }
        /// <summary>
        /// rewardsPrize.VsPrize must hold the manager's prize object, or the cast throws to the
        /// caller.
        /// </summary>
        public void ResendPrizeEmail(IRewardsPrize rewardsPrize, EventHandler<RewardsCallbackResult> resendPrizeEmailCallback)
        {
            VersusManager.ResendPrizeEmail((VsPrize)rewardsPrize.VsPrize,
                netRequestStatus =>
                {
                    this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(ResendPrizeEmail));

                    resendPrizeEmailCallback?.Invoke(this, new RewardsCallbackResult
                    {
                        HasError = netRequestStatus.HasError,
                        ErrorMessage = netRequestStatus.error.message,
                        ErrorCode = netRequestStatus.error.code
                    });
                });
        }
        /// <summary>
        /// Replaces any earlier handler instead of adding to it. Passing null stops delivery. The
        /// other Set...Callback methods behave the same way.
        /// </summary>
        public void SetChallengesUpdatedCallback(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> challengesUpdatedCallback)
        {
            _challengesUpdatedCallback = challengesUpdatedCallback;
        }

        public void SetChallengesWonCallback(EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> challengesWonCallback)
        {
            _challengesWonCallback = challengesWonCallback;
        }
        public void SetGeopositionCallback(EventHandler geopositionCallback)
        {
            _geopositionCallback = geopositionCallback;
        }
        /// <summary>
        /// Both languages default to "en" when omitted.
        /// </summary>
        public void SetLanguage(string appDefaultLanguage = "en", string userPreferredLanguage = "en")
        {
            VersusManager.SetLanguage(appDefaultLanguage, userPreferredLanguage);
        }
        public void SetReAuthenticateCallback(EventHandler reAuthenticateCallback)
        {
            _reAuthenticateCallback = reAuthenticateCallback;
        }
        /// <summary>
        /// Only the status reaches the handler; the second callback argument is discarded.
        /// VerifyPhone does the same.
        /// </summary>
        public void StartPhoneVerification(string phoneNumber, EventHandler<RewardsCallbackResult> startPhoneVerificationCallback)
        {
            VersusManager.StartPhoneVerification(phoneNumber, (netRequestStatus, _) =>
            {
                this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(StartPhoneVerification));

                startPhoneVerificationCallback?.Invoke(this, new RewardsCallbackResult
                {
                    HasError = netRequestStatus.HasError,
                    ErrorMessage = netRequestStatus.error.message,
                    ErrorCode = netRequestStatus.error.code
                });
            });
        }
        /// <summary>
        /// Result is true when the handshake returned a non-empty token. An exception thrown by the
        /// call itself reaches the same handler with ErrorCode -1. An exception inside the
        /// manager's callback is not caught by this try.
        /// </summary>
        public void ThirdPartyAuth(
            string temporaryUserToken,
            DateTime? birthDate,
            EventHandler<RewardsCallbackResult<bool>> thirdPartyAuthenticationCallback)
        {
            try
            {
                VersusManager.ThirdPartyAuth(temporaryUserToken, birthDate, (netRequestStatus, authenticationHandshakeResponse) =>
                {
                    thirdPartyAuthenticationCallback?.Invoke(this, new RewardsCallbackResult<bool>
                    {
                        Result = !string.IsNullOrEmpty(authenticationHandshakeResponse.token),
                        HasError = netRequestStatus.HasError,
                        ErrorCode = netRequestStatus.error.code,
                        ErrorMessage = netRequestStatus.error.message
                    });
                });
            }
            catch (Exception exception)
            {
                this.LogException(exception);

                thirdPartyAuthenticationCallback?.Invoke(this, new RewardsCallbackResult<bool>
                {
                    Result = false,
                    HasError = true,
                    ErrorCode = -1,
                    ErrorMessage = exception.Message
                });
            }
        }
        /// <summary>
        /// Completes the given source with true on success and false on failure. A null source is
        /// allowed, and then the status is only logged.
        /// </summary>
        public void UpdateLocation(float latitude, float longitude, TaskCompletionSource<bool> updateSessionTaskCompletionSource)
        {
            VersusManager.UpdateSession(netRequestStatus =>
            {
                this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(UpdateLocation));
                updateSessionTaskCompletionSource?.TrySetResult(!netRequestStatus.HasError);
            }, new VsJSONLocation(latitude, longitude));
        }

        /// <summary>
        /// Same session update as UpdateLocation, but it sends the event name list instead of a
        /// location.
        /// </summary>
        public void UpdateSupportedEvents(string[] eventNames, TaskCompletionSource<bool> updateSessionTaskCompletionSource)
        {
            VersusManager.UpdateSession(netRequestStatus =>
            {
                this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(UpdateSupportedEvents));
                updateSessionTaskCompletionSource?.TrySetResult(!netRequestStatus.HasError);
            }, _eventNames: eventNames);
        }
        public void VerifyPhone(string verificationCode, EventHandler<RewardsCallbackResult> verifyPhoneCallback)
        {
            VersusManager.VerifyPhone(verificationCode, (netRequestStatus, _) =>
            {
                this.LogRewardsNetRequestStatusError(netRequestStatus, nameof(VerifyPhone));

                verifyPhoneCallback?.Invoke(this, new RewardsCallbackResult
                {
                    HasError = netRequestStatus.HasError,
                    ErrorMessage = netRequestStatus.error.message,
                    ErrorCode = netRequestStatus.error.code
                });
            });
        }
        /// <summary>
        /// Copies game details from the first event name that matches a configured token, trying
        /// names in list order. If no cover image results, the challenge is marked as a system
        /// challenge when any event name is a device event or contains the fixed marker text.
        /// Example: events [a, b], with a configured without a cover image and b a device event,
        /// first take a's GameId and then have it overwritten by the system values.
        /// </summary>
        private static void SetChallengeDetails(
            IDictionary<string, RewardsConfigEvent> supportedEventsByToken,
            IRewardsChallenge rewardsChallenge,
            ICollection<string> deviceEvents)
        {
            // A challenge without event names keeps whatever its wrapper already holds.
            if (rewardsChallenge.EventNames == null)
            {
                return;
            }

            // Find the game associated with the challenge and apply the name, executables, and cover image
            foreach (string eventName in rewardsChallenge.EventNames)
            {
                if (supportedEventsByToken.TryGetValue(eventName, out var rewardsConfigEvent))
                {
                    rewardsChallenge.GameId = rewardsConfigEvent.GameId;
                    rewardsChallenge.GameName = rewardsConfigEvent.Name;
                    // Processes must not be null, or Select throws ArgumentNullException.
                    rewardsChallenge.ProcessNames = rewardsConfigEvent.Processes.Select(i => i.ExecutableName).ToArray();
                    rewardsChallenge.PackageNames = rewardsConfigEvent.Processes.Select(i => i.PackageName).ToArray();
                    // A null cover image becomes empty, so the check below treats null and empty
                    // alike and also catches games configured without an image.
                    rewardsChallenge.CoverImageUrl = rewardsConfigEvent.CoverImageUrl ?? string.Empty;
                    break;
                }
            }

            if (string.IsNullOrEmpty(rewardsChallenge.CoverImageUrl))
            {
                // An empty list skips the system check, and the challenge keeps no game details.
                if (rewardsChallenge.EventNames?.Count > 0)
                {
                    foreach (string eventName in rewardsChallenge.EventNames)
                    {
                        // No known game, check events that the device has to see if it is a system event
                        if (deviceEvents.Contains(eventName) || eventName.Contains("Omen Command Center"))
                        {
                            // Fixed id for system challenges, with the localized title from
                            // resources and no process or package names. The cover image stays
                            // empty.
                            rewardsChallenge.GameId = -1337;
                            rewardsChallenge.GameName = Resources.Text_OmenCommandCenterTitle;
                            rewardsChallenge.ProcessNames = Array.Empty<string>();
                            rewardsChallenge.PackageNames = Array.Empty<string>();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called once per page from the GetChallengesHelper lambda. It appends this page's
        /// enriched challenges to the shared result and returns whether another page should be
        /// fetched. It returns false on error, which stops paging with the error details recorded.
        /// </summary>
        private bool GetChallengesCallbackHelper(
            NetRequestStatus netRequestStatus,
            JSONResultCollection<VsChallenge> result,
            ref RewardsCallbackResult<List<IRewardsChallenge>> callbackResult,
            string errorMessagePrefix)
        {
            // Overwritten on every page. Since an error stops paging, the final value is the
            // status of the last page requested.
            callbackResult.HasError = netRequestStatus.HasError;
            this.LogRewardsNetRequestStatusError(netRequestStatus, errorMessagePrefix);

            if (netRequestStatus.HasError)
            {
                callbackResult.ErrorMessage = netRequestStatus.error.message;
                callbackResult.ErrorCode = netRequestStatus.error.code;
                return false;
            }

            // Reloads supported events for every page and blocks the callback thread while they
            // load. Lookup is case-insensitive.
            var supportedEventsByToken = _rewardsConfig.GetSupportedEvents()
                .ConfigureAwait(true).GetAwaiter().GetResult()
                .ToDictionary(key => key.Token, StringComparer.OrdinalIgnoreCase);
            var deviceEvents = new HashSet<string>(_rewardsConfig.DeviceSupportedEvents);

            foreach (var challenge in result.collection)
            {
                var rewardsChallenge = new RewardsChallengeWrapper(challenge);
                SetChallengeDetails(supportedEventsByToken, rewardsChallenge, deviceEvents);
                callbackResult.Result.Add(rewardsChallenge);
            }

            // Example: currentPageNumber 2 with totalPageCount 3 gives true and another request; 3
            // with 3 gives false and ends the loop.
            return result.currentPageNumber < result.totalPageCount;
        }
        /// <summary>
        /// getChallengesAction is a manager method that takes a page callback, a page index and a
        /// size. Each page is requested only after the previous page's callback has finished. By
        /// default errorMessagePrefix is the calling public method's name, for example
        /// GetActiveChallenges.
        /// </summary>
        private async Task GetChallengesHelper(Action<CallbackRpcResultPage<VsChallenge>, int, int> getChallengesAction, EventHandler<RewardsCallbackResult<List<IRewardsChallenge>>> getChallengesCallback, [System.Runtime.CompilerServices.CallerMemberName] string errorMessagePrefix = "")
        {
            var pageIndex = 0;

            // Starts as an error with an empty list, so a throw before the first callback still
            // hands the handler a failed, empty result.
            var callbackResult = new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                ErrorMessage = string.Empty,
                HasError = true,
                Result = new List<IRewardsChallenge>()
            };

            try
            {
                var moreChallenges = true;
                while (moreChallenges)
                {
                    // A fresh source for each page, because a TaskCompletionSource can be
                    // completed only once.
                    var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    getChallengesAction?.Invoke((netRequestStatus, challengesResult) =>
                    {
                        taskCompletionSource.TrySetResult(GetChallengesCallbackHelper(netRequestStatus, challengesResult, ref callbackResult, errorMessagePrefix));
                    }, pageIndex, DEFAULT_REQUEST_PAGE_SIZE);

                    // Keeps requesting pages until the callback reports the last page or an error.
                    moreChallenges = await taskCompletionSource.Task.ConfigureAwait(false);
                    // Moves to the next page only after the previous one was accepted and reported
                    // more pages.
                    pageIndex++;
                }
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            // Invoked once with everything gathered so far. After an exception partway through,
            // the pages already collected are kept.
            getChallengesCallback?.Invoke(this, callbackResult);
        }
        /// <summary>
        /// The same per-page step as GetChallengesCallbackHelper, applied to prizes and with no
        /// game enrichment.
        /// </summary>
        private bool GetPrizesCallbackHelper(
            NetRequestStatus netRequestStatus,
            JSONResultCollection<VsPrize> result,
            ref RewardsCallbackResult<List<IRewardsPrize>> callbackResult,
            string errorMessagePrefix)
        {
            callbackResult.HasError = netRequestStatus.HasError;
            this.LogRewardsNetRequestStatusError(netRequestStatus, errorMessagePrefix);

            if (netRequestStatus.HasError)
            {
                callbackResult.ErrorMessage = netRequestStatus.error.message;
                callbackResult.ErrorCode = netRequestStatus.error.code;
                return false;
            }

            foreach (var prizeResult in result.ToList())
            {
                callbackResult.Result.Add(new RewardsPrizeWrapper(prizeResult));
            }

            return result.currentPageNumber < result.totalPageCount;
        }
        /// <summary>
        /// The same paging loop as GetChallengesHelper for prizes. ErrorMessage starts unset here
        /// rather than empty.
        /// </summary>
        private async Task GetPrizesHelper(Action<CallbackRpcResultPage<VsPrize>, int, int> getPrizesAction, EventHandler<RewardsCallbackResult<List<IRewardsPrize>>> getPrizesCallback, [System.Runtime.CompilerServices.CallerMemberName] string errorMessagePrefix = "")
        {
            var pageIndex = 0;

            var callbackResult = new RewardsCallbackResult<List<IRewardsPrize>>
            {
                HasError = true,
                Result = new List<IRewardsPrize>()
            };

            try
            {
                var morePrizes = true;
                while (morePrizes)
                {
                    var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    getPrizesAction.Invoke((netRequestStatus, prizeResults) =>
                    {
                        taskCompletionSource.TrySetResult(GetPrizesCallbackHelper(netRequestStatus, prizeResults, ref callbackResult, errorMessagePrefix));
                    }, pageIndex, DEFAULT_REQUEST_PAGE_SIZE);

                    morePrizes = await taskCompletionSource.Task.ConfigureAwait(false);
                    pageIndex++;
                }
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            getPrizesCallback?.Invoke(this, callbackResult);
        }
        /// <summary>
        /// Receives challenge changes pushed by the manager, wraps and enriches the whole list and
        /// forwards it as a success to the stored handler. It runs on the manager's calling thread
        /// and blocks it while supported events load.
        /// </summary>
        private void OnChallengesUpdated(List<VsChallenge> updatedChallenges)
        {
            var callbackResult = new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                ErrorMessage = string.Empty,
                HasError = false,
                Result = new List<IRewardsChallenge>()
            };

            var supportedEventsByToken = _rewardsConfig.GetSupportedEvents()
                .ConfigureAwait(true).GetAwaiter().GetResult()
                .ToDictionary(key => key.Token, StringComparer.OrdinalIgnoreCase);
            var deviceEvents = new HashSet<string>(_rewardsConfig.DeviceSupportedEvents);

            foreach (var challenge in updatedChallenges)
            {
                var rewardsChallenge = new RewardsChallengeWrapper(challenge);
                SetChallengeDetails(supportedEventsByToken, rewardsChallenge, deviceEvents);
                callbackResult.Result.Add(rewardsChallenge);
            }

            _challengesUpdatedCallback?.Invoke(this, callbackResult);
        }
        /// <summary>
        /// Same as OnChallengesUpdated for won challenges, forwarded to the handler set by
        /// SetChallengesWonCallback.
        /// </summary>
        private void OnChallengesWon(List<VsChallenge> wonChallenges)
        {
            var callbackResult = new RewardsCallbackResult<List<IRewardsChallenge>>
            {
                ErrorMessage = string.Empty,
                HasError = false,
                Result = new List<IRewardsChallenge>()
            };

            var supportedEventsByToken = _rewardsConfig.GetSupportedEvents()
                .ConfigureAwait(true).GetAwaiter().GetResult()
                .ToDictionary(key => key.Token, StringComparer.OrdinalIgnoreCase);
            var deviceEvents = new HashSet<string>(_rewardsConfig.DeviceSupportedEvents);

            foreach (var challenge in wonChallenges)
            {
                var rewardsChallenge = new RewardsChallengeWrapper(challenge);
                SetChallengeDetails(supportedEventsByToken, rewardsChallenge, deviceEvents);
                callbackResult.Result.Add(rewardsChallenge);
            }

            _challengesWonCallback?.Invoke(this, callbackResult);
        }
        /// <summary>
        /// Relays the manager's geoposition request to the stored handler with empty EventArgs.
        /// Nothing happens if no handler is set.
        /// </summary>
        private void OnGeopositionRequested()
        {
            this.LogInfo(string.Empty);
            _geopositionCallback?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Relays the manager's re-authentication request the same way, to the handler set by
        /// SetReAuthenticateCallback.
        /// </summary>
        private void OnReAuthenticationRequested()
        {
            this.LogInfo(string.Empty);
            _reAuthenticateCallback?.Invoke(this, EventArgs.Empty);
        }
    }
}
