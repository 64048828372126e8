/*
 * Tracks three profiles (the current one, the one pinned for manual mode and the previous one) and
 * keeps a foreground and a background process in step over a named pipe. Setting CurrentProfile or
 * PersistentProfile stores state through the provider utility and publishes events. Depending on
 * this process's role, which IsForeground reads from the pipe server name passed to
 * InitializePipe, it then either sends a pipe command to the other process or writes the shared
 * active id through the active profile helper. Commands arriving through ListenCommand reach
 * HandleCommand, which turns them into property sets or event publications. Login and logout reset
 * the user id and fall back to default profiles. Before InitializePipe runs, IsForeground is null,
 * and every instance method that checks the role does nothing on the pipe side.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OccAuthProv = IXVEVO.Omen.Core.Utilities.OCCAuthProvider;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Manage current profile.
    /// </summary>
    public class ProfileManager : IProfileManager
    {
        /// <summary>
        /// Guards lazy resolution of the current and pinned profiles and the PersistentProfile
        /// setter. The same thread re-enters it when the CurrentProfile getter reads
        /// PersistentProfile and when the CurrentProfile setter calls SetProfileMode. A C# lock is
        /// reentrant for its owning thread, so these nested entries do not block.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Read only by the parameterless GetAllProfiles. The provider is built on the first Value
        /// access and is separate from the provider wrapped by _profileProviderUtility.
        /// </summary>
        private readonly Lazy<Ixvevo.Omen.SDKs.IProfileProvider> _profileProvider
            = new Lazy<Ixvevo.Omen.SDKs.IProfileProvider>(() =>
           {
               return ProfileFactory.CreateProfileProvider();
           });
        /// <summary>
        /// A caller can inject a utility. With null, one is built around a fresh provider. The
        /// constructor ends by resolving the user id and, through the log line, the current
        /// profile.
        /// </summary>
        internal ProfileManager(IProfileProviderUtility providerUtility = null)
        {
            // Creating any ProfileProvider that is specified in LCB.
            if (providerUtility == null)
            {
                providerUtility = new ProfileProviderUtility(ProfileFactory.CreateProfileProvider());
            }
            // After the main window renders, the handler re-reads the persisted pinned id and
            // assigns the pinned profile again.
            MainWindowContentRenderedEventHandler.EventHandler += MainWindowContentRenderedEventHandler_EventHandler;
            _profileProviderUtility = providerUtility;
            InitializeUserId();
            // Reading CurrentProfile here forces its lazy resolution, so construction already
            // loads the pinned or startup profile. It can also create the active profile helper
            // through GetStartupProfile.
            this.LogInfo($"Profile flow {nameof(ProfileManager)} Initialize login???{IsLogin}   {_userId} || {CurrentProfile?.Id}", ".ctor");
        }

        /// <summary>
        /// Assigning through the PersistentProfile setter marks the profile as manually selected,
        /// saves it when its id differs from the pinned one, and publishes. If CreateProfile yields
        /// null, the setter returns quietly when nothing is pinned and clears the persisted id
        /// otherwise.
        /// </summary>
        internal virtual void MainWindowContentRenderedEventHandler_EventHandler(object sender, EventArgs e)
        {
            this.LogInfo("ProfileManager, MainWindowContentRenderedEventHandler_EventHandler");
            var id = _profileProviderUtility.GetPersistentProfileId();
            PersistentProfile = _profileProviderUtility.CreateProfile(id);
        }

        /// <summary>
        /// Public and not readonly, so it can be assigned from outside. Instance then returns that
        /// object, and the static callbacks route to it as well.
        /// </summary>
        public static ProfileManager _instance;
        /// <summary>
        /// Every persistence step goes through this object: the persisted pinned id, the manual
        /// flag, the desktop profile id, and profile load and save.
        /// </summary>
        public IProfileProviderUtility _profileProviderUtility;
        /// <summary>
        /// Used only as the log category when the PersistentProfile getter lazily loads the pinned
        /// profile.
        /// </summary>
        public const string KeyOfPersistentProfile = "PersistentProfile";

        /// <summary>
        /// Filled lazily by the CurrentProfile getter. OnLoginOrLogoutEvent writes it directly,
        /// which skips the setter's publish and mode steps.
        /// </summary>
        internal IProfile _currentProfile;
        internal IProfile _lastProfile;
        /// <summary>
        /// Null means nothing is pinned, which corresponds to automatic mode. Setting it to a value
        /// means a manually selected profile stays in force.
        /// </summary>
        internal IProfile _persistentProfile = null;
        /// <summary>
        /// Constructed with OnActiveProfileChanged as its callback. UpdateActiveProfile writes
        /// through it only in the background process.
        /// </summary>
        internal IActiveProfileHelper _activeProfileHelper;
        /// <summary>
        /// Constructed with ProfileListChanged as its callback. UpdateProfileListChanged writes
        /// through it only in the foreground process.
        /// </summary>
        private ProfilesChangedHelper _profilesChangedHelper;

        private ProfileServer _server;
        /// <summary>
        /// Its value decides the process role: IsForeground compares it with a fixed name, and it
        /// stays null until InitializePipe runs.
        /// </summary>
        internal string _pipeServerName;
        /// <summary>
        /// Passed to ProfileClient when ListenCommand first creates the server.
        /// </summary>
        private string _pipeClientName;

        // Indicates whether profile is currently being applied
        private bool _active = false;
        /// <summary>
        /// Set to true at construction when a real user id is stored. OnLoginOrLogoutEvent flips
        /// it.
        /// </summary>
        private bool _isLogin = false;

        #region EventHandlers for processes

        /// <summary>
        /// The events are private, so subscribers go through the Subscribe and Unsubscribe methods.
        /// Most Publish methods queue each handler as its own thread-pool work item, so handlers
        /// run after Publish returns and in no fixed order.
        /// </summary>
        private event ProfileChangeHandler ProfileChangedEvent;

        private event ProfileListChangeHandler ProfileListChangedEvent;

        private event PersistentProfileChangeHandler PersistentProfileChangedEvent;

        private event ProfileChangeFromPipeCommandHandler ProfileChangedFromPipeCommandEvent;

        private event SyncProfileWithCloudHandler SyncProfileWithCloudEvent;

        private event ProfileImportedHandler ProfileImportedEvent;

        private event ProfileDeletedHanlder ProfileDeletedEvent;

        private event MacroChangedHandler MacroChangedEvent;

        private event MacroDeletedHandler MacroDeletedEvent;

        private event SubkeyDeletedHandler SubkeyDeletedEvent;

        private event ValueDeletedHandler ValueDeletedEvent;
        #endregion

        /// <summary>
        /// Indicates whether profile is currently being applied
        /// </summary>
        public bool IsOccActived
        {
            get => _active;
            set
            {
                // The field is stored before anything is sent, so the local value changes even
                // when no pipe is configured.
                _active = value;
                // Only the foreground forwards the flag. The receiving process handles
                // "OccActived" by writing _active directly rather than through this setter, so
                // nothing is echoed back.
                if (IsForeground() == true)
                {
                    SendOccActivedToServer(_active);
                }
            }
        }

        public bool IsLogin
        {
            get => _isLogin;
            set
            {
                _isLogin = value;
            }
        }

        #region UserId


        /// <summary>
        /// Holds the last profile id that IsProfileChange reported. It starts null, so the first
        /// read reports a change.
        /// </summary>
        private string _profileId { get; set; }
        private string _userId { get; set; }
        /// <summary>
        /// This getter has a side effect. It returns true once for each new current id and records
        /// that id. For example, with current "A" and a recorded null, the first read returns true
        /// and stores "A", and the next read returns false. It requires CurrentProfile to be
        /// non-null.
        /// </summary>
        public bool IsProfileChange
        {
            get
            {
                if (CurrentProfile.Id.Equals(_profileId))
                    return false;
                else
                {
                    _profileId = CurrentProfile.Id;
                    return true;
                }
            }
        }

        /// <summary>
        /// Like IsProfileChange, this getter reports true once per new user and records the value
        /// in _userId, the same field that InitializeUserId, GetAllProfiles and
        /// OnLoginOrLogoutEvent write.
        /// </summary>
        public bool IsUserChange
        {
            get
            {
                var currentUser = new OccAuthProv();
                // With no signed-in user id, the empty-GUID string stands in for "no user".
                // InitializeUserId and IsManualProfileMode compare against that same marker.
                var userId = Guid.Empty.ToString();
                if (!string.IsNullOrEmpty(currentUser.UserId))
                {
                    userId = currentUser.UserId;
                }

                if (userId.Equals(_userId))
                    return false;
                else
                {
                    _userId = userId;
                    return true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates the singleton on first access. The constructor already builds a utility, and the
        /// getter then replaces it with a second newly built one. Static callbacks such as
        /// OnActiveProfileChanged always act on this object.
        /// </summary>
        public static ProfileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProfileManager();
                    _instance._profileProviderUtility = new ProfileProviderUtility(ProfileFactory.CreateProfileProvider());
                }
                return _instance;
            }
        }

        /// <summary>
        /// After creating the helper, runs the change callback once, so this process adopts
        /// whatever active id is already shared without waiting for a change.
        /// </summary>
        public virtual void InitializeActiveProfileHelper()
        {
            //Connect to key for shared publisher
            _activeProfileHelper = new ActiveProfileHelper(OnActiveProfileChanged);
            this.LogInfo($"activeProfileHelper was initialized: {_activeProfileHelper == null}");
            OnActiveProfileChanged();
        }

        public virtual void InitializeProfileChangeHelper()
        {
            _profilesChangedHelper = new ProfilesChangedHelper(ProfileListChanged);
        }

        /// <summary>
        /// Sets IsLogin to true only when the stored id is non-empty and not the empty-GUID marker.
        /// It never sets IsLogin to false. An exception is logged and swallowed, leaving _userId as
        /// it was before the failing call.
        /// </summary>
        internal virtual void InitializeUserId()
        {
            this.LogInfo("Profile InitializeUserId(): profile manager instance init");
            try
            {
                _userId = ProfileStorageUtility.InitUserIdFromAuthData();
                if (!string.IsNullOrEmpty(_userId))
                {
                    if (_userId != Guid.Empty.ToString())
                    {
                        IsLogin = true;
                    }
                }
                else
                {
                    this.LogInfo($"Profile InitializeUserId(): get user id == string empty, error, should set it to default");
                }
            }
            catch (Exception ex)
            {
                this.LogInfo($"Roger InitializeUserId(): " + ex.ToString());
            }
            this.LogInfo($"Roger InitializeUserId(): " + _userId + "  Login = " + IsLogin.ToString());
        }
        /// <summary>
        /// Fetch&amp;Save the profile to be applied after logout.
        /// </summary>
        public IProfile PersistentProfile
        {
            // The getter loads lazily, and only while both the current and the pinned profiles are
            // unset and manual mode is on. That mode check can itself switch manual mode on when
            // no user is signed in. In automatic mode the getter returns null.
            get
            {
                lock (_lock)
                {
                    if (_currentProfile == null && _persistentProfile == null && IsManualProfileMode())
                    {
                        var persistentProfileId = _profileProviderUtility.GetPersistentProfileId();
                        this.LogInfo($"Initializing: PersistentProfile ID: " + persistentProfileId, KeyOfPersistentProfile);
                        // An empty persisted id leaves _persistentProfile null, so the next read
                        // with the same state tries the load again.
                        if (!string.IsNullOrEmpty(persistentProfileId))
                        {
                            _persistentProfile = _profileProviderUtility.CreateProfile(persistentProfileId);
                        }
                    }
                    return _persistentProfile;
                }
            }
            // Setting null when nothing is pinned is a no-op: nothing is sent or published.
            // Setting null otherwise clears the stored id. A non-null value is always marked as
            // manually selected. It is saved and written as the persisted id when nothing was
            // pinned yet or when a different profile was pinned.
            set
            {
                lock (_lock)
                {
                    if (_persistentProfile == null && value == null)
                        return;

                    if (value == null)
                    {
                        _profileProviderUtility.ClearPersistentProfile();
                    }
                    else
                    {
                        // Every non-null value is flagged as manually selected, even when it
                        // matches the pinned id and is not saved again.
                        value.IsManualSelected = true;
                        if (_persistentProfile == null || _persistentProfile.Id != value.Id)
                        {
                            // The profile is saved before the persisted id is pointed at it, so
                            // the id is written only after its profile has been stored.
                            _profileProviderUtility.SaveProfile(value, false);
                            _profileProviderUtility.UpdatePersistentProfile(value.Id);
                        }
                    }
                    _persistentProfile = value;
                    // Only the foreground notifies the other process. The background handles
                    // "PersistentProfileUpdated" by setting its own PersistentProfile, and because
                    // it is not the foreground, it sends nothing back.
                    if (IsForeground() == true)
                    {
                        SendPersistentProfileUpdatedToServer(IsManualProfileMode());
                    }
                    // This runs on every pass through the setter except the early return, and it
                    // runs while _lock is held.
                    PublishPersistentProfileChanged(IsManualProfileMode());
                }
            }
        }

        public IProfile CurrentProfile
        {
            get
            {
                // Double-checked initialisation: the unlocked test keeps the common read
                // lock-free, and the second test inside the lock stops two threads from both
                // resolving the profile.
                if (_currentProfile == null)
                {
                    lock (_lock)
                    {
                        if (_currentProfile == null)
                        {
                            this.LogInfo("[Profile flow] Current Profile == NULL");
                            if (PersistentProfile == null)
                            {
                                this.LogInfo("[Profile flow] Persistent Profile == NULL");
                            }
                            // The pinned profile wins. Without one, GetStartupProfile picks the
                            // shared active id, then the desktop id, then the default.
                            _currentProfile = PersistentProfile ?? GetStartupProfile();
                        }
                    }
                }
                return _currentProfile;
            }
            set
            {
                this.LogInfo("entering set CurrentProfile before locks");
                // The setter reads the field rather than the getter, so it never triggers lazy
                // resolution. When nothing was resolved yet, any assignment counts as a change.
                var hasChanges = _currentProfile == null;
                
                // A null value is replaced by the startup profile and always counts as a change.
                // LastProfile is not updated on this path.
                if (value == null)
                {
                    this.LogError("Trying to set current profile from " + _currentProfile?.Id + " to null, stacktrace is " + Environment.StackTrace);
                    _currentProfile = GetStartupProfile();
                    hasChanges = true;
                }
                else
                {
                    if (_currentProfile != null)
                    {
                        // A change means a different id or a different name. For example, with
                        // current {A, "X"}: the value {A, "Y"} counts as a change but leaves
                        // LastProfile alone, while {B, "X"} also moves the old profile into
                        // LastProfile.
                        hasChanges = (_currentProfile.Id != value?.Id) || (_currentProfile.Name != value?.Name);
                        this.LogInfo("CurrentProfile; iiiiid " + _currentProfile?.Id + " &&& name " + _currentProfile?.Name);
                        this.LogInfo("CurrentProfile <== Value ; iiiiid " + value?.Id + " &&& name " + value?.Name);
                        if (_currentProfile.Id != value.Id) { LastProfile = _currentProfile; }
                    }
                    // The field is replaced outside the lock. Only the follow-up steps below run
                    // under it.
                    _currentProfile = value;
                    this.LogInfo("CurrentProfile; set CurrentProfile " + _currentProfile?.Id + " &&& name " + _currentProfile?.Name);
                }
                // An unchanged profile returns before the lock, so no event fires, no mode is
                // re-applied and no active id is written.
                if (!hasChanges)
                {
                    this.LogInfo("CurrentProfile; set CurrentProfile " + _currentProfile?.Id + " " + _currentProfile?.Name + " has change == FALSE");
                    return;
                }
                lock (_lock)
                {
                    this.LogInfo("CurrentProfile; set CurrentProfile " + _currentProfile?.Id + " " + _currentProfile?.Name + " +++ LastProfile " + LastProfile?.Id + " " + LastProfile?.Name);
                    // Re-applies the current mode. In manual mode this pins the new current
                    // profile (saving it when its id differs from the pinned one); in automatic
                    // mode it clears the pin.
                    SetProfileMode(IsManualProfileMode());
                    PublishProfileChanged();
                    // Writes the shared active id in the background process only. Elsewhere this
                    // call does nothing.
                    UpdateActiveProfile(_currentProfile.Id);
                    // Requires the new profile to have a non-null AppList.
                    SetDesktopProfileMode(_currentProfile);
                }
            }
        }

        /// <summary>
        /// Holds the profile that was current before the last id change. The CurrentProfile setter
        /// writes it, and OnLoginOrLogoutEvent clears it.
        /// </summary>
        public IProfile LastProfile
        {
            get
            {
                this.LogInfo("LastProfile; get LastProfile " + _lastProfile?.Id + " " + _lastProfile?.Name);
                return _lastProfile;
            }
            set
            {
                if (value == null)
                {
                    _lastProfile = null;
                    this.LogInfo("Set LastProfile == NULL");
                    return;
                }

                // An assignment is skipped only when both the name and the id match the stored
                // profile. A match on one alone still replaces it.
                if (_lastProfile != null)
                {
                    if (_lastProfile.Name == value.Name)
                    {
                        if (_lastProfile.Id == value.Id)
                        {
                            this.LogInfo("LastProfile is equal; no need to set " + _lastProfile.Name + " " + _lastProfile.Id);
                            return;
                        }
                    }
                }
                _lastProfile = value;
                this.LogInfo("LastProfile; set LastProfile " + _lastProfile.Name + " " + _lastProfile.Id);
            }
        }

        /// <summary>
        /// The flag is written before the PersistentProfile setter runs, because that setter calls
        /// IsManualProfileMode to decide what to send and publish.
        /// </summary>
        public void SetProfileMode(bool isManualMode)
        {
            _profileProviderUtility.SetManualProfileMode(isManualMode);
            if (isManualMode)
            {
                // Reading CurrentProfile can resolve it lazily when the profile is not yet set.
                PersistentProfile = CurrentProfile;
            }
            else
            {
                PersistentProfile = null;
            }
        }

        /// <summary>
        /// A profile with no apps becomes the desktop profile. For example, AppList.Count == 0
        /// stores its id, and a count of 2 clears the desktop id to an empty string, so
        /// GetStartupProfile then falls back to the default.
        /// </summary>
        public void SetDesktopProfileMode(IProfile profile)
        {
            if (0 == profile.AppList.Count)
            {
                _profileProviderUtility.DesktopModeProfileId = profile.Id;
            }
            else
            {
                _profileProviderUtility.DesktopModeProfileId = string.Empty;
            }
        }

        /// <summary>
        /// When no user is signed in, meaning the stored id equals the empty-GUID marker, manual
        /// mode is forced on and written back. A signed-in user gets the stored flag unchanged.
        /// </summary>
        public bool IsManualProfileMode()
        {
            var manual = _profileProviderUtility.IsManualProfileMode();
            var loginStatus = ProfileStorageUtility.GetUserId();            
            if ((loginStatus).Equals(Guid.Empty.ToString()) && !manual)
            {
                manual = true;
                _profileProviderUtility.SetManualProfileMode(manual);
            }

            this.LogInfo($"IsManualProfileMode, profile manual mode = {manual.ToString()}    loginStatus = {IsLogin.ToString()}");
            return manual;
        }

        /// <summary>
        /// Loads the profile through the utility on every call. No copy is cached here.
        /// </summary>
        public IProfile GetProfileById(string profileId)
        {
            return _profileProviderUtility.LoadProfile(profileId);
        }

        public string DefaultProfileId => Profile.DefaultProfileId;

        /// <summary>
        /// Read by GetStartupProfile as the fallback when no shared active id exists.
        /// </summary>
        public string DesktopProfileId => _profileProviderUtility.DesktopModeProfileId;

        #region profile changed handlers

        /// <summary>
        /// Delegate combination does not remove duplicates, so a handler subscribed twice is queued
        /// twice on each publish.
        /// </summary>
        public void SubscribeProfileChanged(ProfileChangeHandler handler)
        {
            ProfileChangedEvent += handler;
        }

        public void SubscribeProfileListChanged(ProfileListChangeHandler handler)
        {
            ProfileListChangedEvent += handler;
        }

        public void SubscribeProfileChangedFromPipeCommand(ProfileChangeFromPipeCommandHandler handler)
        {
            ProfileChangedFromPipeCommandEvent += handler;
        }

        public void UnsubscribeProfileChanged(ProfileChangeHandler handler)
        {
            ProfileChangedEvent -= handler;
        }

        public void UnsubscribeProfileListChanged(ProfileListChangeHandler handler)
        {
            ProfileListChangedEvent -= handler;
        }

        /// <summary>
        /// The log line reads CurrentProfile, which can trigger its lazy resolution.
        /// </summary>
        public void PublishProfileChanged()
        {
            this.LogInfo($"PublishProfileChanged, current profile is {CurrentProfile.Name}   last profile is {LastProfile?.Id} {LastProfile?.Name}");
            if (ProfileChangedEvent != null)
            {
                foreach (var handler in ProfileChangedEvent.GetInvocationList())
                {
                    // DynamicInvoke(null) calls a handler with no arguments, so handlers of this
                    // event must take no parameters.
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(null));
                }
            }
        }

        /// <summary>
        /// List subscribers are queued first, and then ProfileChanged is published as well, so both
        /// sets of handlers run.
        /// </summary>
        public void PublishProfileListChanged()
        {
            if (ProfileListChangedEvent != null)
            {
                foreach (var handler in ProfileListChangedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(null));
                }
            }
            PublishProfileChanged();
        }
        #endregion profile changed handlers

        #region sync event handlers
        public void SubscribeProfileSyncEventFromBg(SyncProfileWithCloudHandler handler)
        {
            SyncProfileWithCloudEvent += handler;
        }

        public void UnsubscribeProfileSyncEventFromBg(SyncProfileWithCloudHandler handler)
        {
            SyncProfileWithCloudEvent -= handler;
        }

        public void PublishProfileSyncEvent(ProfileSyncParams args)
        {
            if (SyncProfileWithCloudEvent != null)
            {
                foreach (var handler in SyncProfileWithCloudEvent.GetInvocationList())
                {
                    // The same args object is passed to every handler on separate threads.
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(args));
                }
            }
        }
        #endregion sync event handlers

        #region profile import handlers
        public void SubscribeProfileImportedEvent(ProfileImportedHandler handler)
        {
            ProfileImportedEvent += handler;
        }

        public void UnsubscribeProfileImportedEvent(ProfileImportedHandler handler)
        {
            ProfileImportedEvent -= handler;
        }

        /// <summary>
        /// Queues each import handler with the imported profile id. Received from the pipe as
        /// "ProfileImport".
        /// </summary>
        public void PublishProfileImported(string profileId)
        {
            if (ProfileImportedEvent != null)
            {
                foreach (var handler in ProfileImportedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(profileId));
                }
            }
        }
        #endregion profile import handlers

        #region profile deleted handlers
        public void SubscribeProfileDeletedEvent(ProfileDeletedHanlder handler)
        {
            ProfileDeletedEvent += handler;
        }

        public void UnsubscribeProfileDeletedEvent(ProfileDeletedHanlder handler)
        {
            ProfileDeletedEvent -= handler;
        }

        /// <summary>
        /// Queues each deletion handler with the deleted id. HandleCommand calls it for
        /// "ProfileDeleted".
        /// </summary>
        public void PublishProfileDeleted(string profileId)
        {
            if (ProfileDeletedEvent != null)
            {
                foreach (var handler in ProfileDeletedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(profileId));
                }
            }
        }
        #endregion profile deleted handlers

        #region macro changed handlers
        public void SubscribeMacroChangedEvent(MacroChangedHandler handler)
        {
            MacroChangedEvent += handler;
        }

        public void UnsubscribeMacroChangedEvent(MacroChangedHandler handler)
        {
            MacroChangedEvent -= handler;
        }

        public void SubscribeMacroDeletedEvent(MacroDeletedHandler handler)
        {
            MacroDeletedEvent += handler;
        }

        public void UnsubscribeMacroDeletedEvent(MacroDeletedHandler handler)
        {
            MacroDeletedEvent -= handler;
        }

        /// <summary>
        /// Queues each macro handler with the path it was given. Received from the pipe as
        /// "MacroChanged".
        /// </summary>
        public void PublishMacroChanged(string macroPath)
        {
            if (MacroChangedEvent != null)
            {
                foreach (var handler in MacroChangedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(macroPath));
                }
            }
        }

        public void PublishMacroDeleted(string macroPath)
        {
            if (MacroDeletedEvent != null)
            {
                foreach (var handler in MacroDeletedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(macroPath));
                }
            }
        }
        #endregion macro changed handlers

        #region subkey deleted handlers
        public void SubscribeSubkeyDeletedEvent(SubkeyDeletedHandler handler)
        {
            SubkeyDeletedEvent += handler;
        }

        public void UnsubscribeSubkeyDeletedEvent(SubkeyDeletedHandler handler)
        {
            SubkeyDeletedEvent -= handler;
        }

        public void PublishSubkeyDeleted(string path)
        {
            if (SubkeyDeletedEvent != null)
            {
                foreach (var handler in SubkeyDeletedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(path));
                }
            }
        }
        #endregion subkey deleted handlers

        #region value deleted handlers
        public void SubscribeValueDeletedEvent(ValueDeletedHandler handler)
        {
            ValueDeletedEvent += handler;
        }

        public void UnsubscribeValueDeletedEvent(ValueDeletedHandler handler)
        {
            ValueDeletedEvent -= handler;
        }

        /// <summary>
        /// The path is parsed only when there are subscribers. Handlers receive just the feature id
        /// and the data name.
        /// </summary>
        public void PublishValueDeleted(string path)
        {
            if (ValueDeletedEvent != null)
            {
                var parts = ProfileStorageUtility.BreakProfilePathIntoComponents(path);
                // A path that cannot be parsed into components queues nothing.
                if (parts != null)
                {
                    var profileId = parts.profileId;
                    var moduleId = parts.moduleId;
                    var feature = parts.featureId;
                    var valueKey = parts.dataName;
                    foreach (var handler in ValueDeletedEvent.GetInvocationList())
                    {
                        ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(feature, valueKey));
                    }
                }
            }
        }
        #endregion value deleted handlers




        /// <summary>
        /// Raised after a profile switch driven by the other process or by the shared active id, so
        /// local listeners can react to a change they did not initiate.
        /// </summary>
        public void PublishProfileChangedFromPipeCommand()
        {
            this.LogInfo("PublishProfileChangedFromPipeCommand", nameof(PublishProfileChangedFromPipeCommand));
            if (ProfileChangedFromPipeCommandEvent != null)
            {
                foreach (var handler in ProfileChangedFromPipeCommandEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(state => handler.DynamicInvoke(null));
                }
            }
        }

        public void SubscribePersistentProfileChanged(PersistentProfileChangeHandler handler)
        {
            PersistentProfileChangedEvent += handler;
        }

        /// <summary>
        /// Unlike the other publishers, this one invokes its handlers synchronously on the caller's
        /// thread. From the PersistentProfile setter, that happens while _lock is held.
        /// </summary>
        public void PublishPersistentProfileChanged(bool active)
        {
            this.LogInfo($"{nameof(PublishPersistentProfileChanged)} {active} ", nameof(PublishPersistentProfileChanged));
            PersistentProfileChangedEvent?.Invoke(active);
        }

        public List<IProfile> GetAllProfiles()
        {
            return GetAllProfiles(_profileProvider.Value);
        }

        /// <summary>
        /// Refreshes _userId from storage before querying, so this call overwrites the id that
        /// IsUserChange compares against.
        /// </summary>
        public List<IProfile> GetAllProfiles(Ixvevo.Omen.SDKs.IProfileProvider profileProvider)
        {
            this.LogInfo("ProfileManager, GetAllProfiles");
            _userId = ProfileStorageUtility.GetUserId();
            // A null provider is replaced by a newly created one.
            profileProvider = profileProvider ?? ProfileFactory.CreateProfileProvider();
            // A null metadata result is treated as an empty list.
            var profileMetadataList = profileProvider.GetAllProfilesMetadata(_userId, ProfileFactory.DefaultProfileName) ??
                                      new List<Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures.IProfileMetadata>();

            var profileList = new List<IProfile>();
            // With no stored profiles, a default profile is created and serialized, and then
            // returned as the only entry.
            if (profileMetadataList.Count == 0)
            {
                this.LogInfo("ProfileManager, GetAllProfiles, profileMetadataList is empty, creating default");
                // Create default profile for the user
                IProfile defaultProfile = ProfileFactory.CreateDefaultProfile();
                // Add to list that was loaded from provider.
                defaultProfile.Serialize(true);

                profileList.Add(defaultProfile);
            }
            else
            {
                // Each metadata entry is wrapped in a Profile, in the order the provider returned
                // them.
                foreach (var item in profileMetadataList)
                {
                    profileList.Add(new Profile(item));
                }
            }
            return profileList;
        }

        public string GetUserId()
        {
            return ProfileStorageUtility.GetUserId();
        }

        /// <summary>
        /// Static and acting on Instance, so it creates the singleton if needed. The server name
        /// fixes the process role, so this must run before ListenCommand and before any
        /// role-dependent call.
        /// </summary>
        public static void InitializePipe(string server, string client)
        {
            OMENEventSource.Log.Info("InitializePipe");
            Instance._pipeServerName = server;
            Instance._pipeClientName = client;
        }

        /// <summary>
        /// The first call creates the server and starts the client with _pipeClientName.
        /// Subscribing and Listen run on every call, not only when the server is created.
        /// </summary>
        public void ListenCommand()
        {
            if (_server == null)
            {
                _server = new ProfileServer();
                ProfileClient.InitializeProfilePipeClient(_pipeClientName);
            }

            _server.Subscribe(HandleCommand);
            _server.Listen(_pipeServerName);
        }

        /// <summary>
        /// Disposes and clears the server, so a later ListenCommand builds a fresh server and
        /// starts the client again.
        /// </summary>
        public void UnlistenCommand()
        {
            if (_server == null) { return; }
            _server.Dispose();
            _server = null;
        }

        /// <summary>
        /// Switches the process between signed-in and signed-out state. It resets the user id, the
        /// persisted and shared active ids, and the current and pinned profiles, and then announces
        /// the new current profile.
        /// </summary>
        public async Task OnLoginOrLogoutEvent(bool isLogin = true)
        {
            // A repeated event for the state already held is ignored.
            if (IsLogin == isLogin)
            {
                this.LogInfo($"Profile flow {nameof(OnLoginOrLogoutEvent)} login?{IsLogin} ++user id {ProfileStorageUtility.GetUserId()}   IsLogin == isLogin!!!!!!!!!!!!!!");
                return;
            }
            this.LogInfo($"Profile flow {nameof(OnLoginOrLogoutEvent)} login?{IsLogin} ++user id {ProfileStorageUtility.GetUserId()}");
            IsLogin = isLogin;
            // On logout: clear the cached auth data, reset the stored user id to the default, and
            // point the persisted and shared active ids at the default profile.
            if (!isLogin)
            {
                CleanupAfterLogout();
                // put default id into AuthDataProvider's cache
                ProfileStorageUtility.UpdateUserIdToDefault();
                _userId = System.Guid.Empty.ToString();
                _profileProviderUtility.UpdatePersistentProfile(DefaultProfileId);
                UpdateActiveProfile(DefaultProfileId);
            }
            else
            {
                // run after login.
                ProfileStorageUtility.UpdateUserId();
                // After login, the refreshed stored id becomes the local _userId.
                _userId = ProfileStorageUtility.GetUserId();
                UpdateActiveProfile(DefaultProfileId);
            }
            this.LogInfo($"Profile flow {nameof(OnLoginOrLogoutEvent)} login?{IsLogin} ++user id {_userId} {ProfileStorageUtility.GetUserId()}");
            try
            {
                // After logout, a stored id that reads as the empty-GUID marker makes
                // IsManualProfileMode force manual mode on.
                bool isManual = IsManualProfileMode();
                this.LogInfo($"Profilep p  flow {nameof(OnLoginOrLogoutEvent)} login?{IsLogin} ++user id {ProfileStorageUtility.GetUserId()} ++manual {isManual}");
                // The field is assigned directly to skip the CurrentProfile setter's own publish
                // and mode steps. This method does the active id update and the publish itself
                // further down.
                if (isManual)
                {
                    // Reset CurrentProfile to DefaultProfile.
                    _currentProfile = ProfileFactory.CreateDefaultProfile();
                    this.LogInfo("OnLoginOrLogoutEvent; login with manual mode, CurrentProfile = " + CurrentProfile?.Name + " ");
                    // A second fresh default instance is pinned. The setter saves it and updates
                    // the persisted id only when the pinned id differs.
                    PersistentProfile = ProfileFactory.CreateDefaultProfile();
                    this.LogInfo("OnLoginOrLogoutEvent; login with manual mode, PersistentProfile = " + PersistentProfile?.Name);
                }
                else
                {
                    this.LogInfo("IsManualProfileMode is false");
                    // In automatic mode the default profile is loaded by id, and any pin is
                    // cleared next.
                    _currentProfile = GetProfileById(DefaultProfileId);
                    if (PersistentProfile != null)
                    {
                        this.LogInfo("IsManualProfileMode is false, PersistentProfile is not null");
                        PersistentProfile = null;
                    }
                }
                this.LogInfo("OnLoginOrLogoutEvent UpdateActiveProfile  id = " + CurrentProfile.Id);
                UpdateActiveProfile(CurrentProfile.Id);
                this.LogInfo($"Login: {isLogin}. CurrentProfile id is {CurrentProfile?.Id},  ||||  name {CurrentProfile?.Name}");

                // The previous profile is forgotten across a login boundary.
                LastProfile = null;
                // The background process also tells the foreground to adopt its current id. Either
                // process then publishes ProfileChanged on a thread-pool task.
                await Task.Run(() =>
                {
                    if (IsForeground() != null)
                    {
                        if (!IsForeground().Value)
                        {
                            this.LogInfo("OnLoginOrLogoutEvent background tell foreground the profile is change id = " + CurrentProfile.Id);
                            SendProfileChangedToServer("SwitchProfileToSyncWithBackround");
                        }
                    }
                    PublishProfileChanged();
                });
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(OnLoginOrLogoutEvent)}, exception getting persistent profile, {ex.Message}");
            }
            // Builds a multi-line summary of the resulting state for the log. It runs even when
            // the block above threw.
            var loginStatus = new StringBuilder();
            loginStatus.AppendLine($"||| Login/out " + isLogin.ToString() + " event with");
            loginStatus.AppendLine($"|||     UserId         :" + _userId);
            loginStatus.AppendLine($"|||     CurrentProfile :" + CurrentProfile?.Id + " " + CurrentProfile?.Name);
            loginStatus.AppendLine($"|||     LastProfile    :" + LastProfile?.Id + " " + LastProfile?.Name);
            loginStatus.AppendLine($"|||     PersistentProfile    :" + PersistentProfile?.Id + " " + PersistentProfile?.Name);
            loginStatus.AppendLine($"|||     Manual Mode    :{_profileProviderUtility?.IsManualProfileMode()}");
            loginStatus.AppendLine($"|||     ");
            loginStatus.AppendLine($"|||     Foreground??    :{IsForeground()}");
            this.LogInfo(loginStatus.ToString());
        }

        /// <summary>
        /// Clears any data that can be accessed after sign-out
        /// </summary>
        private void CleanupAfterLogout()
        {
            // A failure while clearing the auth cache is logged and does not stop the logout flow.
            try
            {
                this.LogInfo("Clear AuthorizationProvider cache");
                var authProvider = new OccAuthProv();
                authProvider.ClearData();
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Exception while clearing authorization provider data.");
            }
        }

        /// <summary>
        /// Only the foreground asks. The background answers by sending
        /// "SwitchProfileToSyncWithBackround" with its current id.
        /// </summary>
        public void SendRequestCurrentProfileToBg()
        {
            if (IsForeground() != null && IsForeground().Value)
            {
                this.LogInfo($"{nameof(SendRequestCurrentProfileToBg)}");
                ProfileClient.Send(new ProfileCmd
                {
                    Id = "RequestActiveProfile",
                    Parameter = string.Empty
                });
            }
        }

        /// <summary>
        /// Picks the command id from the process role and sends the current profile id with it.
        /// </summary>
        public void SendProfileChangedToServer(string commandId = "")
        {
            this.LogInfo($"{nameof(SendProfileChangedToServer)}");
            ProfileCmd args = new ProfileCmd();
            var isFg = IsForeground();
            // With no pipe configured, nothing is sent.
            if (isFg == null)
            {
                return;
            }
            else if ((bool)isFg)
            {
                // Foreground sends "ProfileChanged". In the background, an empty commandId gives
                // "AutoProfileSwitch" and any other value gives
                // "SwitchProfileToSyncWithBackround". The commandId's own text is never sent.
                args.Id = "ProfileChanged";
            }
            else if (string.IsNullOrEmpty(commandId))
            {
                args.Id = "AutoProfileSwitch";
            }
            else
            {
                args.Id = "SwitchProfileToSyncWithBackround";
            }
            // Reading CurrentProfile can resolve it lazily before it is sent.
            args.Parameter = CurrentProfile.Id;

            this.LogInfo($"{nameof(SendProfileChangedToServer)} is UI ?? {isFg.Value } profile id = {args.Parameter}");
            ProfileClient.Send(args);
        }

        /// <summary>
        /// The params travel as JSON, and CloudProfileSyncCommand deserializes them into the same
        /// type.
        /// </summary>
        public static void SendProfileSyncToBgServer(ProfileSyncParams syncParams)
        {
            OMENEventSource.Log.Info($"{nameof(SendProfileSyncToBgServer)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "ProfileSync",
                Parameter = JsonConvert.SerializeObject(syncParams)
            });
        }

        /// <summary>
        /// The receiving process republishes the id through PublishProfileImported.
        /// </summary>
        public static void SendProfileImportedToFg(string id)
        {
            OMENEventSource.Log.Info($"{nameof(SendProfileImportedToFg)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "ProfileImport",
                Parameter = id
            });
        }

        /// <summary>
        /// Runs only a local publish. Nothing goes over the pipe.
        /// </summary>
        public static void SendUpdateSettingsAfterImport()
        {
            Instance.PublishProfileChanged(); // This is done as a workaround to get MMI to pickup the new profile list.
        }
        /// <summary>
        /// Sends two commands in order. The receiver publishes the deletion first and then switches
        /// to newId through ChangeProfileFromPipeCommand.
        /// </summary>
        public static void SendProfileDeletedToBgServer(string id, string newId)
        {
            OMENEventSource.Log.Info($"{nameof(SendProfileDeletedToBgServer)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "ProfileDeleted",
                Parameter = id
            });
            ProfileClient.Send(new ProfileCmd
            {
                Id = "ProfileChanged",
                Parameter = newId
            });
        }

        /// <summary>
        /// Only syncParams.Data is sent, and the receiver passes it to PublishMacroChanged as the
        /// macro path.
        /// </summary>
        public static void SendMacroChangedToBgServer(ProfileSyncParams syncParams)
        {
            OMENEventSource.Log.Info($"{nameof(SendMacroChangedToBgServer)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "MacroChanged",
                Parameter = syncParams.Data
            });
        }

        /// <summary>
        /// Only syncParams.Data is sent, and the receiver passes it to PublishMacroDeleted as the
        /// macro path.
        /// </summary>
        public static void SendMacroDeletedToBgServer(ProfileSyncParams syncParams)
        {
            OMENEventSource.Log.Info($"{nameof(SendMacroDeletedToBgServer)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "MacroDeleted",
                Parameter = syncParams.Data
            });
        }
        /// <summary>
        /// The pair is sent as JSON, and UpdateTimestampCommand deserializes it into the same
        /// KeyValuePair type.
        /// </summary>
        public static void SendProfileTimestampDbUpdateToBg(string id, long timestamp)
        {
            OMENEventSource.Log.Info($"{nameof(SendProfileTimestampDbUpdateToBg)}, {id}, {timestamp}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "UpdateProfileTimestamp",
                Parameter = JsonConvert.SerializeObject(new KeyValuePair<string, long>(id, timestamp))
            });
        }

        /// <summary>
        /// Joins subkey and key with the platform path separator. On the receiving side,
        /// PublishValueDeleted splits the result back into components.
        /// </summary>
        public static void SendProfileValueDeletedToBg(string subkey, string key)
        {
            OMENEventSource.Log.Info($"{nameof(SendProfileValueDeletedToBg)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "ValueDeleted",
                Parameter = Path.Combine(subkey, key)
            });
        }

        /// <summary>
        /// Joins subkey and key with the platform path separator. The receiver passes the joined
        /// path unchanged to PublishSubkeyDeleted.
        /// </summary>
        public static void SendProfileSubkeyDeletedToBg(string subkey, string key)
        {
            OMENEventSource.Log.Info($"{nameof(SendProfileSubkeyDeletedToBg)}");
            ProfileClient.Send(new ProfileCmd
            {
                Id = "SubkeyDeleted",
                Parameter = Path.Combine(subkey, key)
            });
        }

        /// <summary>
        /// Releases only the pipe server. Event subscriptions and helpers are left as they are.
        /// </summary>
        public void Dispose()
        {
            _server?.Dispose();
        }

        #region private-privileged methods
        /// <summary>
        /// Only the background writes the shared active id. The helper must already exist, created
        /// by InitializeActiveProfileHelper or GetStartupProfile.
        /// </summary>
        private void UpdateActiveProfile(string id)
        {
            if (IsForeground() != null && !IsForeground().Value)
            {
                this.LogInfo($"{nameof(UpdateActiveProfile)}");
                _activeProfileHelper.SetActiveProfile(id);
            }
        }

        /// <summary>
        /// Only the foreground writes, using the current time as a change marker. A null helper
        /// makes the call do nothing.
        /// </summary>
        public void UpdateProfileListChanged()
        {
            if (IsForeground() != null && IsForeground().Value)
            {
                this.LogInfo($"{nameof(UpdateProfileListChanged)}");
                _profilesChangedHelper?.SetChangedProfile(DateTime.Now.ToString());
            }
        }

        /// <summary>
        /// Chooses the startup profile in order: the shared active id with surrounding quotes
        /// trimmed, then the desktop id, then the default id.
        /// </summary>
        private IProfile GetStartupProfile()
        {
            this.LogInfo($"{nameof(GetStartupProfile)}");
            // Creates the helper on demand, so the startup lookup works even before
            // InitializeActiveProfileHelper runs.
            if (_activeProfileHelper == null)
            {
                _activeProfileHelper = new ActiveProfileHelper(OnActiveProfileChanged);
            }
            string activeProfileId = _activeProfileHelper?.GetActiveProfile()?.Trim('"');
            this.LogInfo($"{nameof(GetStartupProfile)} _activeProfileHelper is NULL??? = {_activeProfileHelper == null}");
            this.LogInfo($"{nameof(GetStartupProfile)} activeProfileId = {activeProfileId}");
            if (string.IsNullOrEmpty(activeProfileId))
            {
                if (string.IsNullOrEmpty(DesktopProfileId))
                {
                    this.LogInfo($"{nameof(GetStartupProfile)} DesktopProfileId = null or empty,,,,use default profile");
                }
                else
                {
                    this.LogInfo($"{nameof(GetStartupProfile)} DesktopProfileId = {DesktopProfileId},,,, use it as startup profile");
                }
                // For example, no active id and a desktop id "D" gives "D". With neither set, the
                // default id is used.
                activeProfileId = string.IsNullOrEmpty(DesktopProfileId) ? DefaultProfileId : DesktopProfileId;
            }
            this.LogInfo($"{nameof(GetStartupProfile)} activeProfileId = {activeProfileId}");
            this.LogInfo($"{nameof(GetStartupProfile)} DesktopProfileId = {DesktopProfileId}");
            IProfile profileToGet;

            try
            {
                // The default id always yields a fresh default profile without a load.
                if (activeProfileId.Equals(DefaultProfileId))
                {
                    this.LogInfo($"{nameof(GetStartupProfile)} activeProfileId == DefaultProfileId");
                    profileToGet = ProfileFactory.CreateDefaultProfile();
                }
                else
                {
                    this.LogInfo($"{nameof(GetStartupProfile)} activeProfileId != DefaultProfileId");
                    this.LogInfo($"{nameof(GetStartupProfile)} activeProfileId = {activeProfileId}");
                    profileToGet = _profileProviderUtility.LoadProfile(activeProfileId);
                    // A load that returns null, or a load that throws, falls back to a fresh
                    // default profile, so the method returns a usable profile in every case.
                    if (profileToGet == null)
                    {
                        this.LogInfo($"{nameof(GetStartupProfile)} Get activeProfileId fail,,,,result is NULLLLL");
                        profileToGet = ProfileFactory.CreateDefaultProfile();
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ex.Message}, activeProfileId = {activeProfileId}");
                profileToGet = ProfileFactory.CreateDefaultProfile();
            }

            // The final log is wrapped so that a failure while logging cannot stop the profile
            // from being returned.
            try
            {
                this.LogInfo($"{nameof(GetStartupProfile)} return profile = {profileToGet.Name}   {profileToGet.Id}");
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(GetStartupProfile)} ERROR return profile = profileToGet?? {profileToGet == null}  {ex.ToString()}");
            }
            return profileToGet;
        }
        #endregion private-privileged methods
        #region priviate static event handlers


        /// <summary>
        /// Static callback, so it always acts on Instance. An exception, including one caused by a
        /// null id from the helper, is logged instead of propagating.
        /// </summary>
        private static void OnActiveProfileChanged()
        {
            try
            {
                OMENEventSource.Log.Info("OnActiveProfileChanged");
                var activeProfileId = Instance._activeProfileHelper?.GetActiveProfile().Trim('"');
                OMENEventSource.Log.Info("OnActiveProfileChanged: value = " + activeProfileId);
                if (!string.IsNullOrEmpty(activeProfileId))
                {
                    // Acts only when the shared id differs from the current one, so the shared id
                    // written by this process does not cause another switch.
                    if (Instance.CurrentProfile?.Id != activeProfileId)
                    {
                        // Assigning through the setter publishes ProfileChanged. The next two
                        // calls then tell the other process and the local pipe listeners.
                        Instance.CurrentProfile = Instance._profileProviderUtility.CreateProfile(activeProfileId);
                        Instance.SendProfileChangedToServer();      // send profile id to foreground.
                        Instance.PublishProfileChangedFromPipeCommand();    //will lead to mmi updating
                    }
                }
                else
                {
                    OMENEventSource.Log.Error("ProfileManager: shared-publisher active profile is equal to null");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"ProfileManager: error in setting shared-publisher active profile: {ex}");
            }
        }

        /// <summary>
        /// Static callback from the list helper, forwarding to Instance.
        /// </summary>
        private static void ProfileListChanged()
        {
            Instance.PublishProfileListChanged();
        }
        #endregion priviate static event handlers

        /// <summary>
        /// Returns null before InitializePipe runs, true when the server name matches the fixed
        /// foreground name, and false otherwise.
        /// </summary>
        private bool? IsForeground()
        {
            if (_pipeServerName == null)
            {
                return null;
            }

            return _pipeServerName.Equals("IXVEVO.Omen.Background.ProfileFg");
        }

        /// <summary>
        /// The flag travels as bool.ToString text ("True" or "False"), which the receiver reads
        /// back with bool.Parse.
        /// </summary>
        private void SendPersistentProfileUpdatedToServer(bool active)
        {
            ProfileClient.Send(new ProfileCmd
            {
                Id = "PersistentProfileUpdated",
                Parameter = active.ToString()
            });
        }

        /// <summary>
        /// The flag travels as bool.ToString text ("True" or "False"), which the receiver reads
        /// back with bool.Parse.
        /// </summary>
        private void SendOccActivedToServer(bool active)
        {
            ProfileClient.Send(new ProfileCmd
            {
                Id = "OccActived",
                Parameter = active.ToString()
            });
        }

        /// <summary>
        /// Dispatches each incoming command by its id. A null command and unknown ids are ignored.
        /// </summary>
        private void HandleCommand(ProfileCmd cmd)
        {
            if (cmd == null)
            {
                return;
            }
            this.LogInfo("Core.Common ProfileManager: receive command: " + cmd.ToJson());
            switch (cmd.Id)
            {
                case "PersistentProfileUpdated":
                    this.LogInfo("Core.Common [ProfileManager]: Background receive PersistentProfileUpdatedCommand event: " + cmd.Parameter);
                    // bool.Parse accepts "True" or "False" in any case, which matches what the
                    // sender produced with bool.ToString.
                    var isManual = bool.Parse(cmd.Parameter);
                    if (isManual)
                    {
                        // The sender has already written the persisted id, so re-reading it here
                        // gives the profile that was pinned there.
                        PersistentProfile = ProfileFactory.CreateProfile(_profileProviderUtility.GetPersistentProfileId());
                    }
                    else
                    {
                        PersistentProfile = null;
                    }
                    this.LogInfo("Profile Manual Mode Changes from UI, IsManual:: " + isManual.ToString() + " ");
                    this.LogInfo($"Profile Manual Mode Changes from UI, PersistentProfile === NULL  ????? {_persistentProfile == null} ");
                    this.LogInfo("Profile Manual Mode Changes from UI, PersistentProfile name  ????? " + _persistentProfile?.Name + " ");
                    this.LogInfo("Profile Manual Mode Changes from UI, PersistentProfile id  ????? " + _persistentProfile?.Id + " ");
                    // Subscribers also receive this event from the PersistentProfile setter,
                    // unless that setter returned early because both the old and new values were
                    // null.
                    PublishPersistentProfileChanged(isManual);
                    break;
                case "ProfileChanged":
                    this.LogInfo("Core.Common [ProfileManager]: Background receive ProfileChangedCommand event: " + cmd.Parameter);
                    //foreground already published profile changed(before appling profile)
                    //  only need to publish profile change in background.
                    ChangeProfileFromPipeCommand(cmd);
                    break;
                case "OccActived":
                    this.LogInfo("Core.Common [ProfileManager]: Background receive OccActivedCommand event: " + cmd.Parameter);
                    // Writes the field directly, skipping the setter that would send the flag
                    // back.
                    _active = bool.Parse(cmd.Parameter);
                    break;
                case "AutoProfileSwitch":
                    this.LogInfo("Core.Common [ProfileManager]: Foreground received AutoProfileSwitchCommand event: " + cmd.Parameter);
                    ChangeProfileFromPipeCommand(cmd);
                    break;
                case "SwitchProfileToSyncWithBackround":
                    this.LogInfo("Core.Common [ProfileManager]: Foreground received SwitchProfileToSncWithBackground event: " + cmd.Parameter);
                    ChangeProfileFromPipeCommand(cmd);
                    break;
                case "ProfileSync":
                    // Deserializes the JSON parameters and republishes them to sync subscribers.
                    CloudProfileSyncCommand(cmd);                   
                    break;
                case "ProfileImport":
                    PublishProfileImported(cmd.Parameter);
                    break;
                case "ProfileDeleted":
                    PublishProfileDeleted(cmd.Parameter);
                    break;
                case "MacroChanged":
                    PublishMacroChanged(cmd.Parameter);
                    break;
                case "MacroDeleted":
                    PublishMacroDeleted(cmd.Parameter);
                    break;
                case "SubkeyDeleted":
                    PublishSubkeyDeleted(cmd.Parameter);
                    break;
                case "ValueDeleted":
                    PublishValueDeleted(cmd.Parameter);
                    break;
                case "UpdateProfileTimestamp":
                    UpdateTimestampCommand(cmd);
                    break;
                case "RequestActiveProfile":
                    this.LogInfo("Background receives request active profile from foreground");
                    // Answers the foreground's request by sending this process's current id.
                    SendProfileChangedToServer("SwitchProfileToSyncWithBackround");
                    break;
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Builds the requested profile and makes it current through Instance, and then publishes
        /// the pipe-driven change locally.
        /// </summary>
        private void ChangeProfileFromPipeCommand(ProfileCmd cmd)
        {
            this.LogInfo($"ChangeProfileFromPipeCommand to " + cmd.Parameter);
            string profileID = cmd.Parameter;
            IProfile profileId;
            // The default id always gives a fresh default profile. Any other id is honoured only
            // while signed in; signed out, a fresh default is used instead.
            if (profileID == DefaultProfileId)
            {
                profileId = ProfileFactory.CreateDefaultProfile();
            }
            else
            {
                if (IsLogin) { profileId = ProfileFactory.CreateProfile(profileID); }
                else { profileId = ProfileFactory.CreateDefaultProfile(); }
                this.LogInfo("Original ID " + profileID + " =====>>>>>> profileID " + profileId?.Id);
            }
            if (profileId != null)
            {
                // If the id and name equal the current ones, the setter makes no change, but the
                // pipe event below is still published.
                Instance.CurrentProfile = profileId;
                Instance.PublishProfileChangedFromPipeCommand();
            }
            else
            {
                this.LogError("Profile error " + $"{nameof(ChangeProfileFromPipeCommand)}, {cmd.Parameter}   profile is NULLLLLL");
            }
        }
        private void CloudProfileSyncCommand(ProfileCmd cmd)
        {
            string param = cmd.Parameter;
            // A "null" JSON parameter deserializes to null, and that null is passed to every
            // handler.
            var syncparams = JsonConvert.DeserializeObject<ProfileSyncParams>(param);
            PublishProfileSyncEvent(syncparams);
        }
        private void UpdateTimestampCommand(ProfileCmd cmd)
        {
            var pair = JsonConvert.DeserializeObject<KeyValuePair<string, long>>(cmd.Parameter);
            this.LogInfo($"{nameof(UpdateTimestampCommand)}; {pair.Key}, {pair.Value}");
            // Records the profile id and timestamp received from the other process in the shared
            // repository.
            ProfileDataRepository.Instance.AddProfileEntry(pair.Key, pair.Value); // assume id is cloud
        }
    }
}
