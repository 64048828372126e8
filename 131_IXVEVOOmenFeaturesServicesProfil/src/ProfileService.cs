/*
 * Runs the background side of game profiles, reacting to foreground app changes, login changes and
 * profile edits. On start it wires pipe commands, profile deletion and macro events, device
 * changes, network changes and login status to handlers. A worker task then migrates stored
 * profiles for the default user and the signed-in user, starts a cloud sync and subscribes to
 * foreground app changes. Each foreground change runs on one cancellable task that matches the new
 * app against every profile's app list, then switches the current profile or falls back to the
 * desktop profile. Deletions and macro edits are written with Unix-second timestamps to the
 * profile database, then synced to the cloud when internet is available. Migration progress is
 * kept in the command center settings as comma-separated user lists plus an integer flag.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameTracking;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudService;
using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Constants = IXVEVO.Omen.Core.Utilities.Constants;
using RegistryStorage = IXVEVO.Omen.Core.Common.Storage.RegistryStorage;

namespace IXVEVO.Omen.Features.Services.Profiles.Background
{
    /// <summary>
    /// Keeps the active profile in step with the foreground app and login state, and turns local
    /// profile edits into database records and cloud syncs.
    /// </summary>
    public class ProfileService
    {
        /// <summary>
        /// Guards the cancel-and-replace of _tsk and _tokenSource, so two foreground events
        /// arriving together cannot both keep a live token.
        /// </summary>
        private readonly object _fgAppHandlerLocker = new object();
        /// <summary>
        /// Retry limit for the login account read; a successful read sets the counter to this
        /// value.
        /// </summary>
        private readonly int _retryAttempts = 3;

        /// <summary>
        /// Most recent foreground-handling task; it is checked under the lock to decide whether its
        /// token must be cancelled.
        /// </summary>
        private Task _tsk;
        /// <summary>
        /// Source of the token for the current foreground task; a new one replaces it on every
        /// foreground change.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// The six process names below are never matched to a profile; each one is tested as a
        /// substring of the foreground app's full path.
        /// </summary>
        private static readonly string _occProcessName = Constants.FOREGROUND_APP_EXE_NAME;
        private static readonly string _olsProcessName = Constants.OLS_APP_EXE_NAME;
        private static readonly string _overlayProcessName = Constants.BACKGROUND_APP_OMEN_OVERLAY_EXE_NAME;
        private static readonly string _hpseuProcessName1 = Constants.HPSEU_APP_NAME_1;
        private static readonly string _hpseuProcessName2 = Constants.HPSEU_APP_NAME_2;
        private static readonly string _hpseuProcessName3 = Constants.HPSEU_APP_NAME_3;
        /// <summary>
        /// Stays null until the feature-toggled startup task creates it, which is why every handler
        /// calls it with the null-conditional operator; a logout replaces it with a fresh instance.
        /// </summary>
        private IProfileSync _profileSync;
        /// <summary>
        /// Subkey in the old registry storage; if it exists, old profiles may still need migrating.
        /// </summary>
        internal static readonly string _oomeProfileRoot = "OmenProfile";
        /// <summary>
        /// Integer flag in the command center settings; IsMigrationNeedForUser writes 1 when no old
        /// storage exists and treats any nonzero value as a reason to migrate.
        /// </summary>
        private static readonly string _migrationFlag = "IsProfileMigrated2";
        /// <summary>
        /// Comma-separated list of horizon IDs whose headset profiles are already merged, for
        /// example "h1, h2, ".
        /// </summary>
        internal static readonly string _headsetProfileMigratedForUsers = "HeadsetProfileMergedForUsers";
        /// <summary>
        /// Comma-separated list of WELVAVEL IDs whose profiles are already migrated, in the same
        /// "id, " format.
        /// </summary>
        internal static readonly string _profileMigratedForUsers = "ProfileMigratedForUsers2";
        /// <summary>
        /// Attempt counter for reading account info after login.
        /// </summary>
        private int _retryHandleLoginStateChanged;
        /// <summary>
        /// Process ID of the app whose profile was last applied; -1 means the desktop or default
        /// profile is active, or no process is recorded.
        /// </summary>
        private int _theCurrentProfilePID = -1;

        /// <summary>
        /// Wires all handlers and returns true straight away; the migration, sync and tracking
        /// setup run on background tasks that this method does not wait for.
        /// </summary>
        public bool Initial()
        {
            this.LogInfo("Profile BG Initial");

            // The pipe is set up before any other ProfileManager.Instance call in this method.
            ProfileManager.InitializePipe("IXVEVO.Omen.Features.Services.Profiles.Background", "IXVEVO.Omen.Background.ProfileFg");
            ProfileManager.Instance.InitializeActiveProfileHelper();
            ProfileManager.Instance.ListenCommand();
            ProfileManager.Instance.SubscribeProfileSyncEventFromBg(OnProfileSysnc);
            ProfileManager.Instance.SubscribeProfileChangedFromPipeCommand(OnProfileChangedFromUi);
            ProfileManager.Instance.SubscribeProfileDeletedEvent(OnProfileDeleted);
            ProfileManager.Instance.SubscribeSubkeyDeletedEvent(OnSubkeyDeleted);
            ProfileManager.Instance.SubscribeValueDeletedEvent(OnValueDeleted);
            ProfileManager.Instance.SubscribeMacroChangedEvent(OnMacroChanged);
            ProfileManager.Instance.SubscribeMacroDeletedEvent(OnMacroDeleted);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            // Removing the handler before adding it keeps one network subscription even if Initial
            // runs more than once.
            Core.Utilities.Networking.NetworkStateChanged -= Networking_NetworkStateChanged;
            Core.Utilities.Networking.NetworkStateChanged += Networking_NetworkStateChanged;
            // Any change to the published device ID content is treated as a login or logout,
            // handled by HandleLoginStatusChanged.
            DeviceIdPublisherStorage.Instance.RegisterContentChangedEvent(HandleLoginStatusChanged);
                      
            // All profile startup work in this task depends on the game-profiles feature toggle.
            Task.Run(() =>
            {

                if (FeatureToggle.Instance.ShouldEnableGameProfiles())
                {
                    this.LogInfo($"Profile BG Task Started");
                    // Backend error messages are routed into this service's error log; info
                    // messages are discarded.
                    LoggingUtility.LogErrorEvent += (o, s) => { this.LogError(s); };
                    LoggingUtility.LogInfoEvent += (o, s) => { };
                    var registryStorage = new RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally");
                    var occAuthProvider = new OCCAuthProvider();
                    var occCommonStore = new OCCCommonStore();
                    var omenCommandCenterRegistry =
                        new Core.Utilities.Settings.OmenCommandCenterSettingsProvider(new WindowsRegistryService());

                    CoreUtilitiesLogger.LogInfo("MigrateUserProfilesIfNeed Default profile ID");
                    // The default profile ID is passed as both the WELVAVEL and horizon ID so profiles
                    // stored before any login are migrated under the default user.
                    MigrateUserProfilesIfNeed(registryStorage, Profile.DefaultProfileId, Profile.DefaultProfileId, omenCommandCenterRegistry);

                    // The signed-in user's token is resolved to the two backend IDs; the horizon
                    // ID is also used for the headset merge.
                    if (!String.IsNullOrEmpty(occAuthProvider.UserId))
                    {
                        CoreUtilitiesLogger.LogInfo("Migrating the user Id " + occAuthProvider.UserId.ToString());
                        HttpRequestHelper.IdentifyWelvavelUserId(occAuthProvider.GetToken(), out string welvaVelUserID, out string horizonUserID);
                        MigrateUserProfilesIfNeed(registryStorage, welvaVelUserID, horizonUserID, omenCommandCenterRegistry);
                        MergeHeadSetProfileDuplicatesForUserIfNeeded(horizonUserID, omenCommandCenterRegistry);
                    }

                    // The sync object is created only after migration, so the startup sync sees
                    // the migrated profiles.
                    _profileSync = new ProfileSync();
                    // Runs without being awaited, so the login check below does not wait for the
                    // cloud sync.
                    Task.Run(async () =>
                    {
                        return await _profileSync?.SyncProfiles(ProfileSyncTrigger.BackgroundSyncOnStart);
                    });

                    // Toggles foreground tracking when the persistent profile changes; see
                    // HandlePersistentProfileUpdated.
                    ProfileManager.Instance.SubscribePersistentProfileChanged(HandlePersistentProfileUpdated);
                    // Foreground tracking is subscribed here only when already logged in;
                    // otherwise OnHandleLoginOrLogOut subscribes it after login.
                    if (LoginStatusPublisherStorage.Instance.GetLoginStatus())
                    {
                        this.LogInfo("ProfileService Initial login status: True");
                        HandleSubscribeAppTracking();
                    }
                    else 
                    {
                        this.LogInfo("ProfileService Initial login status: False");
                    }
                    this.LogInfo($"Profile BG Task Started Done");
                }

            }).ConfigureAwait(false);

            this.LogInfo("Profile BG Initial Done");


            // AddForegroundAppForTracking()
            Task.Run(async () => {
                // Add OCC's foreground monitor (watching for switching to game/desktop) for profile switching
                var occApp = new App
                {
                    FriendlyName = _occProcessName
                };
                // Tracking starts whether or not the feature toggle or login allows it; only the
                // HandleForgroundChanged subscription decides whether changes switch profiles.
                AppTrackingManager.Instance.AddAppForTracking(occApp);

                // Start tracking
                await AppTrackingManager.Instance.StartTracking();
            });

            return true;
        }

        /// <summary>
        /// Migrates old registry profiles for one user through the backend, then appends the
        /// WELVAVEL ID to the migrated list. For example, an empty list and user "u1" becomes "u1,
        /// ". Any exception is logged and swallowed. If the backend call throws, the ID is not
        /// recorded, so the next call migrates that user again.
        /// </summary>
        internal virtual void MigrateUserProfilesIfNeed(IStorage registryStorage, string welvaVelUserID,
           string horizonUserID,
           Core.Utilities.Settings.IOmenCommandCenterSettingsProvider omenCommandCenterRegistry)
        {
            try
            {
                this.LogInfo($"Migrating Profile for user WELVAVEL: {welvaVelUserID} horizonID: {horizonUserID}");
                // Both IDs are needed; the default-profile call passes the same ID twice to meet
                // this.
                if (String.IsNullOrEmpty(welvaVelUserID) || String.IsNullOrEmpty(horizonUserID))
                {
                    this.LogInfo("nothing to migrate");
                    return;
                }

                // NOTE - We don't set IsProfileMigrated2 on upgrade
                //            This allows for the scenario where OCC1.X upgrades to 1.Y, then 1.Y downgrades to 1.X, and then re-upgrades to 1.Y
                //            In this case we will remigrate 1.X profiles for this user into the 1.Y format again as it may contain
                //            new profiles from 1.X that didn't previously exist in the 1.Y version
                if (IsMigrationNeedForUser(omenCommandCenterRegistry, registryStorage, welvaVelUserID, horizonUserID))
                {
                    MigrateUsingBackend(welvaVelUserID, horizonUserID);

                    // The list is read again after migration and extended by one entry.
                    String migratedUsers = omenCommandCenterRegistry.GetStringValue(_profileMigratedForUsers, "");
                    this.LogInfo($"Migration should be complete, setting flag in registry");
                    migratedUsers += welvaVelUserID + ", ";
                    omenCommandCenterRegistry.SetStringValue(_profileMigratedForUsers, migratedUsers);
                }
            }
            catch (Exception e)
            {
                this.LogInfo($"Failed migrate user profile EX: {e.Message}");
            }
        }
    
        /// <summary>
        /// Merges duplicate headset profiles for a horizon ID once. The merged flag is written only
        /// after MergeHeadSetUsingBackend returns, so a failed merge is retried on a later call. An
        /// empty ID returns without logging a failure.
        /// </summary>
        internal virtual void MergeHeadSetProfileDuplicatesForUserIfNeeded(string horizonUserID,
            Core.Utilities.Settings.IOmenCommandCenterSettingsProvider omenCommandCenterRegistry)
        {
            try
            {
                this.LogInfo($"Migrating accHeadSet for user horizonID: {horizonUserID}");

                if (String.IsNullOrEmpty(horizonUserID))
                {
                    return;
                }

                // At startup this usually returns false when migration has just run, because
                // IsMigrationNeedForUser has already put this horizon ID on the merged list.
                if (IsHeadSetMigrationNeededForUser(omenCommandCenterRegistry, horizonUserID))
                {
                    MergeHeadSetUsingBackend(horizonUserID);
                    SetHeadsetProfileMergedFlagForUser(omenCommandCenterRegistry, horizonUserID);
                }
            }
            catch (Exception e)
            {
                this.LogInfo($"Failed to migrate user headset in profile EX: {e.Message}");
            }
        }

        /// <summary>
        /// Virtual seam over the backend migration, so a subclass can replace the real call.
        /// </summary>
        internal virtual void MigrateUsingBackend(string welvaVelUserID, string horizonUserID)
        {
            this.LogInfo("MigrateUsingBackend");
            ProfilesUtilities.MigrateSingleUserProfilesToProfilesBackend(welvaVelUserID, horizonUserID);
        }

        /// <summary>
        /// Virtual seam over the backend headset merge.
        /// </summary>
        internal virtual void MergeHeadSetUsingBackend(string horizonUserID)
        {
            this.LogInfo("MergeHeadSetUsingBackend");
            // The profile provider is built with both factory arguments null.
            ProfilesUtilities.MigrateCaseAccHeadsetIntoCaseAccHeadSet(horizonUserID, ProfileFactory.CreateProfileProvider(null, null));
        }

        /// <summary>
        /// Decides whether one user needs migration. Without the old profile root it writes flag 1
        /// and returns false. It returns false when the flag is 0 and the user is already listed.
        /// Otherwise it returns true: flag 0 with "u2" missing from "u1, " is true, and flag 1 is
        /// true even when the user is listed. On true it also marks the horizon ID as
        /// headset-merged.
        /// </summary>
        internal virtual bool IsMigrationNeedForUser(Core.Utilities.Settings.IOmenCommandCenterSettingsProvider omenCommandCenterRegistry, IStorage registryStorage, String welvaVelUserID, string horizonUserID)
        {
            this.LogInfo("IsMigrationNeedForUser");
            bool oldStorageExists = registryStorage.IsExist(_oomeProfileRoot, string.Empty);
            if (!oldStorageExists)
            {
                omenCommandCenterRegistry.SetIntegerValue(_migrationFlag, 1); // profile root is not even created yet
                this.LogInfo("migration not needed, no profiles");
                return false;
            }

            // if oldStorage != null, we need to migrate profiles
            var assetsFlag = omenCommandCenterRegistry.GetIntegerValue(_migrationFlag, 0);

            var migratedUsers = omenCommandCenterRegistry.GetStringValue(_profileMigratedForUsers, "");

            // The check is a plain substring search of the comma-separated list.
            if (assetsFlag == 0 && migratedUsers.Contains(welvaVelUserID))
            {
                this.LogInfo("migration not needed, already migrated");
                return false;
            }

            // set the horizonUserID merge flag too just in case that hasn't been ran before 
            // due to the previous decision only being based on IsProfileMigrated2
            SetHeadsetProfileMergedFlagForUser(omenCommandCenterRegistry, horizonUserID);

            return true;
        }

        /// <summary>
        /// Returns true unless the horizon ID appears as a substring of the headset merged list; an
        /// empty list always gives true.
        /// </summary>
        internal virtual bool IsHeadSetMigrationNeededForUser(Core.Utilities.Settings.IOmenCommandCenterSettingsProvider omenCommandCenterRegistry, string horizonUserID)
        {
            this.LogInfo("IsHeadSetMigrationNeededForUser");
            var migratedUsers = omenCommandCenterRegistry.GetStringValue(_headsetProfileMigratedForUsers, "");

            return !migratedUsers.Contains(horizonUserID);
        }


        /// <summary>
        /// Appends the horizon ID and ", " to the headset merged list, so an empty list plus "h1"
        /// gives "h1, " and that plus "h2" gives "h1, h2, ". It does not check for an existing
        /// entry.
        /// </summary>
        internal virtual void SetHeadsetProfileMergedFlagForUser(Core.Utilities.Settings.IOmenCommandCenterSettingsProvider omenCommandCenterRegistry, string horizonUserId)
        {
            this.LogInfo("SetHeadsetProfileMergedFlagForUser");

            var usersProfilesMerged = omenCommandCenterRegistry.GetStringValue(_headsetProfileMigratedForUsers, "");
            usersProfilesMerged = String.IsNullOrEmpty(usersProfilesMerged) ? horizonUserId + ", " : usersProfilesMerged + horizonUserId + ", ";
            omenCommandCenterRegistry.SetStringValue(_headsetProfileMigratedForUsers, usersProfilesMerged);
        }

        /// <summary>
        /// When connectivity changes and internet is reported available, starts a full sync without
        /// awaiting it; any exception thrown while starting it is swallowed.
        /// </summary>
        private void Networking_NetworkStateChanged(object sender, EventArgs e)
        {
            this.LogInfo($"Networking_NetworkStateChanged");
            try
            {
                if (Core.Utilities.Networking.IsInternetAvailable)
                {
                    _profileSync?.SyncProfiles();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logged in means the published device ID info is non-empty. The work moves to a pool
        /// thread so the storage callback returns quickly.
        /// </summary>
        private void HandleLoginStatusChanged()
        {
            var sharedData = DeviceIdPublisherStorage.Instance.ReadDeviceIdInfo();
            var isLoggedIn = !string.IsNullOrEmpty(sharedData);
            Task.Run(() =>
            {
                OnHandleLoginOrLogOut(isLoggedIn);
            });
        }

        /// <summary>
        /// Handles login or logout. It is async void, so its body catches and logs its own
        /// exceptions. Foreground tracking is unsubscribed first, so no profile switch happens
        /// while ProfileManager swaps between the default and user profiles. On logout tracking
        /// stays off until the next login.
        /// </summary>
        private async void OnHandleLoginOrLogOut(bool isLogin)
        {
            this.LogInfo("ProfileBg [ProfileService]: Handle logout or login.");
            try
            {
                this.LogInfo($"is logged in: {isLogin}");
                // Remove login status changed callback
                AppTrackingManager.Instance.Unsubscribe(HandleForgroundChanged);

                // if user is logging out then default profile is loaded but not save, as the default profile doesn't have accesstoken.
                // if user is logging in then default profile is replaced by profile, the expire token and accesstoken is added
                // and the profile is saved.
                await ProfileManager.Instance.OnLoginOrLogoutEvent(isLogin);

                if (isLogin)
                {
                    // register profile migration here, in case the appfile couldn't get the login info.
                    await Task.Run(() =>
                    {
                        this.LogInfo("_retryHandleLoginStateChanged reset to 0 try");
                        _retryHandleLoginStateChanged = 0;
                        do
                        {
                            try
                            {
                                // Unregistering first keeps at most one account-content
                                // registration, because the incomplete branch registers again.
                                AccountPublisherStorage.Instance.UnregisterContentChangedEvent(HandleLoginStatusChanged);
                                var accountInfo = AccountPublisherStorage.Instance.ReadAccountInfo();
                                this.LogInfo("LoginStatusChanged Logs after read account info");
                                // The account info is incomplete when either backend ID is still
                                // missing. The handler then waits for the account content to be
                                // written; that write calls HandleLoginStatusChanged again and
                                // restarts the whole login handling.
                                if (accountInfo is null ||
                                    String.IsNullOrEmpty(accountInfo.UserId) ||
                                    String.IsNullOrEmpty(accountInfo.HorizonUserId))
                                {
                                    this.LogInfo(
                                      "LoginStatusChanged UserID not loaded yet. Registering to wait until content is written to try again Enter.");
                                    AccountPublisherStorage.Instance.RegisterContentChangedEvent(HandleLoginStatusChanged);
                                    this.LogInfo(
                                      "LoginStatusChanged UserID not loaded yet. Registering to wait until content is written to try again Exit.");
                                    break;
                                }
                                else
                                {
                                    this.LogInfo("User logged in");
                                    // Setting the counter to the retry limit records a successful
                                    // read.
                                    _retryHandleLoginStateChanged = _retryAttempts;
                                    // Builds new registry and settings objects for the same paths
                                    // that Initial uses.
                                    MigrateUserProfilesIfNeed(new RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally"),
                                        accountInfo.UserId, accountInfo.HorizonUserId,
                                        new Core.Utilities.Settings.OmenCommandCenterSettingsProvider(new WindowsRegistryService()));
                                }
                            }
                            catch (Exception ex)
                            {
                                this.LogInfo("HandleLoginStatusChanged catch : retry : " + _retryHandleLoginStateChanged);
                                _retryHandleLoginStateChanged++;
                                this.LogError(ex.Message.ToString());
                            }
                        } while (_retryHandleLoginStateChanged < 0 && _retryHandleLoginStateChanged <= _retryAttempts);
                    });

                    // if login are completed, then sync profiles
                    this.LogInfo("about to sync profiles from cloud");
                    // Cloud sync runs after migration, so migrated profiles are included.
                    await _profileSync?.SyncProfiles();

                    // Add login status changed callback
                    HandleSubscribeAppTracking();
                }
                else
                {
                    // if logged out then reset profileSync, so it has to merge at next LogInEvent
                    _profileSync = new ProfileSync();
                }
            }
            catch (Exception e)
            {
                this.LogError("ProfileService:OnHandleLoginOrLogOut; " + e.Message);
            }
        }

        /// <summary>
        /// In manual profile mode the foreground handler is removed so the chosen profile stays;
        /// otherwise it is added.
        /// </summary>
        private void HandleSubscribeAppTracking()
        {
            this.LogInfo("HandleSubscribeAppTracking");
            if (ProfileManager.Instance.IsManualProfileMode())
            {
                AppTrackingManager.Instance.Unsubscribe(HandleForgroundChanged);
                this.LogInfo("ProfileService: Profile Manual mode ON, unregister app monitor callback");
            }
            else
            {
                AppTrackingManager.Instance.Subscribe(HandleForgroundChanged);
                this.LogInfo("ProfileService: Profile Manual mode OFF, register app monitor callback");
            }
        }

        /// <summary>
        /// Forwards a sync request that arrives over the pipe with its trigger and data; null
        /// parameters are ignored and the sync is not awaited.
        /// </summary>
        private void OnProfileSysnc(ProfileSyncParams profileSyncParams)
        {
            this.LogInfo("OnProfileSysnc");

            if (profileSyncParams != null)
            {
                _profileSync?.SyncProfiles(profileSyncParams.Tigger, profileSyncParams.Data);
            }
        }

        /// <summary>
        /// Acts only when cloud sync is enabled. Online, it deletes the profile in the cloud and
        /// removes the local database entry, found through the profile's storage subkey path.
        /// Offline, it records a deletion marker keyed by profile ID instead.
        /// </summary>
        private void OnProfileDeleted(string profileId)
        {
            this.LogInfo($"OnProfileDeleted for profileId: {profileId}");
            IGameProfileStore gameProfileStore = new GameProfileStore();
            // Get the path of the profile and mark it as deleted in the database
            if (gameProfileStore.IsCloudSyncEnabled)
            {
                if(Core.Utilities.Networking.IsInternetAvailable)
                {
                    // Sync the profile deletion with the cloud
                    var profileCloudApi = new ProfileCloudApi(new OCCAuthProvider(), new OCCCommonStore());
                    // The path is resolved before the cloud call and used for the local database
                    // delete.
                    var path = ProfileStorageUtility.GetSubKeyInProfile(profileId);
                    profileCloudApi.DeleteProfile(profileId);
                                        
                    // Delete the profile from the database
                    ProfileDataRepository.Instance.DeleteProfile(path);                
                }
                else
                {
                    ProfileDataRepository.Instance.MarkAsDeleted(new ProfileEntry { ID = profileId });
                }
            }
        }

        /// <summary>
        /// Marks a deleted storage subkey and everything under it with the current Unix time. When
        /// online it passes "path;timestamp" to the sync, for example "P\\Key;1234", and does not
        /// await it.
        /// </summary>
        private void OnSubkeyDeleted(string path)
        {
            var gameProfileStore = new GameProfileStore();
            // Mark subkey and all subkeys and values as deleted
            if (gameProfileStore.IsCloudSyncEnabled)
            {
                var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                ProfileDataRepository.Instance.MarkAsDeleted(new ProfileEntry { ID = path, Timestamp = timestamp });

                // Sync the key deletion with the cloud
                if (Core.Utilities.Networking.IsInternetAvailable)
                {
                    Task.Run(async () =>
                    {
                        await _profileSync?.SyncProfiles(ProfileSyncTrigger.SubkeyDeleted, $"{path};{timestamp}");
                    });
                }
            }
        }

        /// <summary>
        /// Marks one deleted value as deleted. Its ID joins the feature and the value key with
        /// Path.Combine, so "Lighting" and "Color" give "Lighting\\Color" on Windows. The same
        /// timestamp is passed both in the entry and as the separate argument.
        /// </summary>
        private void OnValueDeleted(string feature, string valueKey)
        {
            CoreUtilitiesLogger.LogInfo("OnValueDeleted ");
            IGameProfileStore gameProfileStore = new GameProfileStore();
            if (gameProfileStore.IsCloudSyncEnabled)
            {
                long utcTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                ProfileDataRepository.Instance.MarkValueAsDeleted(new ProfileEntry { ID = Path.Combine(feature, valueKey), Timestamp = utcTimestamp }, utcTimestamp);
                if (Core.Utilities.Networking.IsInternetAvailable)
                {
                    Task.Run(async () =>
                    {
                        await _profileSync?.SyncProfiles(ProfileSyncTrigger.SubValueChanged);
                    });
                }
            }
        }

        /// <summary>
        /// A changed macro is first marked deleted at the feature level, then its path and values
        /// are written back with the same timestamp. The stored entries therefore reflect the
        /// macro's current values. The sync starts on the calling thread without being awaited.
        /// </summary>
        private void OnMacroChanged(string macroPath)
        {
            IGameProfileStore gameProfileStore = new GameProfileStore();
            if (gameProfileStore.IsCloudSyncEnabled)
            {
                long utcTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                ProfileDataRepository.Instance.MarkFeatureAsDeleted(new ProfileEntry { ID = macroPath, Timestamp = utcTimestamp }, utcTimestamp);
                WriteTimestampsToDb(macroPath, utcTimestamp, true);
                if (Core.Utilities.Networking.IsInternetAvailable)
                {
                    _profileSync?.SyncProfiles(ProfileSyncTrigger.MacroChanged);
                }
            }
        }

        /// <summary>
        /// The deletion marker is written even when offline. When online, the cloud delete runs on
        /// a pool thread, followed by a macro sync.
        /// </summary>
        private void OnMacroDeleted(string macroPath)
        {
            IGameProfileStore gameProfileStore = new GameProfileStore();
            // Get the path of the manager and mark it as deleted in the database
            if (gameProfileStore.IsCloudSyncEnabled)
            {
                long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                ProfileDataRepository.Instance.MarkFeatureAsDeleted(new ProfileEntry { ID = macroPath, Timestamp = timestamp }, timestamp);
                if (Core.Utilities.Networking.IsInternetAvailable)
                {
                    Task.Run(async () =>
                    {
                        // The profile ID is the text before the first backslash, so
                        // "abc\\Macros\\m1" gives "abc". A path without a backslash sends nothing
                        // to the cloud.
                        int separator = macroPath.IndexOf('\\');
                        if (separator >= 0)
                        {
                            string profileId = macroPath.Substring(0, separator);
                            // Sync the manager deletion with the cloud
                            var profileCloudApi = new ProfileCloudApi(new OCCAuthProvider(), new OCCCommonStore());
                            await profileCloudApi.DeleteProfileFeature("Macros", profileId, macroPath, timestamp);
                            await _profileSync?.SyncProfiles(ProfileSyncTrigger.MacroChanged);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Adds a database entry for the path and one for each value name under it, such as
        /// "path\\v1" and "path\\v2", all with the same timestamp. When the flag is false it does
        /// nothing.
        /// </summary>
        internal virtual void WriteTimestampsToDb(string path, long timestamp, bool isCloudSyncEnabled)
        {
            if (isCloudSyncEnabled)
            {
                ProfileDataRepository.Instance.AddProfileEntry(path, timestamp);
                // If the profile is an Macros, also add its subkeys.
                var localProfileStorage = ProfileFactory.CreateCloudProfileStorage(String.Empty);
                var subkeys = localProfileStorage.GetValueNames(path);
                foreach (string subkey in subkeys)
                {
                    ProfileDataRepository.Instance.AddProfileEntry(Path.Combine(path, subkey), timestamp);
                }
            }
        }

        /// <summary>
        /// Handles one foreground change. Under the lock it cancels the previous task if that task
        /// is still running and creates a fresh token. A newer event therefore makes the older task
        /// stop at its next token check. The log block is best effort, and any exception in it is
        /// caught.
        /// </summary>
        private void HandleForgroundChanged(object sender, ForegroundProcessChangedEventArgs fgApp)
        {
            //single thread wait for app switching
            //If cpu load, then cancel the 2nd waiting task.
            //Whenever queue up, just waiting.
            //get token to handle task cancellation
            CancellationToken token;
            lock (_fgAppHandlerLocker)
            {
                if (_tsk != null && !_tsk.IsCompleted && _tokenSource != null)
                {
                    _tokenSource.Cancel();
                }

                _tokenSource = new CancellationTokenSource();
                token = _tokenSource.Token;
            }



            try
            {
                StringBuilder s = new StringBuilder();
                s.AppendLine($"ProfileBg [ProfileService] HandleForgroundChanged - 0");
                s.AppendLine($"-- new app null?  : {fgApp.New == null}");
                if (fgApp.New != null)
                {
                    s.AppendLine($"           path : {fgApp.New.FullpathFile}");
                    if (fgApp.New.AppBeingTrack != null)
                        s.AppendLine($"           app : {fgApp.New.AppBeingTrack.GameProcessName}");
                }
                s.AppendLine($"-- last app null? : {fgApp.Last == null}");
                if (fgApp.Last != null)
                {
                    s.AppendLine($"    path : {fgApp.Last.FullpathFile}   pid {fgApp.Last.ProcessId}");
                    try
                    {
                        // GetProcessById throws when the process no longer exists; the catch turns
                        // that into a log line.
                        var process = Process.GetProcessById(fgApp.Last.ProcessId);
                        s.AppendLine($"    last process : {fgApp.Last.FullpathFile}   is alive !!!");
                    }
                    catch
                    {
                        s.AppendLine($"    last process : {fgApp.Last.FullpathFile}   not exist !!!");
                    }

                    if (fgApp.Last.AppBeingTrack != null)
                        s.AppendLine($"           app : {fgApp.Last.AppBeingTrack.GameProcessName}");
                }
                this.LogInfo(s.ToString());

            }
            catch (Exception e)
            {
                this.LogError(e.ToString());
            }

            // The token is also passed to Task.Run, so a task cancelled before it starts never
            // runs.
            _tsk = Task.Run(() =>
            {
                if (token.IsCancellationRequested) return;

                List<String> OmenHPVisionProcessNameList = new List<String>();
                OmenHPVisionProcessNameList.Add(_occProcessName);
                OmenHPVisionProcessNameList.Add(_olsProcessName);
                OmenHPVisionProcessNameList.Add(_overlayProcessName);
                OmenHPVisionProcessNameList.Add(_hpseuProcessName1);
                OmenHPVisionProcessNameList.Add(_hpseuProcessName2);
                OmenHPVisionProcessNameList.Add(_hpseuProcessName3);

                //Not to Track  Handle
                if (fgApp.New.AppBeingTrack == null)
                {
                    bool goNextMatch = false;
                    bool epnFlow = false;

                    foreach (String app in OmenHPVisionProcessNameList)
                    {
                        if (fgApp.New.FullpathFile.Contains(app))
                        {
                            this.LogInfo("ProfileBg [ProfileService] HandleForgroundChanged - 1 " + fgApp.New.FullpathFile + " Excluded app is brought to foreground!");
                            goNextMatch = true;
                            break;
                        }
                    }

                    if (!token.IsCancellationRequested)
                    {
                        if (!goNextMatch) //current is not an Exclu, HPVision Progress
                        {
                            // Set Default profile if no profile key match
                            _theCurrentProfilePID = -1;
                            SwitchToProfile(GetProfileById(ProfileManager.Instance.DesktopProfileId));
                        }
                        else
                        {
                            if (_theCurrentProfilePID > 0)
                            {
                                bool fine = TheProfileProcessAlive();
                                this.LogInfo($"ProfileBg [{nameof(ProfileService)}] {nameof(HandleForgroundChanged)} - 1.3 the last process represent profile is exist?? {fine}");
                                if (!fine)
                                {
                                    this.LogInfo($"ProfileBg [ProfileService] HandleForgroundChanged - 1.4 current focusing on the App Not To Track, so switch to Default.");
                                    _theCurrentProfilePID = -1;
                                    SwitchToProfile(GetProfileById(ProfileManager.Instance.DesktopProfileId));
                                }
                            }
                            else
                            {
                                // This continues to the exclusion loop below, which returns for
                                // the same excluded path, so the profile is left unchanged.
                                this.LogInfo($"ProfileBg [ProfileService] HandleForgroundChanged - 1.5 no record of the last profile pid, go to next step for check.");
                                epnFlow = true;
                            }
                        }
                    }

                    if (!epnFlow)
                    {
                        this.LogInfo($"ProfileBg [ProfileService] HandleForgroundChanged - 1.6 returns.");
                        return;
                    }
                }

                // Each later step checks the token again so a newer foreground event takes over.
                if (token.IsCancellationRequested) return;

                // For tracked apps the match key is the friendly name, not the path.
                string appFriendlyName = fgApp.New.AppBeingTrack?.FriendlyName;

                //Not to Track  Handle, this is for Exclusive (since me current win10 will recall the previous app, which cause the profile back to original, so restore history)
                foreach (String app in OmenHPVisionProcessNameList)
                {
                    if (fgApp.New.FullpathFile.Contains(app))
                    {
                        this.LogInfo($"ProfileBg [ProfileService] HandleForgroundChanged - 2 " + fgApp.New.FullpathFile + " Excluded app is brought to foreground! return");
                        return;
                    }
                }

                this.LogInfo($"ProfileBg [ProfileService] HandleForgroundChanged - 3 " + appFriendlyName + " is brought to foreground!");

                if (token.IsCancellationRequested) return;

                // A matched profile also records the game's process ID, so a later excluded window
                // can check whether the game is still running.
                IProfile profile = MatchProfile(appFriendlyName);

                if (profile != null)
                {
                    // Switch profile if match is made
                    if (!token.IsCancellationRequested)
                    {
                        _theCurrentProfilePID = fgApp.New.ProcessId;
                        SwitchToProfile(profile, appFriendlyName);
                    }
                }
                else
                {
                    // Set Default profile if no profile key match
                    if (!token.IsCancellationRequested)
                    {
                        _theCurrentProfilePID = -1;
                        SwitchToProfile(GetProfileById(ProfileManager.Instance.DesktopProfileId));
                    }
                }
            }, token);
        }

        /// <summary>
        /// Returns true when a process with the stored ID can be found. GetProcessById throws when
        /// no such process exists, and that case returns false.
        /// </summary>
        private bool TheProfileProcessAlive()
        {
            bool res = false;

            try
            {
                var process = Process.GetProcessById(_theCurrentProfilePID);
                res = true;
                this.LogInfo($"ProfileBg [{nameof(ProfileService)}] {nameof(HandleForgroundChanged)} - 1.1 PID {_theCurrentProfilePID} is exist");
            }
            catch (Exception e)
            {
                this.LogInfo($"ProfileBg [{nameof(ProfileService)}] {nameof(HandleForgroundChanged)} - 1.2 PID {_theCurrentProfilePID} not exist {e.ToString()}");
            }

            return res;
        }

        /// <summary>
        /// Foreground tracking is on only when logged in and the persistent profile is not active;
        /// in every other case the handler is unsubscribed.
        /// </summary>
        private void HandlePersistentProfileUpdated(bool active)
        {
            this.LogInfo("ProfileBg [ProfileService]: Handle persistent profile updated event: " + active);
            this.LogInfo($"ProfileBg manual???                   " + active);
            this.LogInfo($"ProfileBg PersistentProfile???        NULL????{ProfileManager.Instance.PersistentProfile == null}");
            this.LogInfo($"ProfileBg loginstatus                 {LoginStatusPublisherStorage.Instance.GetLoginStatus()}");
            if (!LoginStatusPublisherStorage.Instance.GetLoginStatus())
            {
                AppTrackingManager.Instance.Unsubscribe(HandleForgroundChanged);
                return;
            }
            if (active)
            {
                AppTrackingManager.Instance.Unsubscribe(HandleForgroundChanged);
            }
            else
            {
                AppTrackingManager.Instance.Subscribe(HandleForgroundChanged);
            }
        }

        /// <summary>
        /// Falls back to a newly created default profile when loading the ID returns null.
        /// </summary>
        private IProfile GetProfileById(string profileId)
        {
            return ProfileStorage.LoadProfile(profileId) ?? ProfileFactory.CreateDefaultProfile();
        }
        /// <summary>
        /// Returns a profile whose app list contains the name, or null. With fewer profiles than
        /// processors the search is sequential and returns the first match, for example 5 profiles
        /// on 8 processors. Otherwise it runs in parallel, and the profile returned is whichever
        /// match Interlocked.Exchange stores last.
        /// </summary>
        private IProfile MatchProfile(string appFriendlyName)
        {
            IProfile pMatched = null;
            var profiles = ProfileManager.Instance.GetAllProfiles();
            if (profiles.Count < Environment.ProcessorCount)
            {
                foreach (var profile in profiles)
                {
                    if (profile.AppList.Contains(appFriendlyName))
                    {
                        pMatched = profile;
                        break;
                    }
                }
            }
            else
            {
                Parallel.ForEach(profiles, p =>
                {
                    if (p.AppList.Contains(appFriendlyName))
                    {
                        Interlocked.Exchange(ref pMatched, p);
                    }
                });
            }

            return pMatched;
        }

        /// <summary>
        /// A profile picked in the UI is already current, so only the toast is shown; nothing
        /// switches here.
        /// </summary>
        private void OnProfileChangedFromUi()
        {
            this.LogInfo($"ProfileBg [ProfileService]: Profile is changed from a UI selection");

            IProfile currentProfile = ProfileManager.Instance.CurrentProfile;
            this.LogInfo($"ProfileBg [ProfileService]: currentProfile: {currentProfile.Id} Name: {currentProfile.Name}");

            ProfileToast.Show(currentProfile.Id, currentProfile.Name, currentProfile.IconPath);
        }
               
        /// <summary>
        /// Null profiles and the already-current profile are ignored, so repeated foreground events
        /// cause no extra server notice or toast. The current profile is set before the server is
        /// told.
        /// </summary>
        private void SwitchToProfile(IProfile profile, string gameName = "")
        {
            // If no profile found, profile will be null
            if (profile != null)
            {
                // Compare new profile with the current profile: if same then don't switch
                if (profile.Id != ProfileManager.Instance.CurrentProfile.Id)
                {
                    this.LogInfo($"ProfileBg [ProfileService]: Current profile is from [{ProfileManager.Instance.CurrentProfile.Name}] changed to [{profile.Name}]");
                    ProfileManager.Instance.CurrentProfile = profile;
                    ProfileManager.Instance.SendProfileChangedToServer();

                    this.LogInfo($"ProfileBg [ProfileService]: Requesting toast for profile {ProfileManager.Instance.CurrentProfile.Name}");

                    ProfileToast.Show(profile.Id, profile.Name, profile.IconPath);
                }
            }
        }

        /// <summary>
        /// Only connections start a sync, tagged with the device type name; disconnects do nothing.
        /// </summary>
        protected virtual void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            if (obj.IsConnected)
            {
                Task.Run(() => _profileSync?.SyncProfiles(ProfileSyncTrigger.DeviceConnected, obj.Type.ToString()));
            }
        }

        /// <summary>
        /// Releases nothing and removes no subscriptions; it always returns true.
        /// </summary>
        public bool Dispose()
        {
            return true;
        }
    }
}
