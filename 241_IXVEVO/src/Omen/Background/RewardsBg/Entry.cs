/*
 * Runs the background side of the rewards feature. Initial builds the shared argument objects and
 * then, on a background task, starts a secure pipe server and initializes the rewards SDK.
 * Messages from the pipe, MQTT and posted events all funnel into ReceiveMsgEvent, which dispatches
 * them on thread-pool tasks to static utility handlers that take the shared args. All work that
 * touches SDK state runs inside rewardsSdkLock so these operations don't interleave:
 * initialization, logout, network changes, login changes and geoposition refreshes. InitSdkHelper
 * is the central path, and logout tears the SDK down and immediately runs that path again. Dispose
 * unhooks the network event and releases the remaining resources under disposeLock.
 */
using IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook;
using IXVEVO.Omen.Background.RewardsBg.RewardsSdk;
using IXVEVO.Omen.Background.RewardsBg.Utilities;
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Mqtt.MqttDevice;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.Models;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.Utilities;
using IXVEVO.UnifiedLogin.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.RewardsBg
{
    /// <summary>
    /// Overrides Initial and Dispose of BaseEntry. The constructor hooks login-state changes before
    /// Initial has run, so those handlers can fire while the shared args are still null.
    /// </summary>
    public sealed class Entry : BaseEntry
    {
        /// <summary>
        /// Created inside Initial's background task while disposeLock is held, so it stays null
        /// until that task reaches the pipe step; Dispose reaches it through ?. for that reason.
        /// </summary>
        private PipeServer _pipePostEventsServer;

        /// <summary>
        /// Prefix for every log line from this class; the log helpers append the calling member
        /// name and an optional message after it.
        /// </summary>
        private static readonly string _logPrefix = "RewardsBg::Entry::";

        /// <summary>
        /// Fixed identifier handed to RewardsBgArgs alongside the DbCache; it is used as given.
        /// </summary>
        private const string CACHE_ID = "07BD7016-68B1-48D8-99B2-6F1499A91493";

        /// <summary>
        /// Shared state handed to every utility: SDK status, config, cache, the SDK instance and
        /// the SDK lock. It is null until Initial runs.
        /// </summary>
        private RewardsBgArgs _rewardsBgArgs;
        /// <summary>
        /// Holds the geolocation helper and challenge rule book. It is set only once Initial's
        /// background task holds the SDK lock, so handlers that reach into it without ?. assume
        /// that task has already run.
        /// </summary>
        private RewardsBgAuthenticationArgs _rewardsBgAuthenticationArgs = null;
        /// <summary>
        /// Created eagerly so Dispose and every disposed check have a lock object and a flag before
        /// Initial; RewardsBgArgs receives this same instance, so the utilities share the flag.
        /// </summary>
        private readonly RewardsBgDisposedArgs _rewardsBgDisposedArgs = new RewardsBgDisposedArgs();
        /// <summary>
        /// Notification state passed to the notify and handler utilities; ReceiveMsgEvent resets
        /// its pipe client when a Command_ResetPipe message arrives.
        /// </summary>
        private readonly RewardsBgNotifyArgs _rewardsBgNotifyArgs = new RewardsBgNotifyArgs();
     
        private readonly CryptUtil _cryptUtil = new CryptUtil();


        /// <summary>
        /// Calls the key method first, then subscribes to login-state changes. A change can
        /// therefore arrive before Initial has built the args, which OnUserLoggedIn checks for.
        /// </summary>
        public Entry()
        {
            _cryptUtil.GetDecrypt16bitKey();

            LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(() => OnLoginStateChanged());
        }

        /// <summary>
        /// Guarded by disposeLock and the isDisposed flag, so only the first call tears anything
        /// down and later calls just return true. The flag is set before teardown so InitSdkHelper
        /// and GetValidationEndpointHelper see it. CancelValidationEndpointToken takes disposeLock
        /// again; a C# lock is reentrant on the same thread, so this does not deadlock.
        /// </summary>
        public override bool Dispose()
        {
            lock (_rewardsBgDisposedArgs.disposeLock)
            {
                if (!_rewardsBgDisposedArgs.isDisposed)
                {
                    // Unhooked first so no further network changes reach
                    // Networking_NetworkStateChanged once teardown starts.
                    Networking.NetworkStateChanged -= Networking_NetworkStateChanged;

                    _rewardsBgDisposedArgs.isDisposed = true;

                    _rewardsBgAuthenticationArgs?.rewardsChallengesRuleBook?.Dispose();
                    _pipePostEventsServer?.Dispose();
                    // Cancels any GetValidationEndpoint call still in flight;
                    // GetValidationEndpointHelper then sees isDisposed after its await and returns
                    // false.
                    CancelValidationEndpointToken(_rewardsBgDisposedArgs);
                    _rewardsBgArgs?.cache?.Dispose();
                }

                // Returns true whether or not this call did the teardown.
                return true;
            }
        }
      
        #region Logging

        /// <summary>
        /// Builds prefix + caller name, adding " - message" only when the message is not blank. For
        /// example, LogInfo("x") called from Initial yields "RewardsBg::Entry::Initial - x".
        /// </summary>
        private static void LogInfo(string message = "", [CallerMemberName] string callerMemberName = "")
        {
            OMENEventSource.Log.Error
            (
                _logPrefix + callerMemberName + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message)
            );
        }

        /// <summary>
        /// Same format as LogInfo. Many callers pass nameof(...) explicitly, which replaces the
        /// CallerMemberName value.
        /// </summary>
        private static void LogError(string message = "", [CallerMemberName] string callerMemberName = "")
        {
            OMENEventSource.Log.Error
            (
                _logPrefix + callerMemberName + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message)
            );
        }

        /// <summary>
        /// Always writes the separator. With an empty message the text reads prefix + caller + " -
        /// Exception: " followed by the exception's full ToString, stack trace included.
        /// </summary>
        private static void LogException(Exception exception, string message = "", [CallerMemberName] string callerMemberName = "")
        {
            OMENEventSource.Log.Error
            (
                string.Format("{0}{1} - {2} Exception: {3}", 
                                _logPrefix, 
                                callerMemberName, 
                                string.IsNullOrWhiteSpace(message) ? string.Empty : message, 
                                exception.ToString())
            );
        }
        #endregion

        /// <summary>
        /// Builds the shared args synchronously and returns true straight away. Acquiring the SDK
        /// lock, starting the pipe server and initializing the SDK all happen on a background task
        /// that is not awaited, so a true result does not mean the SDK is ready.
        /// </summary>
        public override bool Initial()
        {
            // If DbCache construction throws, the failure is logged and the args receive a null
            // cache; Dispose uses ?. on the cache to cope with that.
            DbCache dbCache = null;
            try
            {
                dbCache = new DbCache();
            }
            catch(Exception ex)
            {
                LogException(ex, "DbCache Initialization");
            }

            // ReceiveMsgEvent is passed three times, so every message source the args wire up
            // lands in one dispatcher. The disposed args are shared so utilities see the same flag
            // and lock as this class.
            _rewardsBgArgs = new RewardsBgArgs
            (
                new RewardsSdkStatus(),
                GetRewardsConfig(),
                dbCache,
                CACHE_ID,
                ReceiveMsgEvent,
                ReceiveMsgEvent,
                ReceiveMsgEvent,
                _rewardsBgDisposedArgs
            );


            // Not awaited: Initial returns while this task may still be waiting for the SDK lock.
            Task.Run(async () =>
            {
                await _rewardsBgArgs.rewardsSdkLock.RunWithLockAsync
                (
                    async () =>
                    {
                        // Built inside the SDK lock, so other locked operations queued behind this
                        // one find the authentication args already set.
                        _rewardsBgAuthenticationArgs = new RewardsBgAuthenticationArgs
                        (
                            new RewardsGeolocationUtil(),
                            new RewardsChallengesRuleBook(_rewardsBgArgs)
                        );
                        // Both geolocation events are handed to thread-pool tasks by the two
                        // handlers further down.
                        _rewardsBgAuthenticationArgs.rewardsGeolocationUtil._reportRewardsUpdateLocation += RewardsGeolocationUtil_ReportRewardsUpdateLocation;
                        _rewardsBgAuthenticationArgs.rewardsGeolocationUtil._privacyLocationEnabled += RewardsGeolocationUtil_PrivacyLocationEnabled;

                        // Subscribed before the current state is read, so a change after the read
                        // still reaches the handler. The status flag seeds InitSdkHelper's
                        // internet check.
                        Networking.NetworkStateChanged += Networking_NetworkStateChanged;
                        _rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable = Networking.IsInternetAvailable;

                        // Initialize Rewards
                        lock (_rewardsBgDisposedArgs.disposeLock)
                        {
                            // Created under disposeLock so its assignment cannot interleave with
                            // Dispose reading the field. Incoming pipe messages are delivered to
                            // ReceiveMsgEvent.
                            _pipePostEventsServer = new SecurePipeServer
                            (
                                "IXVEVO.Omen.Background.RewardsBg",
                                ReceiveMsgEvent,
                                true,
                                new SerializerJson(PipeUtility.Setting),
                                3
                            );
                            _pipePostEventsServer?.StartServer();
                        }

                        // Init SDK without force, if user is logged in here it will cause authentication.
                        await InitSdkHelper(_rewardsBgArgs, _rewardsBgAuthenticationArgs).ConfigureAwait(false);
                    }
                );
            }).ConfigureAwait(false);

            return true;
        }


        /// <summary>
        /// Called by the login status storage on any content change. It reads the current status
        /// instead of receiving it: true goes to OnUserLoggedIn and false to OnUserLoggedOut. Both
        /// are async void and are not awaited here.
        /// </summary>
        private void OnLoginStateChanged()
        {
            bool isLoggedIn = LoginStatusPublisherStorage.Instance.GetLoginStatus();

            LogInfo("Login state changed : " + isLoggedIn, nameof(OnLoginStateChanged));

            if (isLoggedIn)
            {
                OnUserLoggedIn();
            }
            else
            {
                OnUserLoggedOut();
            }
        }

        /// <summary>
        /// A null value is ignored. Otherwise the privacy update runs on a thread-pool task so the
        /// geolocation helper's event raise returns immediately.
        /// </summary>
        private void RewardsGeolocationUtil_PrivacyLocationEnabled(bool? enabled)
        {
            if (enabled != null)
            {
                Task.Run
                (
                    () =>
                    {
                        RewardsBgLocationUtilities.HandleUpdateLocationPrivacyEnable(enabled, _rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                ).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Null locations are dropped. The task reads _rewardsBgAuthenticationArgs when it runs;
        /// that field is set by then, because this handler is subscribed only after the field is
        /// assigned in Initial.
        /// </summary>
        private void RewardsGeolocationUtil_ReportRewardsUpdateLocation(RewardsUpdateLocation location)
        {
            if (location != null)
            {
                Task.Run
                (
                    () =>
                    {
                        RewardsBgLocationUtilities.HandleUpdateLocation(location, _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs.rewardsGeolocationUtil);
                    }
                ).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Cancels, disposes and clears the token source under disposeLock; with no source set it
        /// does nothing. Dispose and GetValidationEndpointHelper call this while already holding
        /// the lock, and reentrancy makes that safe from deadlock. An exception is logged and not
        /// rethrown.
        /// </summary>
        void CancelValidationEndpointToken(RewardsBgDisposedArgs rewardsBgDisposedArgs)
        {
            lock (rewardsBgDisposedArgs.disposeLock)
            {
                try
                {
                    rewardsBgDisposedArgs.cts?.Cancel();
                    rewardsBgDisposedArgs.cts?.Dispose();
                    rewardsBgDisposedArgs.cts = null;
                }
                
                catch(Exception ex)
                {
                    LogException(ex);
                }
            }
        }

        /// <summary>
        /// Reads the device-model flags at the time Initial runs and passes them into the config.
        /// </summary>
        RewardsConfig GetRewardsConfig()
        {
            var isOmen = DeviceModel.IsOmen;
            var isPavilion = DeviceModel.IsPavilionGaming;

            return new RewardsConfig(isOmen, isPavilion);
        }

        /// <summary>
        /// Returns false when disposed or when the endpoint result reports cancellation. Otherwise
        /// it copies IsIPSufficient to the geolocation helper and returns true. Any earlier token
        /// source is cancelled and replaced first, so an older request still waiting is cancelled.
        /// The SDK call itself runs outside disposeLock so Dispose can take the lock and cancel it
        /// mid-flight.
        /// </summary>
        async Task<bool> GetValidationEndpointHelper
        (
            RewardsBgArgs rewardsBgArgs, RewardsGeolocationUtil rewardsGeolocationUtil
        )
        {
            // Kept in a local so the SDK call below uses this call's source rather than whatever
            // the shared field holds later.
            CancellationTokenSource cts;
            lock (rewardsBgArgs.rewardsBgDisposedArgs.disposeLock)
            {
                if (rewardsBgArgs.rewardsBgDisposedArgs.isDisposed)
                {
                    return false;
                }

                CancelValidationEndpointToken(rewardsBgArgs.rewardsBgDisposedArgs);

                cts = new CancellationTokenSource();
                rewardsBgArgs.rewardsBgDisposedArgs.cts = cts;
            }


            // The result is stored on the shared status before the checks below, so even a
            // cancelled result is left visible there.
            rewardsBgArgs.rewardsSdkStatus.ValidationEndpoint = await rewardsBgArgs.rewardsSdk.GetValidationEndpoint(cts.Token);

            lock (rewardsBgArgs.rewardsBgDisposedArgs.disposeLock)
            {
                // Checked again under the lock because Dispose, or a newer call, may have
                // cancelled the token during the await.
                if (rewardsBgArgs.rewardsBgDisposedArgs.isDisposed || rewardsBgArgs.rewardsSdkStatus.ValidationEndpoint.IsCancelled)
                {
                    return false;
                }

                rewardsGeolocationUtil.IsIPSufficient = rewardsBgArgs.rewardsSdkStatus.ValidationEndpoint.IsIPSufficient;
            }

            return true;
        }

        /// <summary>
        /// Used for Command_Init. It is async void, so the dispatcher returns before initialization
        /// runs. force stays false, so nothing happens once the SDK is already initialized.
        /// </summary>
        private async void HandleInitSdk(RewardsBgArgs rewardsBgArgs)
        {
            // Init SDK without force, if user is logged in here it will cause authentication.
            await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync
            (
                () => InitSdkHelper
                (
                    rewardsBgArgs,
                    _rewardsBgAuthenticationArgs
                )
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// A missing report flag becomes false. Logout is started but not awaited, so this returns
        /// before the logout finishes.
        /// </summary>
        private void HandleLogout(bool? report, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArg, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            Logout(report.GetValueOrDefault(), rewardsBgArgs, rewardsBgNotifyArg, rewardsBgAuthenticationArgs).ConfigureAwait(false);
        }

        /// <summary>
        /// Dispatches MQTT messages by function name, converting SendParameter to the type each
        /// handler needs; unknown names fall through. The device handlers are async and are waited
        /// on synchronously, which blocks only the thread-pool task that ReceiveMsgEvent runs this
        /// on.
        /// </summary>
        private void HandleMqttBgRevMsg(MqttBgRevMsg msg)
        {
            switch (msg.FuncType)
            {
                // The geolocation response payload arrives as a string.
                case nameof(IMqttDevice.RespondGeolocationForRewards):
                    {
                        RewardsBgLocationUtilities.HandleRespondGeolocationForRewards
                        (
                            msg.SendParameter.ConvertToObject<string>(),
                            _rewardsBgArgs,
                            _rewardsBgNotifyArgs,
                            _rewardsBgAuthenticationArgs.rewardsGeolocationUtil
                        );
                    }
                    break;

                case nameof(IMqttDevice.DeviceStateChangedToRewards):
                    {
                        RewardsBgDeviceStateChangeUtility.HandleDeviceStateChangedToRewards
                        (
                            msg.SendParameter.ConvertToObject<DeviceStateChangePayload>(),
                            _rewardsBgArgs,
                            _rewardsBgAuthenticationArgs.rewardsChallengesRuleBook
                        ).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    break;

                case nameof(IMqttDevice.NewDeviceRegisteredToRewards):
                    {
                        RewardsBgDeviceStateChangeUtility.HandleNewDeviceRegisteredToRewards
                        (
                            msg.SendParameter.ConvertToObject<CloudDeviceJson>(),
                            _rewardsBgArgs,
                            _rewardsBgAuthenticationArgs.rewardsChallengesRuleBook
                        ).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a mock when RewardsConstants.UseMock is set. Otherwise it fetches the init and
        /// part strings from config and returns null if either is null or empty. It then builds the
        /// wrapper with the configured event filters plus each supported process name. Callbacks
        /// are registered on whichever instance results. An exception is logged without a message
        /// and whatever was assigned so far is returned, which may be null or an instance without
        /// all callbacks.
        /// </summary>
        async Task<IRewardsSdk> InitRewardsSdkWrapper
        (
            RewardsConfig rewardsConfig
        )
        {
            IRewardsSdk rewardsSdk = null;
            try
            {
                if (RewardsConstants.UseMock)
                {
                    rewardsSdk = new RewardsSdkMock();
                }
                else
                {
                    // The server stack is set on the static wrapper before any config lookups.
                    RewardsSdkWrapper.ServerStack = new OCCCommonStore().CurrentStack;
                    await rewardsConfig.SetDisabledEvents().ConfigureAwait(false);
                    var init = await RewardsConfig.GetInitRewards().ConfigureAwait(false);
                    if (string.IsNullOrEmpty(init))
                    {
                        return null;
                    }
                    var part = await RewardsConfig.GetRewardsPart().ConfigureAwait(false);
                    if (string.IsNullOrEmpty(part))
                    {
                        return null;
                    }

                    // A set, so a name that appears both in the filters and among the processes is
                    // sent once.
                    HashSet<string> currentlySupportedEvents = new HashSet<string>();

                    // A failure while collecting names is logged, and the wrapper is still built
                    // with whatever had been collected.
                    try
                    {
                        foreach (var filter in rewardsConfig.CurrentlySupportedEvents)
                        {
                            currentlySupportedEvents.Add(filter);

                        }
                        foreach (RewardsConfigEvent rewardsConfigEvent in await rewardsConfig.GetSupportedEvents(false).ConfigureAwait(false))
                        {
                            foreach (var process in rewardsConfigEvent.Processes)
                            {
                                // The package name wins when present. For example, a process with
                                // an empty package name and executable "game.exe" contributes
                                // "game.exe".
                                currentlySupportedEvents.Add(string.IsNullOrEmpty(process.PackageName) ? process.ExecutableName : process.PackageName);
                            }
                        }
                    }
                    catch(Exception ex) 
                    {
                        LogException(ex);
                    }

                    rewardsSdk = new RewardsSdkWrapper
                    (
                        part,
                        init,
                        currentlySupportedEvents.ToArray(),
                        rewardsConfig
                    );
                }

                // These route SDK events back into this class: geoposition refresh, forced logout
                // on re-authentication, and challenge updates and wins.
                rewardsSdk.SetGeopositionCallback(RewardsSdkGeopositionCallback);
                rewardsSdk.SetReAuthenticateCallback(RewardsSdkReAuthenticateCallback);
                rewardsSdk.SetChallengesUpdatedCallback(RewardsSdkChallengesUpdatedCallback);
                rewardsSdk.SetChallengesWonCallback(RewardsSdkChallengesWonCallback);
            }

            catch (Exception)
            {
                LogError();
            }

            return rewardsSdk;
        }

        /// <summary>
        /// Steps run in order: dispose check, internet check, a skip if already initialized unless
        /// force is set, auth reset, a one-second delay, building the SDK and fetching the
        /// validation endpoint. Then come accepting agreements, setting the language and checking
        /// the SDK is current. IsSdkInitialized is set only when that check reports no error, and
        /// full authentication runs only for a current SDK. Every caller in this file holds
        /// rewardsSdkLock.
        /// </summary>
        async Task InitSdkHelper
        (
            RewardsBgArgs rewardsBgArgs,
            RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs,
            bool force = false
        )
        {
            try
            {
                if (rewardsBgArgs.rewardsBgDisposedArgs.isDisposed)
                {
                    LogError("RewardsBg: returning becuase we are Disposed in InitSdkHelper", nameof(InitSdkHelper));
                    return;
                }

                // Without internet it returns quietly; Networking_NetworkStateChanged calls back
                // in with force set once the connection returns.
                if (!rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable)
                {
                    LogInfo("RewardsBg: InitSdkHelper, Internet not available return", nameof(InitSdkHelper));
                    return;
                }

                // Only the network handler passes force, and it does so right after resetting the
                // status.
                if (!force && rewardsBgArgs.rewardsSdkStatus.IsSdkInitialized)
                {
                    LogInfo("RewardsBg: InitSdkHelper, SDK initialized return", nameof(InitSdkHelper));
                    return;
                }

                // This should have happend on PC logout, but just in case it did not happen, just do it here.
                await RewardsBgAuthenticationUtility.ResetAuthenticationIfUserIsNotLoggedIn().ConfigureAwait(false);

                // Let's give the system a second to settle down and make sure we are authenticated correctly
                await Task.Delay(1000).ConfigureAwait(false);

                // A null result is stored on the args before returning, so the previous SDK
                // reference is replaced as well.
                rewardsBgArgs.rewardsSdk = await InitRewardsSdkWrapper(rewardsBgArgs.rewardsConfig).ConfigureAwait(false);
                if (rewardsBgArgs.rewardsSdk == null)
                {
                    return;
                }

                // False means disposed or cancelled during the endpoint fetch; the SDK stays built
                // but not marked initialized.
                if (!await GetValidationEndpointHelper(rewardsBgArgs, rewardsBgAuthenticationArgs.rewardsGeolocationUtil).ConfigureAwait(false))
                {
                    LogError("RewardsBg: Returning becuase GetValidationEndpointHelper reports that we are Disposed in InitSdkHelper", nameof(InitSdkHelper));
                    return;
                }

                // Agreements are accepted on every initialization that gets this far, and the
                // status flag records it.
                rewardsBgArgs.rewardsSdk.AcceptAgreements();
                rewardsBgArgs.rewardsSdkStatus.HasAcceptedAgreements = true;
                RewardsBgUtilites.SetLanguage(rewardsBgArgs);
                RewardsCallbackResult<bool> rewardssdk = await rewardsBgArgs.rewardsSdk.IsSdkCurrent().ConfigureAwait(false);
                // Both the error flag and the current flag come from the same callback result.
                rewardsBgArgs.rewardsSdkStatus.HasError = rewardssdk.HasError;
                rewardsBgArgs.rewardsSdkStatus.IsSdkCurrent = rewardssdk.Result;

                if (rewardsBgArgs.rewardsSdkStatus.HasError)
                {
                    LogError("RewardsBg: HasError reported in InitSdkHelper", nameof(InitSdkHelper));
                    return;
                }
                rewardsBgArgs.rewardsSdkStatus.IsSdkInitialized = true;

                LogInfo("RewardsBg:InitSdkHelper, rewardssdkResult:" + rewardssdk.Result + ", rewardssdkHasError:" + rewardssdk.HasError + ", rewardsSdkInitialized:" + rewardsBgArgs.rewardsSdkStatus.IsSdkInitialized, nameof(InitSdkHelper));

                // An SDK that is not current stays marked initialized but is not authenticated.
                if (rewardsBgArgs.rewardsSdkStatus.IsSdkCurrent)
                {
                    await RewardsBgAuthenticationUtility.DoFullAuthenticationFlow(rewardsBgArgs, _rewardsBgAuthenticationArgs).ConfigureAwait(false);
                }
            }

            catch (Exception)
            {
                // Any exception marks HasError; IsSdkInitialized keeps whatever value it had.
                rewardsBgArgs.rewardsSdkStatus.HasError = true;
                LogError("RewardsBg: Exception in InitSdkHelper", nameof(InitSdkHelper));
            }
        }

        /// <summary>
        /// Runs LogoutHelper inside rewardsSdkLock so it does not overlap initialization. Any
        /// exception is logged and not rethrown, including one raised while reaching the lock
        /// through the args.
        /// </summary>
        async Task Logout(bool report, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArg, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            try
            {
               await rewardsBgArgs.rewardsSdkLock.RunWithLockAsync
               (
                   () => LogoutHelper
                   (
                        report, 
                        rewardsBgArgs, 
                        rewardsBgNotifyArg,
                        rewardsBgAuthenticationArgs
                   )
               ).ConfigureAwait(false);
            }

            catch
            {
                LogError("RewardsBg: Exception in Logout", nameof(Logout));
            }
        }

        /// <summary>
        /// Teardown runs only when an SDK exists: stop geolocation, clear the rule book and cached
        /// items, reset status, drop the SDK, then sign out of the wrapper. Re-initialization
        /// always follows, so the SDK is built again straight away. When report is true, the new
        /// status is pushed to clients afterwards.
        /// </summary>
        async Task LogoutHelper(bool report, RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArg, RewardsBgAuthenticationArgs rewardsBgAuthenticationArgs)
        {
            try
            {
                if (rewardsBgArgs?.rewardsSdkStatus == null)
                {
                    return;
                }

                // Do this even if RewardsSdk isn't initilized. 
                if (rewardsBgArgs.rewardsSdk != null)
                {
                    try
                    {
                        // If any step in this block throws, the remaining steps are skipped, but
                        // the re-initialization below still runs.
                        rewardsBgAuthenticationArgs.rewardsGeolocationUtil?.StopListening();
                        rewardsBgAuthenticationArgs.rewardsChallengesRuleBook?.HandleLogout();
                        RewardsBgPostEventsUtility.DeleteCacheItems(rewardsBgArgs);
                        rewardsBgArgs.rewardsSdkStatus?.Reset();
                        // The instance reference is cleared before the static wrapper logout is
                        // awaited.
                        rewardsBgArgs.rewardsSdk = null;
                        await RewardsSdkWrapper.LogoutHelper().ConfigureAwait(false);
                    }

                    catch (Exception ex)
                    {
                        LogError("RewardsBg: Exception in LogoutHelper: " + ex.Message, nameof(LogoutHelper));
                    }
                }

                // At Logout, we want to initialize the SDK next
                await InitSdkHelper
                (
                        rewardsBgArgs,
                        rewardsBgAuthenticationArgs
                ).ConfigureAwait(false);

                // The report is sent after re-initialization, so it reflects the rebuilt SDK
                // status.
                if (report)
                {
                    RewardsBgNotifyUtility.NotifyUpdateSdkStatus(rewardsBgArgs, rewardsBgNotifyArg);
                }
            }

            catch
            {
                LogError("RewardsBg: Exception in LogoutHelper", nameof(LogoutHelper));
            }
        }


        /// <summary>
        /// An async void event handler, so all of its work is inside try/catch. Under the SDK lock
        /// it updates the internet flag. A ready SDK gets a location refresh and app-tracking
        /// setup; otherwise, with internet up, the status is reset and a forced InitSdkHelper runs.
        /// For example, a drop then reconnect before init: the first call stores false and does
        /// nothing more, and the second stores true, resets and forces init.
        /// </summary>
        private async void Networking_NetworkStateChanged(object sender, EventArgs e)
        {
            try
            {
                LogInfo("RewardsBg:Networking_NetworkStateChanged, networkState:" + Networking.IsInternetAvailable, nameof(Networking_NetworkStateChanged));
                await _rewardsBgArgs.rewardsSdkLock.RunWithLockAsync(
                    () =>
                    {

                        _rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable = Networking.IsInternetAvailable;

                        if (RewardsBgSdkReadyUtility.IsSdkReady(_rewardsBgArgs))
                        {
                            RewardsBgLocationUtilities.RefreshLocation(_rewardsBgArgs, _rewardsBgAuthenticationArgs?.rewardsGeolocationUtil);
                            // The ?? turns a missing rule book into a completed task, so the lock
                            // helper always gets a Task to await.
                            return _rewardsBgAuthenticationArgs?.rewardsChallengesRuleBook?.Setup3rdPartyAppTracking() ?? Task.CompletedTask;
                        }

                        if (_rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable)
                        {
                            LogInfo("RewardsBg: Networking_NetworkStateChanged , back on internet reset status.", nameof(Networking_NetworkStateChanged));
                            _rewardsBgArgs.rewardsSdkStatus?.Reset();
                            return InitSdkHelper(_rewardsBgArgs, _rewardsBgAuthenticationArgs, true);
                        }

                        return Task.CompletedTask;
                    }
                ).ConfigureAwait(false);
            }
            catch
            {
                LogError("RewardsBg: Exception on Networking_NetworkStateChanged", nameof(Networking_NetworkStateChanged));
            }
        }

        /// <summary>
        /// Maps each pipe command name to its handler, converting SendParameter to that handler's
        /// parameter type; unknown names, Command_ResetPipe among them, are ignored. It runs on the
        /// thread-pool task from ReceiveMsgEvent, so the synchronous waits below block only that
        /// task.
        /// </summary>
        void ReceiveMsgCommand(RewardsRevMsg revMsg)
        {
            switch (revMsg.FuncType)
            {
                case nameof(RewardsFunc.Command_Init):
                    {
                        HandleInitSdk(_rewardsBgArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_Logout):
                    {
                        HandleLogout(revMsg.SendParameter.ConvertToObject<bool?>(), _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_GetSdkStatus):
                    {
                        RewardsBgUtilites.HandleGetSdkStatus(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;
                case nameof(RewardsFunc.Command_RefreshNetworkStatus):
                    {
                        Networking.ReEvalIsInternetAvailable();
                    }
                    break;

                case nameof(RewardsFunc.Command_PrivacyLocationEnabled):
                    {
                        RewardsBgLocationUtilities.HandleUpdateLocationPrivacyEnable(revMsg.SendParameter.ConvertToObject<bool?>(), _rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_UpdateLocation):
                    {
                        RewardsBgLocationUtilities.HandleUpdateLocation(revMsg.SendParameter.ConvertToObject<RewardsUpdateLocation>(), _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs.rewardsGeolocationUtil);
                    }
                    break;

                case nameof(RewardsFunc.Command_SkipLocation):
                    {
                        RewardsBgLocationUtilities.HandleSkipLocation(revMsg.SendParameter.ConvertToObject<bool?>(), _rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_RequestLocationFromMobile):
                    {
                        RewardsBgLocationUtilities.HandleRequestLocationFromMobile(_rewardsBgArgs, _rewardsBgAuthenticationArgs.rewardsGeolocationUtil);
                    }
                    break;

                case nameof(RewardsFunc.Command_SetLanguage):
                    {
                        RewardsBgUtilites.HandleSetLanguage(revMsg.SendParameter.ConvertToObject<string>(), _rewardsBgArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_RefreshAvailableChallenges):
                    {
                        RewardsBgChallengesUtility.HandleRefreshAvailableChallenges(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_RefreshActiveChallenges):
                    {
                        RewardsBgChallengesUtility.HandleRefreshActiveChallenges(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_RefreshHistoryChallenges):
                    {
                        RewardsBgChallengesUtility.HandleRefreshHistoryChallenges(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_JoinChallenge):
                    {
                        // Challenge and prize payloads are converted with PipeUtility.Serializer
                        // to reach their interface types; the other cases use the default
                        // conversion.
                        RewardsBgChallengesUtility.HandleJoinChallenge(revMsg.SendParameter.ConvertToObject<IRewardsChallenge>(PipeUtility.Serializer), _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs.rewardsChallengesRuleBook);
                    }
                    break;

                case nameof(RewardsFunc.Command_ResendPrizeEmail):
                    {
                        RewardsBgChallengesUtility.HandleResendPrizeEmail(revMsg.SendParameter.ConvertToObject<IRewardsPrize>(PipeUtility.Serializer), _rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_UpdateSupportedEvents):
                    {
                        RewardsBgChallengesUtility.HandleUpdateSupportedEvents(revMsg.SendParameter.ConvertToObject<string[]>(), _rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_EnableIntelligentOverclockingEvents):
                    {
                        // The ?. passes a null config to the handler if the args have not been
                        // built yet.
                        RewardsBgEnableEventsUtility.HandleEnableIntelligentOverclockingEvents(revMsg.SendParameter.ConvertToObject<bool?>(), _rewardsBgArgs?.rewardsConfig);
                    }
                    break;

                case nameof(RewardsFunc.Command_EnableReactorEvents):
                    {
                        RewardsBgEnableEventsUtility.HandleEnableReactorEvents(revMsg.SendParameter.ConvertToObject<bool?>(), _rewardsBgArgs?.rewardsConfig);
                    }
                    break;

                case nameof(RewardsFunc.Command_EnablePhotonEvents):
                    {
                        RewardsBgEnableEventsUtility.HandleEnablePhotonEvents(revMsg.SendParameter.ConvertToObject<bool?>(), _rewardsBgArgs?.rewardsConfig);
                    }
                    break;

                case nameof(RewardsFunc.Command_GetRewards360Report):
                    {
                        RewardsBg360Utility.HandleGetRewards360Report(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_ThirdPartyAuth):
                    {
                        RewardsBgAuthenticationUtility.HandleThirdPartyAuth(revMsg.SendParameter.ConvertToObject<DateTime?>(), _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_GetAvailableChallengesByPrize):
                    {
                        RewardsBgChallengesUtility.HandleGetAvailableChallengesByPrize(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_GetAvailablePrizesByChallenge):
                    {
                        RewardsBgChallengesUtility.HandleGetAvailablePrizesByChallenge(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                case nameof(RewardsFunc.Command_StartPhoneVerification):
                    {
                        RewardsBgAuthenticationUtility.StartPhoneVerification(revMsg.SendParameter.ConvertToObject<string>(), _rewardsBgArgs, _rewardsBgNotifyArgs).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    break;

                case nameof(RewardsFunc.Command_VerifyPhone):
                    {
                        RewardsBgAuthenticationUtility.VerifyPhone(revMsg.SendParameter.ConvertToObject<string>(), _rewardsBgArgs, _rewardsBgNotifyArgs).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    break;

                // Matched by a literal string rather than a RewardsFunc name.
                case "COMMAND_REFRESH_CHALLENGE_PRIZE":
                    {
                        RewardsBgChallengesUtility.RefreshChallengePrize(revMsg.SendParameter.ConvertToObject<IRewardsChallenge>(PipeUtility.Serializer), _rewardsBgArgs, _rewardsBgNotifyArgs);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The single entry point for pipe, MQTT and posted-event messages. Command_ResetPipe
        /// resets the pipe client synchronously on the caller's thread before anything is queued.
        /// Everything is then dispatched on a thread-pool task, where exceptions are swallowed
        /// without logging and unmatched message types are dropped.
        /// </summary>
        void ReceiveMsgEvent(object msg)
        {
            if (msg is RewardsRevMsg rewardsRevMsg && rewardsRevMsg.FuncType == nameof(RewardsFunc.Command_ResetPipe))
            {
                _rewardsBgNotifyArgs.ResetPipeClient();
            }

            Task.Run(
                () =>
                {
                    try
                    {
                        switch (msg)
                        {
                            case RewardsRevMsg revMsg:
                                ReceiveMsgCommand(revMsg);
                                break;

                            case MqttBgRevMsg mqttBgRevMsg:
                                HandleMqttBgRevMsg(mqttBgRevMsg);
                                break;

                            case RewardsPostEvent postMsg:
                                RewardsBgPostEventsUtility.PostEvent(postMsg, _rewardsBgArgs);
                                break;

                            case RewardsPostTimedEvent timedPostMsg:
                                RewardsBgPostEventsUtility.PostTimedEvent(timedPostMsg, _rewardsBgArgs);
                                break;
                        }
                    }

                    catch (Exception)
                    {
                    }
                }
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards updated challenges only when the result has no error and is non-null.
        /// </summary>
        void RewardsSdkChallengesUpdatedCallback(object sender, RewardsCallbackResult<List<IRewardsChallenge>> e)
        {
            try
            {
                if (!e.HasError && e.Result != null)
                {
                    RewardsBgNotifyUtility.NotifyChallengesUpdated(e, _rewardsBgNotifyArgs);
                }
            }

            catch
            {
                LogError("RewardsBg: Exception in RewardsSdkChallengesUpdatedCallback", nameof(RewardsSdkChallengesUpdatedCallback));
            }
        }

        /// <summary>
        /// Refreshes the active and history lists, then sends a toast for each challenge that
        /// ChallengeIsWon accepts. For example, three challenges with one won produce one toast
        /// after both refreshes.
        /// </summary>
        void RewardsSdkChallengesWonCallback(object sender, RewardsCallbackResult<List<IRewardsChallenge>> e)
        {
            try
            {
                if (!e.HasError && e.Result != null)
                {
                    RewardsBgChallengesUtility.HandleRefreshActiveChallenges(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    RewardsBgChallengesUtility.HandleRefreshHistoryChallenges(_rewardsBgArgs, _rewardsBgNotifyArgs);
                    foreach (var challenge in e.Result)
                    {
                        if (RewardsCommonLib.Utilities.Utilities.ChallengeIsWon(challenge))
                        {
                            RewardsCommonLib.Utilities.Utilities.SendToast(challenge);
                        }
                    }
                }
            }

            catch
            {
                LogError("RewardsBg: Exception in RewardsSdkChallengesWonCallback", nameof(RewardsSdkChallengesWonCallback));
            }
        }

        /// <summary>
        /// The refresh runs under the SDK lock so it cannot overlap initialization or logout.
        /// </summary>
        private async void RewardsSdkGeopositionCallback(object sender, EventArgs e)
        {
            await _rewardsBgArgs.rewardsSdkLock.RunWithLockAsync
            (
                () =>
                {
                    RewardsBgLocationUtilities.RefreshLocation(_rewardsBgArgs, _rewardsBgAuthenticationArgs.rewardsGeolocationUtil);
                    return Task.CompletedTask;
                }
            ).ConfigureAwait(false);
        }


        /// <summary>
        /// Sets IsReAuthenticateCalled, then starts a logout with reporting. The logout is not
        /// awaited, so control returns to the SDK at once.
        /// </summary>
        private void RewardsSdkReAuthenticateCallback(object sender, EventArgs e)
        {
            try
            {
                // It is always okay to call ReAuthenticate, even if we won't actually do it
                // I.E. even if Internet is not available,
                // The purpose is to set below boolean to 'true' and make sure we send one keep alive in MqttRewardsService
                _rewardsBgArgs.rewardsSdkStatus.IsReAuthenticateCalled = true;

                LogInfo("RewardsBg: ReAuthenticate called RewardsSdkReAuthenticateCallback, rewardsAuthenticated" + _rewardsBgArgs.rewardsSdkStatus.IsReAuthenticateCalled, nameof(RewardsSdkReAuthenticateCallback));

                // When Rewards Sdk is calling ReAuthenticate, it means we either don't have an IPv4 address or we AreServicesAvailable false
                // In either case, we should stop the Geolocation service and logout
                Logout(true, _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs).ConfigureAwait(false);
            }
            catch
            {
                LogInfo("RewardsBg: Exception in RewardsSdkReAuthenticateCallback", nameof(RewardsSdkReAuthenticateCallback));
            }
        }

        private async void OnUserLoggedIn()
        {
            // Before Initial has built the args there is nothing to do here. Initial's own SDK
            // setup authenticates a user who is already logged in.
            if (_rewardsBgArgs == null)
            {
                return;
            }

            await _rewardsBgArgs.rewardsSdkLock.RunWithLockAsync
            (
                async () =>
                {
                    try
                    {
                        if (!_rewardsBgArgs.rewardsSdkStatus.IsSdkInitialized)
                        {
                            await InitSdkHelper
                            (
                                _rewardsBgArgs,
                                _rewardsBgAuthenticationArgs
                            );
                        }
                        else if (RewardsBgSdkReadyUtility.IsSdkAbleToAuthenticate(_rewardsBgArgs))
                        {
                            await RewardsBgAuthenticationUtility.DoFullAuthenticationFlow
                            (
                                _rewardsBgArgs,
                                _rewardsBgAuthenticationArgs
                            );
                        }
                    }
                    catch (Exception)
                    {
                        RewardsBgAuthenticationUtility.LogAuthenticationLoginStatusError(_rewardsBgArgs, nameof(OnUserLoggedIn));
                    }
                }
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Logs out with report set to true, like the re-authenticate callback; Logout's own catch
        /// handles any failure.
        /// </summary>
        private async void OnUserLoggedOut()
        {
            await Logout(true, _rewardsBgArgs, _rewardsBgNotifyArgs, _rewardsBgAuthenticationArgs).ConfigureAwait(false);
        }
    }
}
