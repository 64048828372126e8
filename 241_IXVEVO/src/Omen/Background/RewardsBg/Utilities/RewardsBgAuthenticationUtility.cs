/*
 * Signs the background rewards SDK in and starts rewards features once the user is authenticated.
 * It first confirms an existing SDK session, then falls back to a third-party temporary token from
 * the cloud API. After a successful sign-in it starts geolocation listening, disabled-event setup
 * and challenge login handling. All paths read and write the shared AuthenticationStatus on
 * RewardsBgArgs, and callers take its IsAuthenticated flag as the result. Phone verification turns
 * SDK callbacks into awaitable tasks under the args lock, and most methods log exceptions and
 * report false instead of throwing.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using IXVEVO.Omen.Background.RewardsBg.RewardsSdk;
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.Utilities;
using static IXVEVO.Omen.Core.Common.CloudService.CloudApi;
using static IXVEVO.Omen.Background.RewardsBg.Utilities.RewardsBg360Utility;
using static IXVEVO.Omen.Background.RewardsBg.Utilities.RewardsBgNotifyUtility;
using static IXVEVO.Omen.Background.RewardsBg.Utilities.RewardsBgSdkReadyUtility;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    public static class RewardsBgAuthenticationUtility
    {
        /// <summary>
        /// Returns the SDK logout task when the common store reports no logged-in user. When the
        /// user is logged in, or when reading the store or starting the logout throws, it returns a
        /// completed task, so callers can always await the result.
        /// </summary>
        internal static Task ResetAuthenticationIfUserIsNotLoggedIn()
        {
            try
            {
                var occCommonStore = new OCCCommonStore();
                if (!occCommonStore.IsLoggedIn)
                {
                    return RewardsSdkWrapper.LogoutHelper();
                }
            }
            catch
            {
                OMENEventSource.Log.Error($"RewardsBg: Exception in {nameof(ResetAuthenticationIfUserIsNotLoggedIn)}");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds nothing when the flag is already set and makes no attempt when the SDK cannot
        /// authenticate. In both cases it just returns the current IsAuthenticated value.
        /// </summary>
        internal static async Task<bool> DoFullAuthenticationFlow(RewardsBgArgs rewardsBgArgs, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            if (rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
            {
                OMENEventSource.Log.Info($"RewardsBg: DoFullAuthenticationFlow when IsAuthenicated was already true");
            }
            else if (rewardsBgArgs.IsSdkAbleToAuthenticate())
            {
                // The empty branch is deliberate: a confirmed session needs nothing more. The
                // cloud check below only runs when confirmation fails.
                if (await UpdateAuthentication(rewardsBgArgs, rewardsBgAuthenticationArgs).ConfigureAwait(false))
                {
                }
                else if (await IXVEVO.Omen.RewardsCommonLib.Utilities.Utilities.HasAlreadyAuthenticatedWithVersusInCloud().ConfigureAwait(false))
                {
                    // The token path's result is returned directly, so the Rewards 360 request
                    // below is never sent after a token attempt, even a failed one.
                    return await AuthenticateUsingThirdPartyToken(null, rewardsBgArgs, rewardsBgAuthenticationArgs).ConfigureAwait(false);
                }

                // Reached when confirmation succeeded, which skips this block, or when it failed
                // and the cloud holds no earlier authentication mark.
                if (!rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
                {
                    SendRewards360Request(rewardsBgArgs);
                }
            }

            return rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated;
        }

        /// <summary>
        /// CallerMemberName is filled in at compile time with the calling method's name. A call
        /// from UpdateAuthentication logs a line like
        /// "RewardsBgAuthenticationUtility::UpdateAuthentication IsLoggedIn: False
        /// IsRewardsSdkNull: False HasConsent: True isDisposed: False IsAuthenticated: False
        /// IsAuthenticatedErrorCode: 0".
        /// </summary>
        internal static void LogAuthenticationLoginStatusError(RewardsBgArgs rewardsBgArgs, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            var occCommonStore = new OCCCommonStore();
            var errorMessage = new StringBuilder(nameof(RewardsBgAuthenticationUtility))
                .Append("::").Append(callerMemberName)
                .Append(" ").Append(nameof(OCCCommonStore.IsLoggedIn)).Append(": ").Append(occCommonStore.IsLoggedIn)
                .Append(" ").Append("IsRewardsSdkNull").Append(": ").Append(rewardsBgArgs.rewardsSdk == null)
                .Append(" ").Append(nameof(HasConsent)).Append(": ").Append(HasConsent())
                .Append(" ").Append(nameof(RewardsBgDisposedArgs.isDisposed)).Append(": ").Append(rewardsBgArgs.rewardsBgDisposedArgs.isDisposed)
                .Append(" ").Append(nameof(RewardsAuthenticationStatus.IsAuthenticated)).Append(": ").Append(rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
                .Append(" ").Append(nameof(RewardsAuthenticationStatus.IsAuthenticatedErrorCode)).Append(": ").Append(rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticatedErrorCode)
                ;

            OMENEventSource.Log.Error(errorMessage.ToString());
        }

        /// <summary>
        /// One CloudApi instance, created with the class, serves both the temporary-token request
        /// and the two device registration calls below.
        /// </summary>
        private static readonly CloudApi _omenCloudApi = new CloudApi(new OCCAuthProvider(), new OCCCommonStore());
        /// <summary>
        /// Sets IsAuthenticated from the SDK's confirmation (true when the result has no error) and
        /// records its error code. If an exception escapes after the flag was written, the catch
        /// leaves that value in place, and the method returns it.
        /// </summary>
        internal static async Task<bool> UpdateAuthentication(RewardsBgArgs rewardsBgArgs, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            try
            {
                if (rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
                {
                    OMENEventSource.Log.Info($"RewardsBg: UpdateAuthentication when IsAuthenicated was already true");
                }
                else if (rewardsBgArgs.IsSdkAbleToAuthenticate())
                {
                    var confirmAuthenticationResult = await rewardsBgArgs.rewardsSdk.ConfirmAuthentication();
                    rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated = !confirmAuthenticationResult.HasError;
                    rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticatedErrorCode = confirmAuthenticationResult.ErrorCode;

                    // Called whether or not confirmation succeeded. On failure it only logs the
                    // status line, because it checks the flag again itself.
                    await StartRewardsForAuthenticatedUser(rewardsBgArgs, rewardsBgAuthenticationArgs).ConfigureAwait(false);
                }
                else
                {
                    LogAuthenticationLoginStatusError(rewardsBgArgs);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"RewardsBg: Exception in {nameof(UpdateAuthentication)} {e?.Message}");
            }

            return rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated;
        }

        /// <summary>
        /// Runs only when the flag is already set. The order matters: the geolocation status is
        /// reset before the listener starts, and the disabled events are set before the challenges
        /// rule book handles the login. It returns true only if all four steps finish; any
        /// exception is logged and gives false. Callers in this class ignore the return value.
        /// </summary>
        private static async Task<bool> StartRewardsForAuthenticatedUser(RewardsBgArgs rewardsBgArgs, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            if (rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
            {
                try
                {
                    rewardsBgArgs.rewardsSdkStatus.ResetGeolocationStatus();
                    rewardsBgAuthenticationArgs.rewardsGeolocationUtil.StartListening();
                    await rewardsBgArgs.rewardsConfig.SetDisabledEvents().ConfigureAwait(false);
                    await rewardsBgAuthenticationArgs.rewardsChallengesRuleBook.HandleLogin().ConfigureAwait(false);
                    return true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"RewardsBg: Exception in {nameof(StartRewardsForAuthenticatedUser)} {e?.Message}");
                }
            }
            else
            {
                LogAuthenticationLoginStatusError(rewardsBgArgs);
            }

            return false;
        }

        /// <summary>
        /// Being async void, the caller cannot await it. Completion is reported instead through
        /// NotifyAuthenticationComplete, which runs after the token attempt whatever its outcome,
        /// inside the rewardsSdkLock callback.
        /// </summary>
        internal static async void HandleThirdPartyAuth(DateTime? dateOfBirth, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(async () =>
            {
                await AuthenticateUsingThirdPartyToken(dateOfBirth, rewardsBgArgs, rewardsBgAuthenticationArgs).ConfigureAwait(false);
                NotifyAuthenticationComplete(rewardsBgArgs, rewardsBgNotifyArgs);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns true at once if already authenticated. Otherwise it checks device eligibility,
        /// fetches a temporary token, hands it to the SDK and awaits the SDK callback. Every early
        /// exit returns the current flag, or false when no token is available.
        /// </summary>
        private static async Task<bool> AuthenticateUsingThirdPartyToken(DateTime? dateOfBirth, RewardsBgArgs rewardsBgArgs, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            try
            {
                if (rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
                {
                    OMENEventSource.Log.Info($"RewardsBg: {nameof(AuthenticateUsingThirdPartyToken)} when IsAuthenicated was already true");
                    return true;
                }
                else if (rewardsBgArgs.IsSdkAbleToAuthenticate())
                {
                    var authenticationStatus = rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus;
                    // Stored on the shared status so later code can see why sign-in stopped. If
                    // the cloud call throws, CanDeviceRegisterWithRewards returns the enum's
                    // default value.
                    authenticationStatus.DeviceRegistrationCheckErrorCode = await CanDeviceRegisterWithRewards().ConfigureAwait(false);

                    if (rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.DeviceRegistrationCheckErrorCode == RegisterDeviceStatus.Ok)
                    {
                        // The "as" cast gives null when the SDK object is not a RewardsSdkWrapper,
                        // and the null-conditional then passes a null application id.
                        var rewardsSdkWrapper = rewardsBgArgs.rewardsSdk as RewardsSdkWrapper;

                        var getThirdPartyTempTokenResult = await _omenCloudApi.GetThirdPartyTemporaryToken(rewardsSdkWrapper?.ApplicationId).ConfigureAwait(false);
                        // A null result or an empty token ends the attempt with false and leaves
                        // the authentication flag untouched.
                        if (getThirdPartyTempTokenResult == null || string.IsNullOrEmpty(getThirdPartyTempTokenResult.Token))
                        {
                            OMENEventSource.Log.Error($"RewardsBg: {nameof(AuthenticateUsingThirdPartyToken)} could not get TempToken for Auth");
                            return false;
                        }

                        // RunContinuationsAsynchronously keeps the code after the await from
                        // running inline on the SDK's callback thread. TrySetResult ignores a
                        // second callback instead of throwing.
                        var taskCompletionSource = new TaskCompletionSource<RewardsCallbackResult<bool>>(TaskCreationOptions.RunContinuationsAsynchronously);
                        rewardsBgArgs.rewardsSdk.ThirdPartyAuth(getThirdPartyTempTokenResult.Token, dateOfBirth, delegate (object _, RewardsCallbackResult<bool> thirdPartyAuthenticationResult)
                        {
                            taskCompletionSource.TrySetResult(thirdPartyAuthenticationResult);
                        });

                        var authenticationResult = await taskCompletionSource.Task.ConfigureAwait(false);
                        if (authenticationResult.Result)
                        {
                            rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated = true;
                            rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticatedErrorCode = 0;
                            // Only a supplied date of birth later than DateTime.MinValue writes
                            // the cloud mark. DoFullAuthenticationFlow passes null, so reusing an
                            // earlier authentication does not write it again.
                            if (dateOfBirth.HasValue && dateOfBirth > DateTime.MinValue)
                            {
                                await IXVEVO.Omen.RewardsCommonLib.Utilities.Utilities.MarkAlreadyAuthenticatedWithVersusInCloud().ConfigureAwait(false);
                            }

                            // The registration status returned here is discarded; only the
                            // eligibility check above gates the flow.
                            await RegisterDeviceWithRewards().ConfigureAwait(false);
                            await StartRewardsForAuthenticatedUser(rewardsBgArgs, rewardsBgAuthenticationArgs).ConfigureAwait(false);
                            // The flag was set to true just above, and
                            // StartRewardsForAuthenticatedUser does not change it, so this path
                            // returns true.
                            return rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated;
                        }

                        // Overwrites the earlier Ok with RewardsServiceFailed, so the shared
                        // status records that the SDK rejected the token.
                        rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.DeviceRegistrationCheckErrorCode = RegisterDeviceStatus.RewardsServiceFailed;
                        OMENEventSource.Log.Error($"RewardsBg: {nameof(AuthenticateUsingThirdPartyToken)} failed when using the TempToken for Auth with error code: {authenticationResult.ErrorCode}");

                        LogAuthenticationLoginStatusError(rewardsBgArgs);
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"RewardsBg: Exception in {nameof(AuthenticateUsingThirdPartyToken)} {e?.Message}");
            }

            // Reached when the SDK cannot authenticate, when the device is not eligible, after an
            // SDK rejection, or after an exception. Each of these returns whatever the flag holds
            // now.
            return rewardsBgArgs.rewardsSdkStatus.AuthenticationStatus.IsAuthenticated;
        }

        /// <summary>
        /// The string passed in tags the cloud call with its caller's class and method names. On an
        /// exception the enum's default value is returned.
        /// </summary>
        private static async Task<RegisterDeviceStatus> CanDeviceRegisterWithRewards()
        {
            var result = default(RegisterDeviceStatus);
            try
            {
                result = await _omenCloudApi.CanDeviceRegisterForRewards($"->{nameof(RewardsBgAuthenticationUtility)}:{nameof(CanDeviceRegisterWithRewards)}:").ConfigureAwait(false);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"->{nameof(RewardsBgAuthenticationUtility)}:{nameof(CanDeviceRegisterWithRewards)}: exception:" + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Same pattern as the eligibility check, but here the cloud call performs the
        /// registration.
        /// </summary>
        private static async Task<RegisterDeviceStatus> RegisterDeviceWithRewards()
        {
            var result = default(RegisterDeviceStatus);
            try
            {
                result = await _omenCloudApi.RegisterDeviceForRewards($"->{nameof(RewardsBgAuthenticationUtility)}:{nameof(RegisterDeviceWithRewards)}:").ConfigureAwait(false);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"->{nameof(RewardsBgAuthenticationUtility)}:{nameof(RegisterDeviceWithRewards)}: exception:" + e.Message);
            }

            return result;
        }

        /// <summary>
        /// The work runs through RunWithLock, and the returned task finishes when the SDK callback
        /// fires. It completes with false immediately if the SDK is not ready or the call throws.
        /// </summary>
        internal static Task<bool> StartPhoneVerification(string phoneNumber, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            return rewardsBgArgs.RunWithLock(() =>
            {
                var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                try
                {
                    if (rewardsBgArgs.IsSdkReady())
                    {
                        rewardsBgArgs.rewardsSdk.StartPhoneVerification(phoneNumber, delegate (object _, RewardsCallbackResult rewardsCallbackResult)
                        {
                            // The task result is set before the notification is sent, so awaiting
                            // callers are not held up by it.
                            taskCompletionSource.TrySetResult(!rewardsCallbackResult.HasError);
                            NotifyStartPhoneVerificationResult(rewardsCallbackResult, rewardsBgNotifyArgs);
                        });
                    }
                    else
                    {
                        taskCompletionSource.TrySetResult(false);
                    }
                }
                catch (Exception e)
                {
                    taskCompletionSource.TrySetResult(false);
                    OMENEventSource.Log.Error($"RewardsBg::{nameof(StartPhoneVerification)} - Exception: {e}");
                }

                return taskCompletionSource.Task;
            });
        }

        /// <summary>
        /// Same pattern as StartPhoneVerification, but it submits the received verification code
        /// and sends the verify-phone notification.
        /// </summary>
        internal static Task<bool> VerifyPhone(string verificationCode, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            return rewardsBgArgs.RunWithLock(() =>
            {
                var taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                try
                {
                    if (rewardsBgArgs.IsSdkReady())
                    {
                        rewardsBgArgs.rewardsSdk.VerifyPhone(verificationCode, delegate (object _, RewardsCallbackResult rewardsCallbackResult)
                        {
                            // A callback result without an error completes the task with true; the
                            // full callback result is passed on to the notification.
                            taskCompletionSource.TrySetResult(!rewardsCallbackResult.HasError);
                            NotifyVerifyPhoneResult(rewardsCallbackResult, rewardsBgNotifyArgs);
                        });
                    }
                    else
                    {
                        taskCompletionSource.TrySetResult(false);
                    }
                }
                catch (Exception e)
                {
                    taskCompletionSource.TrySetResult(false);
                    OMENEventSource.Log.Error($"RewardsBg::{nameof(VerifyPhone)} - Exception: {e}");
                }

                return taskCompletionSource.Task;
            });
        }
    }
}
