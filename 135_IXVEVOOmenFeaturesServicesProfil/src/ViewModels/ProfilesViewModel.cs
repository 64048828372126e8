/*
 * Runs the game profile management dialog: it holds an observable list of game profiles read from
 * the profile manager, sorts it by the stored sort order, and tracks which profile is selected and
 * made the active desktop profile. The Loaded command builds the list, selects the active profile
 * and subscribes handlers on the shared event aggregator for select, edit, duplicate, delete,
 * save, page-loaded and show-games events; Unloaded removes most of them again. New and duplicated
 * profiles go to the editor through SetProfileForProfileEditEvent, and the later save event
 * serializes the profile, selects it and notifies the background server. Every selection this
 * session is recorded in SessionProfilesInteracted, which picks the fallback after a deletion and
 * the profile id published on dismissal. Deleting takes two steps: the delete event only opens a
 * confirmation, and the yes command performs the removal.
 */
namespace IXVEVO.Omen.Features.Services.Profiles.Module.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.DialogAware;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.UI.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Views;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Games.Common.Repository;
    using IXVEVO.Omen.Features.Services.Profiles.Common;
    using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
    using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
    using IXVEVO.Omen.Features.Services.Profiles.Module.Analytics;
    using IXVEVO.Omen.Features.Services.Profiles.Module.Events;
    using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
    using IXVEVO.Omen.Features.Services.Profiles.Module.Properties;
    using IXVEVO.Omen.Features.Services.Profiles.Module.Utilities;
    using Prism;
    using Prism.Commands;
    using Prism.Events;
    using static System.Math;

    /// <summary>
    ///  Class representing the business and presentation logic behind the Game Profile 'Matrix'
    /// </summary>
    public class ProfilesViewModel : DialogAwareBindableBase
    {
        #region Properties

        /// <summary>
        /// Holds the reference to the IEventAggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the logout utilities
        /// </summary>
        private readonly ILogoutUtilities _logoutUtilities = LogoutUtilitiesHolder.Instance;

        /// <summary>
        /// Stores the game profile store.
        /// </summary>
        internal IGameProfileStore _gameProfileStore;

        /// <summary>
        /// The common store
        /// </summary>
        internal IOCCCommonStore _occStore;

        /// <summary>
        /// Button string used in strings.
        /// </summary>
        private const string PLUS_BUTTON_STRING = @"'+'";

        /// <summary>
        /// Device id
        /// </summary>
        internal string _deviceId;

        /// <summary>
        /// Stores the event selected event profile.
        /// </summary>
        internal IGameProfile _eventProfile;

        /// <summary>
        /// Stores the current action associated with the dialog.
        /// </summary>
        internal DialogActions _dialogAction;

        /// <summary>
        /// Tracks the source profile, blank game profile or another game profile
        /// </summary>
        internal virtual string SourceProfile { get; set; }

        /// <summary>
        /// Holds the profiles interacted with this session. Used for deciding which profile to switch to post deletion.
        /// All profiles that have been selected this session are recorded here along with a boolean for whether the event was triggered via the profile-changer or the gamelist custom profile presets.
        /// </summary>
        internal virtual List<Tuple<IGameProfile, bool>> SessionProfilesInteracted { get; set; }

        /// <summary>
        /// The profile currently marked selected; UpdateSelectedProfile sets it, and DeleteProfile
        /// replaces it when the deleted profile was the selected one.
        /// </summary>
        internal virtual IGameProfile SelectedProfile { get; set; }

        /// <summary>
        /// Stores an instance for our analytics helper
        /// </summary>
        internal readonly IProfileAnalytics _profileAnalytics;

        /// <summary>
        /// Set by the edit and duplicate handlers and read by HandleSaveProfileEvent, which then
        /// skips reloading the whole list from storage; every save resets it to false.
        /// </summary>
        private bool _isEditedOrDuplicated;

        /// <summary>
        /// Backing field for ProfilesList; the constructor creates one instance, and later
        /// refreshes clear and refill that same instance rather than replacing it.
        /// </summary>
        private ObservableCollection<IGameProfile> _profilesList;

        /// <summary>
        /// Gets the game profiles header.
        /// </summary>
        public string GameProfilesHeader { get; }

        /// <summary>
        /// Gets the text profile mode title.
        /// </summary>
        public string TextProfileModeTitle { get; }

        /// <summary>
        /// Gets the profile mode manual.
        /// </summary>
        public string ProfileModeManual { get; }

        /// <summary>
        /// Gets the profile mode automatic.
        /// </summary>
        public string ProfileModeAuto { get; }

        /// <summary>
        /// Gets the create new profile button caption.
        /// </summary>
        public string CreateNewProfileButtonCaption { get; }

        /// <summary>
        /// Gets the done button text.
        /// </summary>
        public string DoneButtonText { get; }

        /// <summary>
        /// Gets the create new profile tip.
        /// </summary>
        public string CreateNewProfileTip { get; }

        /// <summary>
        /// Gets the Header to put on the dialog.
        /// </summary>
        public override string Title => _title;

        /// <summary>
        /// Gets or sets the profilesList.
        /// </summary>
        public virtual ObservableCollection<IGameProfile> ProfilesList
        {
            get => this._profilesList;
            set => this.SetProperty(ref this._profilesList, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the plus suggestion string is shown
        /// </summary>
        public bool DoShowPlusSuggestionString
        {
            get => this._showPlusSuggestionString;

            set => this.SetProperty(ref this._showPlusSuggestionString, value);
        }

        /// <summary>
        /// Gets or sets create new visibility
        /// </summary>
        public Visibility CreateNewVisibility
        {
            get => _createNewVisibility;
            set
            {
                // NewProfileOpened is published on every assignment of Visible, before SetProperty
                // runs, so it fires even when the page is already visible.
                if (value == Visibility.Visible)
                {
                    this._eventAggregator.GetEvent<NewProfileOpened>().Publish();
                }

                this.SetProperty(ref _createNewVisibility, value);
            }
        }

        /// <summary>
        /// Gets or sets too many profile error visibility
        /// </summary>
        public Visibility TooManyProfileErrorVisibility
        {
            get => _tooManyProfileErrorVisibility;
            set => this.SetProperty(ref _tooManyProfileErrorVisibility, value);
        }

        /// <summary>
        /// Gets or sets show dialog visibility
        /// </summary>
        public Visibility ShowDialogVisibility
        {
            get => _showDialogVisibility;
            set => this.SetProperty(ref _showDialogVisibility, value);
        }

        /// <summary>
        /// Gets or sets dialog message text
        /// </summary>
        public string DialogMessageText
        {
            get => _dialogMessageText;
            set => this.SetProperty(ref _dialogMessageText, value);
        }

        /// <summary>
        /// Gets or sets dialog button no text
        /// </summary>
        public string DialogButtonNoText
        {
            get => _dialogButtonNoText;
            set => this.SetProperty(ref _dialogButtonNoText, value);
        }

        /// <summary>
        /// Gets or sets dialog button yes text
        /// </summary>
        public string DialogButtonYesText
        {
            get => _dialogButtonYesText;
            set => this.SetProperty(ref _dialogButtonYesText, value);
        }

        /// <summary>
        /// Gets or sets the profile mode
        /// </summary>
        public ProfileMode ProfileMode
        {
            get => _profileMode;
            set => this.SetProperty(ref _profileMode, value);
        }

        /// <summary>
        /// Gets or sets the selected sort index.
        /// </summary>
        public SortOrder SelectedSortIndex
        {
            get => _selectedSortIndex;
            set => this.SetProperty(ref _selectedSortIndex, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether cloud sync is enabled.
        /// </summary>
        public bool IsCloudSyncEnabled
        {
            get => _isCloudSyncEnabled;
            set => this.SetProperty(ref _isCloudSyncEnabled, value);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Loaded event
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        /// Unloaded event
        /// </summary>
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// Create new profile event
        /// </summary>
        public DelegateCommand CreateNewProfileCommand { get; set; }

        /// <summary>
        /// Sort order selection changed command.
        /// </summary>
        public DelegateCommand SortOrderSelectionChangedCommand { get; set; }

        /// <summary>
        /// Show games command.
        /// </summary>
        public DelegateCommand ShowGamesCommand { get; set; }

        /// <summary>
        /// Dismiss games list event
        /// </summary>
        public DelegateCommand DismissCommand { get; set; }

        /// <summary>
        /// Dismiss error event
        /// </summary>
        public DelegateCommand DismissErrorCommand { get; set; }

        /// <summary>
        /// No event for dialog 
        /// </summary>
        public DelegateCommand DialogNoCommand { get; set; }

        /// <summary>
        /// Yes event for dialog 
        /// </summary>
        public DelegateCommand DialogYesCommand { get; set; }

        /// <summary>
        /// Handles the state change of the cloudsync toggle
        /// </summary>
        public DelegateCommand<IsenToggleButtonStateArgs> CloudSyncOnCommand { get; set; }

        #endregion

        /// <summary>
        /// Builds the default collaborators: a ProfileUtilities over the given store and
        /// repository, a new common store, a new GameProfileStore and new analytics. The store
        /// passed in goes only to ProfileUtilities; the view model's own _gameProfileStore is the
        /// freshly created GameProfileStore.
        /// </summary>
        public ProfilesViewModel(IGameProfileStore gameProfileStore, IGamesRepository gamesRepository)
            : this(
                  new ProfileUtilities(gameProfileStore, gamesRepository, null),
                  ProfileManager.Instance.GetAllProfiles(),
                  new OCCCommonStore(),
                  new GameProfileStore(),
                  new ProfileAnalytics())
        {
        }

        #region Methods

        /// <summary>
        /// Takes every collaborator directly so each can be substituted, while the event aggregator
        /// always comes from Mediator. The list starts empty and is only filled by LoadedExecute or
        /// a later reload.
        /// </summary>
        internal ProfilesViewModel(ProfileUtilities gameProfileUtilities, List<IProfile> profiles, IOCCCommonStore commonStore, IGameProfileStore gameProfileStore, IProfileAnalytics profileAnalytics)
        {
            this._gameProfileStore = gameProfileStore;
            this._occStore = commonStore;
            // The device id is read once here and is not refreshed later.
            this._deviceId = _occStore.DeviceId;
            this._gameProfileUtilities = gameProfileUtilities;
            this._profileAnalytics = profileAnalytics;
            this._eventAggregator = Mediator.EventAggregator;
            this.ProfilesList = new ObservableCollection<IGameProfile>();
            // Initial value only; LoadedExecute overwrites it with the value held by
            // ProfileUtilities.
            this.IsCloudSyncEnabled = this._gameProfileStore.IsCloudSyncEnabled;
            this.GameProfilesHeader = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Text_GameProfilesTitle;
            this.TextProfileModeTitle = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Text_ProfileMode;
            this.ProfileModeManual = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Profile_ModeManual;
            this.ProfileModeAuto = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Profile_ModeAuto;
            this.CreateNewProfileButtonCaption = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.ButtonCaption_NewProfile;
            // The localized tip is a format string whose placeholder receives the quoted plus
            // sign.
            this.CreateNewProfileTip = string.Format(IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Text_SelectNew, PLUS_BUTTON_STRING);
            this.CreateNewProfileCommand = new DelegateCommand(this.CreateNewProfileExecute);
            this.SortOrderSelectionChangedCommand = new DelegateCommand(this.SortOrderSelectionChangedExecute);
            this.DoneButtonText = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.ButtonDoneText;
            this.LoadedCommand = new DelegateCommand(this.LoadedExecute);
            this.UnloadedCommand = new DelegateCommand(this.UnloadedExecute);
            this.DismissCommand = new DelegateCommand(this.DismissExecute);
            this.DismissErrorCommand = new DelegateCommand(this.DismissErrorExecute);
            this.DialogNoCommand = new DelegateCommand(this.DialogNoExecute);
            this.DialogYesCommand = new DelegateCommand(this.DialogYesExecute);
            this.CloudSyncOnCommand = new DelegateCommand<IsenToggleButtonStateArgs>(this.CloudSyncExecute);
            // Starts empty, so DismissExecute falls back to the manager's current profile until
            // something is selected.
            SessionProfilesInteracted = new List<Tuple<IGameProfile, bool>>();
        }

        /// <summary>
        /// Handles the processing of the Loaded event
        /// </summary>
        internal void LoadedExecute()
        {
            // Analytics go out before the list is built; SendProfileLoadedAnalytics itself
            // suppresses the call for external callers and for create-new-on-load.
            this.SendProfileLoadedAnalytics(
            this._gameProfileUtilities.GetAnalyticsNameOfModule(ProfileUtilities.CallingModuleName),
            ProfileAnalyticsConstants.ProfileMainScreenName);

            // The tutorial flag is set to completed on every load of this screen.
            _gameProfileUtilities.SetIsTutorialCompleted(true);
            this.SourceProfile = string.Empty;
            // SetupProfileListFromStorage reads the stored sort order again, so both reads give
            // the same value.
            this.SelectedSortIndex = _gameProfileUtilities.GetProfileSortOrderFromStore();
            this.SetupProfileListFromStorage();
            // An empty id makes UpdateSelectedProfile fall back to the active desktop profile.
            this.UpdateSelectedProfile(string.Empty);

            // Runs after the list is filled so the profile-count check sees the loaded profiles.
            this.SetProfileTipHasBeenSeen();
            // Closes any game list that is still expanded on a profile entry.
            this.CloseGameListIfShowing();

            // Subscriptions are added on each load; UnloadedExecute is the matching step that
            // removes them.
            this.LoadedExecuteSubscribeHelper();

            var modeFromStore = _gameProfileUtilities.GetProfileModeFromStore();
            // The mode is copied from the store only when it differs from the bound value.
            if (modeFromStore != this.ProfileMode)
            {
                this.ProfileMode = modeFromStore;
            }

            // ProfileUtilities is treated as the source of truth for cloud sync once the view is
            // loaded.
            this.IsCloudSyncEnabled = this._gameProfileUtilities.IsCloudSyncEnabled;

            // Asks listeners to refresh their game lists now that the profile list exists.
            this._eventAggregator.GetEvent<GameListUpdatedEvent>().Publish();

            // Registers OnProfileImported so imported profiles appear in the list while the dialog
            // is open.
            ProfileManager.Instance.SubscribeProfileImportedEvent(OnProfileImported);
        }

        /// <summary>
        /// Id of the profile chosen by UpdateSelectedProfile(string); SendProfileChangedAnalytics
        /// compares against it so analytics fire only when the dialog closes on a different
        /// profile.
        /// </summary>
        internal string _lastProfileId = string.Empty;

        /// <summary>
        /// Builds a Profile from the id and continues only when its Id equals that id. The list
        /// update is queued on the UI dispatcher with BeginInvoke, so it runs later on the UI
        /// thread rather than on the caller's thread.
        /// </summary>
        internal virtual void OnProfileImported(string profileId)
        {
            var newProfile = new Profile(profileId);
            if (newProfile.Id == profileId)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.RefreshProfileView(GameProfileFactory.CreateGameProfile(newProfile));
                }));
            }
        }

        /// <summary>
        /// When the event names the already selected profile but arrives deselected, the matching
        /// list entry is simply re-marked selected and nothing is recorded. Any other event goes
        /// through UpdateSelectedProfile with manualSelected true, so DismissExecute sends change
        /// analytics if this stays the last interaction.
        /// </summary>
        internal void HandleSetProfileSelectedEvent(IGameProfile selectedProfile)
        {
            if (selectedProfile.Profile.Id == SelectedProfile?.Profile.Id && (!selectedProfile.IsSelected)) 
            { 
                this.ProfilesList.First(i => i.Profile.Id == selectedProfile.Profile.Id).IsSelected = true; 
                return; 
            }
            this.UpdateSelectedProfile(selectedProfile, true);
        }

        /// <summary>
        /// The argument only chooses the source of the id: empty gives the active desktop profile,
        /// any non-empty text gives ProfileUtilities.SelectedProfileId, whatever its value. If no
        /// list entry has that id, nothing changes and _lastProfileId keeps its previous value.
        /// </summary>
        internal virtual void UpdateSelectedProfile(string selectedProfileId = "")
        {
            var selectedId = string.IsNullOrEmpty(selectedProfileId) ? _gameProfileUtilities.GetActiveDesktopProfile() : ProfileUtilities.SelectedProfileId;
            var selectedProfile = this.ProfilesList.FirstOrDefault(x => x.Profile.Id.Equals(selectedId));
            if (selectedProfile != null)
            {
                selectedProfile.IsSelected = true;
                this.UpdateSelectedProfile(selectedProfile);
                _lastProfileId = selectedProfile.Profile.Id;
            }
        }

        /// <summary>
        /// Each call records an interaction, even for a profile that is not selected. Only when
        /// thisProfile.IsSelected is true does it become SelectedProfile, with every other list
        /// entry cleared and the matching entry set, leaving one selected item. The active desktop
        /// profile is set in either case.
        /// </summary>
        internal virtual void UpdateSelectedProfile(IGameProfile thisProfile, bool manualSelected = false)
        {
            SessionProfilesInteracted.Add(new Tuple<IGameProfile, bool>(thisProfile, manualSelected));
            if (thisProfile.IsSelected)
            {
                this.SelectedProfile = thisProfile;
                foreach (var thatProfile in this.ProfilesList)
                {
                    if (!thatProfile.Equals(thisProfile))
                    {
                        thatProfile.IsSelected = false;
                    }
                    else
                    {
                        thatProfile.IsSelected = true;
                    }
                }
            }

            this._gameProfileUtilities.SetActiveDesktopProfile(thisProfile.Profile.Id);
        }

        /// <summary>
        /// Seven handlers are attached; all of them run for events published anywhere on the shared
        /// aggregator.
        /// </summary>
        internal virtual void LoadedExecuteSubscribeHelper()
        {
            this._eventAggregator.Subscribe<GameProfileSelectedEvent, IGameProfile>(this.HandleSetProfileSelectedEvent);
            this._eventAggregator.Subscribe<GameProfileEditEvent, IGameProfile>(this.HandleEditProfileEvent);
            this._eventAggregator.Subscribe<GameProfileDuplicateEvent, IGameProfile>(this.HandleDuplicateProfileEvent);
            this._eventAggregator.Subscribe<GameProfileDeleteEvent, IGameProfile>(this.HandleDeleteProfileEvent);
            this._eventAggregator.Subscribe<CreateOrEditProfileEvent, IGameProfile>(this.HandleSaveProfileEvent);
            this._eventAggregator.Subscribe<NewProfileFinishedLoading>(this.OnNewProfilePageLoadCompleted);
            this._eventAggregator.Subscribe<ShowGameListEvent, IGameProfile>(this.HandleShowGamesEvent);
        }

        /// <summary>
        /// Re-applies the selection once the new-profile page has loaded, then opens creation
        /// immediately when the dialog was requested in create-new mode.
        /// </summary>
        internal void OnNewProfilePageLoadCompleted()
        {
            this.UpdateSelectedProfile(ProfileUtilities.SelectedProfileId);
            if (ProfileUtilities.CreateNewProfileOnLoad) { this.CreateNewProfileExecute(); }
        }

        /// <summary>
        /// Handles the editor's save. A null profile skips all persistence but still hides the
        /// editor page and resets the session flags below.
        /// </summary>
        internal void HandleSaveProfileEvent(IGameProfile profile)
        {
            this.LogInfo(nameof(HandleSaveProfileEvent), nameof(HandleSaveProfileEvent));
            ProfileUtilities.IsNewProfile = false;
            if (profile != null)
            {
                // Only an unset or non-positive CreatedTime is stamped with the current Unix
                // seconds, so edited profiles keep their original creation time.
                if (profile.Profile.CreatedTime <= 0)
                {
                    profile.Profile.CreatedTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                }

                // Updates or appends the entry in the visible list before it is written out.
                this.RefreshProfileView(profile);
                profile.Profile.Serialize(true);

                // A brand-new profile triggers a full reload, which picks up the just-serialized
                // profile in sorted order; edits and duplicates keep the in-place refresh. The
                // reload also clears SourceProfile, which only the duplicate path needs, and
                // duplicates skip this step.
                if (!this._isEditedOrDuplicated) { this.SetupProfileListFromStorage(); }

                // For a duplicate, SourceProfile holds the original's id; InitFrom is called with
                // it and the profile is serialized a second time so the result is stored.
                if (!String.IsNullOrEmpty(SourceProfile))
                {
                    profile.Profile.InitFrom(SourceProfile);
                    profile.Profile.Serialize(true);
                }
                // Ensures the saved profile always carries an icon path.
                if (string.IsNullOrEmpty(profile.Profile.IconPath))
                {
                    profile.Profile.IconPath = ProfileUtilities.DefaultProfileIconPath;
                }
                profile.IsSelected = true;
                // Recorded as a non-manual interaction; UpdateSelectedProfile below records it
                // again and makes it the only selected entry.
                SessionProfilesInteracted.Add(new Tuple<IGameProfile, bool>(profile, false));
                this.UpdateSelectedProfile(profile);
                // Notify server to sync the new profile
                ProfileManager.SendProfileSyncToBgServer(new ProfileSyncParams() { Tigger = ProfileSyncTrigger.PROFILE_SYNC_TRIGGER_PROFILE_SYNC, Data = profile.Profile.Id });
            }
            // Clears the duplicate source and hides the editor page, whether or not a profile was
            // saved.
            this.SourceProfile = string.Empty;
            this.CreateNewVisibility = Visibility.Hidden;
            this._isEditedOrDuplicated = false;
            // In create-new-on-load mode the flag is cleared and the whole dialog closes after the
            // first save.
            if (ProfileUtilities.CreateNewProfileOnLoad)
            {
                ProfileUtilities.CreateNewProfileOnLoad = false;
                this.DismissExecute();
            }
        }

        /// <summary>
        /// Detaches the edit, duplicate, delete, save, page-loaded and show-games handlers, then
        /// collapses the confirmation dialog so it is not left showing.
        /// </summary>
        internal void UnloadedExecute()
        {
            this._eventAggregator.Unsubscribe<GameProfileEditEvent, IGameProfile>(this.HandleEditProfileEvent);
            this._eventAggregator.Unsubscribe<GameProfileDuplicateEvent, IGameProfile>(this.HandleDuplicateProfileEvent);
            this._eventAggregator.Unsubscribe<GameProfileDeleteEvent, IGameProfile>(this.HandleDeleteProfileEvent);
            this._eventAggregator.Unsubscribe<CreateOrEditProfileEvent, IGameProfile>(this.HandleSaveProfileEvent);
            this._eventAggregator.Unsubscribe<NewProfileFinishedLoading>(this.OnNewProfilePageLoadCompleted);
            this._eventAggregator.Unsubscribe<ShowGameListEvent, IGameProfile>(this.HandleShowGamesEvent);

            this.DismissDialog();
        }

        /// <summary>
        /// Writes the toggle state to ProfileUtilities and the bound property, sends the server
        /// notification on a thread-pool task so the caller is not blocked, and sends analytics
        /// that read the value just set.
        /// </summary>
        internal virtual void CloudSyncExecute(IsenToggleButtonStateArgs stateArgs)
        {
            var stateOn = stateArgs.On;
            this._gameProfileUtilities.IsCloudSyncEnabled = stateOn;
            this.IsCloudSyncEnabled = stateOn;
            // Notify server regarding cloudsync change.
            System.Threading.Tasks.Task.Run(() =>
            {
                ProfileManager.SendProfileSyncToBgServer(new ProfileSyncParams() { Tigger = ProfileSyncTrigger.PROFILE_SYNC_TRIGGER_CLOUD_SYNC });
            });
            this.SendCloudProfileModeAnalytics();
        }

        /// <summary>
        /// Reloads the list after login and replays the current cloud-sync value through
        /// CloudSyncExecute, which stores it again and notifies the server.
        /// </summary>
        internal virtual void LoginCompleted(OccLoginCompletedEventyPayload payload)
        {
            this.SetupProfileListFromStorage();
            this.CloudSyncExecute(new IsenToggleButtonStateArgs
            {
                On = IsCloudSyncEnabled,
            });
        }

        /// <summary>
        /// Rebuilds the visible list: fetches every profile, wraps each in a game profile, sorts
        /// with the stored order and replaces the collection contents. SourceProfile is cleared
        /// before and after, so any reload drops a pending duplicate source.
        /// </summary>
        internal virtual void SetupProfileListFromStorage()
        {
            var profileList = GetAllProfiles();

            this.SourceProfile = string.Empty;
            this.SelectedSortIndex = _gameProfileUtilities.GetProfileSortOrderFromStore();
            this.RefreshProfilesListInUi(_gameProfileUtilities.SortProfileList(this.SelectedSortIndex, this.GetGameProfileListFromIProfile(profileList)));

            this.SourceProfile = string.Empty;
        }

        /// <summary>
        /// Wraps each IProfile in a new game profile in input order; an empty input yields an empty
        /// list.
        /// </summary>
        internal virtual List<IGameProfile> GetGameProfileListFromIProfile(List<IProfile> iProfileList)
        {
            var gameProfileList = new List<IGameProfile>();

            foreach (IProfile profile in iProfileList)
            {
                gameProfileList.Add(
                GameProfileFactory.CreateGameProfile(profile));
            }

            return gameProfileList;
        }

        /// <summary>
        /// Refills the existing collection instead of assigning a new one, so bound views keep the
        /// same instance. It also hides the too-many-profiles error and re-checks the plus tip
        /// against the new count.
        /// </summary>
        internal virtual void RefreshProfilesListInUi(List<IGameProfile> updatedList)
        {
            this.ShowTooManyProfileError(false);

            this.ProfilesList.Clear();
            foreach (var profile in updatedList)
            {
                this.ProfilesList.Add(profile);
            }

            this.SetProfileTipHasBeenSeen();
        }

        /// <summary>
        /// Logout reloads the list from storage.
        /// </summary>
        internal void LogoutUtilities_UserLoggedOutEvent(object sender, System.EventArgs e)
        {
            SetupProfileListFromStorage();
        }

        /// <summary>
        /// Kept in a virtual method so the profile source can be overridden.
        /// </summary>
        internal virtual List<IProfile> GetAllProfiles()
        {
            return ProfileManager.Instance.GetAllProfiles();
        }

        /// <summary>
        /// Under the profile limit it builds a blank profile with the default icon and the next
        /// free default name, marks it as new, hands it to the editor and shows the editor page,
        /// which also publishes NewProfileOpened. At the limit only the error is shown.
        /// </summary>
        internal virtual void CreateNewProfileExecute()
        {
            if (this.CanCreateProfile())
            {
                var profile = GameProfileFactory.CreateGameProfile();
                profile.Profile.IconPath = ProfileUtilities.DefaultProfileIconPath;
                profile.Profile.IsIconCustom = false;
                profile.Profile.Name = this.GetDefaultProfileName(IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Text_DefaultProfileName);
                ProfileUtilities.IsNewProfile = true;
                this._eventAggregator.GetEvent<SetProfileForProfileEditEvent>().Publish(profile);
                this._eventAggregator.GetEvent<GameListUpdatedEvent>().Publish();
                this.CreateNewVisibility = Visibility.Visible;
            }
            else
            {
                this.ShowTooManyProfileError(true);
            }
        }

        /// <summary>
        /// positions[0] is the number position used for matching, and positions[1] helps derive the
        /// base name. Example: names already in the list that match the default format carry 1 and
        /// 3, GetNextProfileNumber returns 3, and the pre-increment formats 4 into the localized
        /// name; with no matching names 0 becomes 1.
        /// </summary>
        internal virtual string GetDefaultProfileName(string localizedName)
        {
            var charToSplit = _gameProfileUtilities.GetCharToSplitLocalizedProfileName();
            var positions = _gameProfileUtilities.GetDefaultProfileNumberPosition(charToSplit);
            var defaultProfileBaseName = _gameProfileUtilities.GetDefaultProfileBaseName(positions[1], charToSplit);

            var profileNumber = this.GetNextProfileNumber(positions[0], defaultProfileBaseName);

            return string.Format(localizedName, ++profileNumber);
        }

        /// <summary>
        /// Starts at 0, so the -1 returned for names that do not match can never lower the maximum,
        /// and an empty list returns 0.
        /// </summary>
        internal int GetNextProfileNumber(int numberPos, string defaultProfileBaseName)
        {
            var profileNumber = 0;
            foreach (var profile in this.ProfilesList)
            {
                var profileName = profile.Profile.Name;
                profileNumber = Max(profileNumber, this.GetNumberFromProfileName(numberPos, defaultProfileBaseName, profileName));
            }

            return profileNumber;
        }

        /// <summary>
        /// Returns -1 unless the name matches the default format. It then parses the first run of
        /// digits anywhere in the name, so a matching name containing 12 gives 12; a run too large
        /// for int fails TryParse and gives 0.
        /// </summary>
        internal virtual int GetNumberFromProfileName(int numberPos, string defaultProfileName, string profileName)
        {
            var profileNumber = -1;
            if (_gameProfileUtilities.DoesProfileNameMatchFormat(numberPos, defaultProfileName, profileName))
            {
                int.TryParse(Regex.Match(profileName, @"\d+").Value.ToString(), out profileNumber);
            }

            return profileNumber;
        }

        /// <summary>
        /// Persists the new order and re-sorts the entries already shown, without reloading from
        /// storage.
        /// </summary>
        internal void SortOrderSelectionChangedExecute()
        {
            this._gameProfileUtilities.SaveProfileSortOrder(this.SelectedSortIndex);
            this.RefreshProfilesListInUi(_gameProfileUtilities.SortProfileList(this.SelectedSortIndex, this.ProfilesList));
        }

        /// <summary>
        /// Compares against the stored mode, not the bound ProfileMode, and only saves the new
        /// state. A stored MANUAL and slider value 0 saves AUTO; any other stored mode and value 1
        /// saves MANUAL. Exact double comparison means intermediate slider values do nothing.
        /// </summary>
        public void ProfileModeSliderChange(double value)
        {
            if (_gameProfileUtilities.GetProfileModeFromStore() == ProfileMode.MANUAL)
            {
                if (0.0d == value)
                {
                    _gameProfileUtilities.SaveProfileModeState(ProfileMode.AUTO);
                    SendProfileModeAutoAnalytics(true);
                }
            }
            else
            {
                if (1.0d == value)
                {
                    _gameProfileUtilities.SaveProfileModeState(ProfileMode.MANUAL);
                    SendProfileModeManualAnalytics();
                }
            }
            return;
        }

        /// <summary>
        /// Skipped entirely for external callers and when the dialog opens straight into profile
        /// creation.
        /// </summary>
        internal virtual void SendProfileLoadedAnalytics(string callingModule, string screenName)
        {
            if (ProfileUtilities.IsCalledFromExternalApp)
            {
                return;
            }

            // Don't send analytics when we load with create new open.
            if (!ProfileUtilities.CreateNewProfileOnLoad)
            {
                this._profileAnalytics.TrackView(callingModule, screenName, true);
            }
        }

        /// <summary>
        /// Sends the change event only for a non-empty id that differs from the profile selected
        /// when the screen loaded. The returned task is not awaited, so the method returns at once.
        /// </summary>
        internal virtual void SendProfileChangedAnalytics(string profileId)
        {
            if (!string.IsNullOrEmpty(profileId))
            {
                if (profileId != _lastProfileId)
                {
                    this._profileAnalytics.ProfileChangeFromPrimeBar()
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The analytics task is started and not awaited.
        /// </summary>
        internal virtual void SendProfileModeAutoAnalytics(bool success)
        {
            this._profileAnalytics.ProfileModeChangeToAuto(success)
                .ConfigureAwait(false);
        }

        internal virtual void SendProfileModeManualAnalytics()
        {
            this._profileAnalytics.ProfileModeChangeToManual()
                .ConfigureAwait(false);
        }

        internal virtual void SendCloudProfileModeAnalytics()
        {
            this._profileAnalytics.CloudProfileSyncToggle(this.IsCloudSyncEnabled)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the visibility before closing every list, then sets the opposite: a click on an
        /// open list closes it, and opening one list closes all others.
        /// </summary>
        internal void HandleShowGamesEvent(IGameProfile gameProfile)
        {
            var isShowing = gameProfile.IsGameListVisible;
            this.CloseGameListIfShowing();
            gameProfile.IsGameListVisible = !isShowing;
        }

        /// <summary>
        /// Once four or more profiles exist while the tip is still shown, the seen flag is
        /// persisted and the tip hidden; below four nothing changes.
        /// </summary>
        internal virtual void SetProfileTipHasBeenSeen()
        {
            if (this.DoShowPlusSuggestionString)
            {
                if (this.ProfilesList.Count >= 4)
                {
                    _gameProfileUtilities.SaveProfileTipHasBeenSeen(true);
                    this.DoShowPlusSuggestionString = false;
                }
            }
        }

        /// <summary>
        /// The last recorded interaction supplies the id and decides whether change analytics are
        /// sent, and the session record is then cleared. Dispatcher.Invoke returns at the async
        /// lambda's first await, so the close request is raised before ProfileListChanged is
        /// published 1300 ms later, with the last id or the manager's current profile id.
        /// </summary>
        internal virtual void DismissExecute()
        {
            var lastProfileId = string.Empty;
            var isSelect = false;
            if (SessionProfilesInteracted.Count > 0)
            {
                lastProfileId = SessionProfilesInteracted.Last().Item1.Profile.Id;
                isSelect = SessionProfilesInteracted.Last().Item2;
            }

            SessionProfilesInteracted.Clear();

            if (isSelect)
            {
                this.SendProfileChangedAnalytics(lastProfileId);
            }
            Application.Current.Dispatcher.Invoke(async () =>
            {
                await Task.Delay(1300);
                _eventAggregator.GetEvent<ProfileListChanged>().Publish(string.IsNullOrEmpty(lastProfileId) ? ProfileManager.Instance.CurrentProfile.Id : lastProfileId);
            });
            this.RaiseRequestCloseEvent();
        }

        /// <summary>
        /// Hands the existing profile to the editor as a non-new profile; the flag makes the later
        /// save refresh the entry in place instead of reloading the list.
        /// </summary>
        internal void HandleEditProfileEvent(IGameProfile gameProfile)
        {
            this._isEditedOrDuplicated = true;
            ProfileUtilities.IsNewProfile = false;
            this._eventAggregator.GetEvent<SetProfileForProfileEditEvent>().Publish(gameProfile);
            this.ShowNewProfilePage();
        }

        /// <summary>
        /// Under the limit it copies the profile under the next default name and stores the
        /// original's id in SourceProfile for the save step; at the limit it only shows the error.
        /// </summary>
        internal void HandleDuplicateProfileEvent(IGameProfile gameProfile)
        {
            if (this.CanCreateProfile())
            {
                this._isEditedOrDuplicated = true;
                this.LogInfo("Duplicate profile " + gameProfile.Profile.Id, nameof(this.HandleDuplicateProfileEvent));
                var newProfileName = this.GetDefaultProfileName(IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Text_DefaultProfileName);
                var newGameProfile = GameProfileFactory.CopyGameProfile(gameProfile.Profile, newProfileName);
                this.SourceProfile = gameProfile.Profile.Id;
                this._eventAggregator.GetEvent<SetProfileForProfileEditEvent>().Publish(newGameProfile);
                this.ShowNewProfilePage();
            }
            else
            {
                this.ShowTooManyProfileError(true);
            }
        }

        /// <summary>
        /// Only records the target and opens the confirmation; DialogYesExecute performs the actual
        /// deletion.
        /// </summary>
        internal void HandleDeleteProfileEvent(IGameProfile gameProfile)
        {
            this._eventProfile = gameProfile;
            this.ShowDialog(DialogActions.DELETE);
        }

        /// <summary>
        /// Removes the profile and picks a replacement selection, deletes its stored data, makes
        /// the replacement the manager's current profile, then notifies the background server,
        /// analytics and the profile toolbar.
        /// </summary>
        internal virtual void DeleteProfile(IGameProfile gameProfile)
        {
            // Reloads the list from storage before the removal below.
            this.SetupProfileListFromStorage();

            // Synchronously reset PersistentProfile to null if the removed profile is the persistent profile
            if (ProfileManager.Instance.PersistentProfile != null)
            {
                // Wait blocks the calling thread until the task ends, about two 100 ms delays
                // around the assignment, so later steps see the persistent profile cleared.
                if (ProfileManager.Instance.PersistentProfile.Id == gameProfile?.Profile?.Id)
                {
                    Task.Run((async () =>
                    {
                        var delayTime = 100;
                        await Task.Delay(delayTime);
                        ProfileManager.Instance.PersistentProfile = null;
                        await Task.Delay(delayTime);
                    })).Wait();
                }
            }
            this.ProfilesList.Remove(gameProfile);
            // Purges every session entry with the deleted id, so the fallback below cannot choose
            // it.
            this.SessionProfilesInteracted.RemoveAll(x => x.Item1.Profile.Id == gameProfile.Profile.Id);
            // Fallback is the most recent remaining interaction, otherwise the first list entry.
            // Example: session A, B, C with C selected; deleting C selects B.
            if (gameProfile.Equals(this.SelectedProfile))
            {
                this.SelectedProfile = SessionProfilesInteracted.Count > 0 ? SessionProfilesInteracted[SessionProfilesInteracted.Count - 1].Item1
                    : this.ProfilesList.FirstOrDefault();
            }

            // Marks both the chosen object and the list entry with the same id, since the two may
            // be different instances.
            this.SelectedProfile.IsSelected = true;
            this.ProfilesList.FirstOrDefault(i => i.Profile.Id == this.SelectedProfile.Profile.Id).IsSelected = true;

            var deleteOutcome = false;
            // True only when DiscardSerialization reports true; a null profile or inner profile
            // gives false.
            deleteOutcome = gameProfile?.Profile?.DiscardSerialization() == true;
            // Re-sorts and refills the collection with the current sort order after the removal.
            this.RefreshProfilesListInUi(this._gameProfileUtilities.SortProfileList(this.SelectedSortIndex, this.ProfilesList));

            // Synchronously set profile.
            ProfileManager.Instance.CurrentProfile = this.SelectedProfile.Profile;

            // The server receives both the deleted id and the id now current.
            ProfileManager.SendProfileDeletedToBgServer(gameProfile.Profile.Id, ProfileManager.Instance.CurrentProfile.Id);

            this.SendDeleteAnalytics(deleteOutcome);

            // Toolbar events go out only when the new current profile has an id; the selection
            // event runs synchronously on the UI dispatcher.
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentProfile.Id))
            {
                SDKs.OmenProfilesToolbar.Events.ProfileBarEvents.Instance.PublishProfileListModified(ProfileManager.Instance.CurrentProfile.Id);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SDKs.OmenProfilesToolbar.Events.ProfileBarEvents.Instance.PublishProfileSelectedFromLogic(ProfileManager.Instance.CurrentProfile.Id);
                });
            }

            ProfileManager.Instance.UpdateProfileListChanged();
        }

        /// <summary>
        /// Outcome reflects whether the stored profile data was discarded; the task is not awaited.
        /// </summary>
        internal virtual void SendDeleteAnalytics(bool outcome)
        {
            this._profileAnalytics.ProfileManagerDeleteProfile(outcome)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// A profile already in the list is removed and reinserted at the same index, raising
        /// remove and add notifications so bound views redraw it. Example: at index 2 it returns to
        /// index 2; a profile not found is appended at the end.
        /// </summary>
        internal virtual void RefreshProfileView(IGameProfile profile)
        {
            var index = -1;
            if (this.ProfilesList.Contains(profile))
            {
                index = this.ProfilesList.IndexOf(profile);
                this.ProfilesList.Remove(profile);
            }

            if (index >= 0)
            {
                this.ProfilesList.Insert(index, profile);
            }
            else
            {
                this.ProfilesList.Add(profile);
            }
        }

        /// <summary>
        /// Showing the editor page also clears any too-many-profiles error.
        /// </summary>
        internal virtual void ShowNewProfilePage()
        {
            this.CreateNewVisibility = Visibility.Visible;
            this.ShowTooManyProfileError(false);
        }

        /// <summary>
        /// Hides the error and collapses any expanded game lists.
        /// </summary>
        internal void DismissErrorExecute()
        {
            this.ShowTooManyProfileError(false);

            this.CloseGameListIfShowing();
        }

        /// <summary>
        /// Only DELETE fills the message and button texts; the dialog is made visible for any
        /// action.
        /// </summary>
        internal virtual void ShowDialog(DialogActions action)
        {
            this._dialogAction = action;
            if (action == DialogActions.DELETE)
            {
                this.DialogMessageText = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.DeleteConfirmationText;
                this.DialogButtonNoText = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Delete_Cancel;
                this.DialogButtonYesText = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Delete_Yes;
            }

            this.ShowDialogVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Dropping the pending profile ensures a later yes cannot delete it.
        /// </summary>
        internal void DialogNoExecute()
        {
            this._eventProfile = null;
            this.DismissDialog();
        }

        /// <summary>
        /// Acts only for DELETE; the pending profile is cleared after deletion and the dialog
        /// hidden.
        /// </summary>
        internal void DialogYesExecute()
        {
            // Which action are we performing
            if (this._dialogAction == DialogActions.DELETE)
            {
                // DELETE the currently selected Profile
                this.DeleteProfile(this._eventProfile);
                this._eventProfile = null;

                this.DismissDialog();
            }
        }

        /// <summary>
        /// Collapsed removes the dialog from layout instead of merely hiding it.
        /// </summary>
        internal virtual void DismissDialog()
        {
            this.ShowDialogVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the error takes no layout space while off.
        /// </summary>
        internal void ShowTooManyProfileError(bool showError)
        {
            this.TooManyProfileErrorVisibility = showError ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Asks every entry to close its game list, whether open or not.
        /// </summary>
        internal virtual void CloseGameListIfShowing()
        {
            foreach (var profile in this.ProfilesList)
            {
                profile.CloseGameList();
            }
        }

        /// <summary>
        /// Allows creation while fewer than 100 profiles exist: 99 passes, 100 blocks.
        /// </summary>
        internal bool CanCreateProfile()
        {
            return this.ProfilesList.Count < 100;
        }

        /// <summary>
        /// DELETE is the only action, and the only one DialogYesExecute handles.
        /// </summary>
        internal enum DialogActions
        {
            DELETE
        }

        /// <summary>
        /// Shared helper that nearly every method uses for store access, sorting, naming rules and
        /// the active profile.
        /// </summary>
        private readonly ProfileUtilities _gameProfileUtilities;
        private string _title = IXVEVO.Omen.Features.Services.Profiles.Module.Properties.Resources.Text_GameProfilesTitle;
        /// <summary>
        /// The plus tip starts shown until SetProfileTipHasBeenSeen hides it.
        /// </summary>
        private bool _showPlusSuggestionString = true;
        /// <summary>
        /// Hidden, unlike Collapsed, keeps the editor page's layout space reserved in WPF.
        /// </summary>
        private Visibility _createNewVisibility = Visibility.Hidden;
        private Visibility _tooManyProfileErrorVisibility = Visibility.Collapsed;
        private Visibility _showDialogVisibility = Visibility.Collapsed;
        private string _dialogMessageText = string.Empty;
        private string _dialogButtonNoText = string.Empty;
        private string _dialogButtonYesText = string.Empty;
        private ProfileMode _profileMode;
        private SortOrder _selectedSortIndex;
        private bool _isCloudSyncEnabled;

        #endregion
    }
}
