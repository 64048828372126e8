/*
 * Backs the account card by filling bindable name, email, gamer handle and avatar fields. The
 * values come from the shared AccountInfoCache, then from local storage, and finally from a server
 * query through a client config. LoadedCommand resubscribes to the avatar-change and
 * profile-update events, loads the data, and publishes the identity provider on success or shows
 * an error modal on failure. When the avatar feature is on and the shared metadata list is empty,
 * it also fetches avatar metadata; UnloadedCommand removes the subscriptions. SetAvatarImage is
 * the one place that turns Data_AvatarName into AvatarImageSource, falling back to a bundled
 * default image when the name is empty or no matching resource exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Login.Modal.Utilities;
using IXVEVO.Omen.Features.Services.Login.Management.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Features.Services.Login.Management.Properties;
using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.OAuth;
using BaseOAuthClient = IXVEVO.UnifiedLogin.OAuth.BaseOAuthClient;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    /// <summary>
    /// Represents the ViewModel for the Account Panel in the Login Management feature.
    /// </summary>
    public class AccountPanelViewModel : BindableBase
    {
        private readonly IFeatureToggle _featureToggle;
        private readonly IRegionManager _regionManager;
        private readonly IDialogService _dialogService;
        private ImageSource _avatarImageSource;
        private readonly AccountInfoHelper _accountInfoHelper;
        /// <summary>
        /// Read only for AvatarBasePath when SetAvatarImage builds the avatar file path.
        /// </summary>
        private readonly IOCCCommonStore _store = new OCCCommonStore();
        private Visibility _avatarModalTextButtonVisibility;
        private BaseOAuthClient _clientConfig;
        private string _lastName = "";
        private string _firstName = "";
        private string _emailAddress = "";
        private string _gamerHandle = "";
        private string _identityProvider = "";
        private string _avatarId = "";
        private string _avatarName = "";
        /// <summary>
        /// Starts as "defaultImage", the same value SetAvatarImage assigns whenever it falls back
        /// to the default image.
        /// </summary>
        private string _avatarAutoIDName = "defaultImage";

        /// <summary>
        /// Labels are resolved from resources once in the constructor; most are upper-cased, while
        /// the placeholder and button text keep their resource casing.
        /// </summary>
        public string Account_CardTitle { get; }
        /// <summary>
        /// A string so it can hold either the fixed height "97" or "auto", chosen by the avatar
        /// feature toggle in the constructor.
        /// </summary>
        public string Avatar_Row { get; }
        public string Title_GamerHandle { get; }
        public string Title_FirstName { get; }
        public string Title_LastName { get; }
        public string Title_EmailAddress { get; }
        public string BTN_Edit { get; }
        public string Placeholder_GamerHandle { get; }
        /// <summary>
        /// Represents the current Avatar Image used in UI.
        /// </summary>
        public ImageSource AvatarImageSource
        {
            get => _avatarImageSource;
            // Raises change notification on every assignment, even when the same image is set
            // again, unlike the SetProperty-based properties below.
            set
            {
                _avatarImageSource = value;
                RaisePropertyChanged("AvatarImageSource");
            }
        }

        /// <summary>
        /// Represents the AvatarAutoIDName.
        /// </summary>
        public string AvatarAutoIDName
        {
            get { return _avatarAutoIDName; }
            set
            {
                _avatarAutoIDName = value;
                RaisePropertyChanged("AvatarAutoIDName");
            }
        }

        /// <summary>
        /// Data_AvatarId and Data_AvatarName notify on every set; Data_AvatarName is the key
        /// SetAvatarImage uses to pick the image and the value the avatar handler compares against.
        /// </summary>
        public string Data_AvatarId
        {
            get { return _avatarId; }
            set
            {
                _avatarId = value;
                RaisePropertyChanged("Data_AvatarId");
            }
        }

        public string Data_AvatarName
        {
            get { return _avatarName; }
            set
            {
                _avatarName = value;
                RaisePropertyChanged("Data_AvatarName");
            }
        }

        /// <summary>
        /// SetProperty raises notification only when the value actually changes.
        /// </summary>
        public string Data_GamerHandle
        {
            get => _gamerHandle;
            set => SetProperty(ref _gamerHandle, value);
        }

        public string Data_LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        public string Data_FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        public string Data_EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }

        /// <summary>
        /// Computed from the feature toggle on each read; it has no setter and raises no change
        /// notification here.
        /// </summary>
        public Visibility GamerHandleVisibility
        {
            get
            {
                return _featureToggle.ShouldEnableGamertag() ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility AvatarModalTextButtonVisibility
        {
            get => _avatarModalTextButtonVisibility;
            set => SetProperty(ref _avatarModalTextButtonVisibility, value);
        }

        /// <summary>
        /// A client config is created when missing in SetAvatarImage and LoadedExecute, and always
        /// recreated by LegacyGetUserManagementInfo, so the legacy path replaces any existing
        /// instance.
        /// </summary>
        public BaseOAuthClient ClientConfig
        {
            get => _clientConfig;
            set => SetProperty(ref _clientConfig, value);
        }
        /// <summary>
        /// Each read of these command properties builds a new DelegateCommand instance.
        /// </summary>
        public DelegateCommand EditCommand => new DelegateCommand(HandleEditCommand);

        /// <summary>
        /// The async lambda is passed as a plain Action, so Execute returns at the first await and
        /// LoadedExecute continues on its own.
        /// </summary>
        public DelegateCommand LoadedCommand => new DelegateCommand(async () => await LoadedExecute());

        public DelegateCommand UnloadedCommand => new DelegateCommand(UnloadedExecute);
        public DelegateCommand AvatarModalCommand => new DelegateCommand(HandleOpenAvatarModal);

        /// <summary>
        /// Static, so one watcher is shared by all instances; UnloadedExecute detaches and disposes
        /// it when set.
        /// </summary>
        private static FileSystemWatcher _avatarFileWatcher;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Constructor to instanciate AccountPanelViewModel with the given parmeters.
        /// </summary>
        /// <param name="regionManager">region manager</param>
        /// <param name="eventAggregator">event aggregator</param>
        /// <param name="dialogService">the dialog service</param>
        /// <param name="featureToggle">the feature toggle</param>
        public AccountPanelViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IDialogService dialogService, IFeatureToggle featureToggle)
        {
            // The constructor only reads resources and toggles; account data is loaded later by
            // LoadedCommand.
            this.LogInfo("-->AccountPandelViewModel");

            _featureToggle = featureToggle;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _accountInfoHelper = new AccountInfoHelper();

            //translations / personalizations
            Account_CardTitle = Resources.Account_CardTitile.ToUpper();

            Title_FirstName = Resources.Account_Title_FirstName.ToUpper();
            Title_LastName = Resources.Account_Title_LastName.ToUpper();
            Title_EmailAddress = Resources.Account_Title_EmailAddress.ToUpper();
            Title_GamerHandle = Resources.Account_Title_GamerHandle.ToUpper();
            Placeholder_GamerHandle = Resources.Account_Placeholder_GamerHandle;
            BTN_Edit = Resources.BTN_Edit;

            // One toggle drives both the edit-avatar button visibility and the avatar row height.
            if (_featureToggle.ShouldEnableAvatar())
            {
                AvatarModalTextButtonVisibility = Visibility.Visible;

                Avatar_Row = "97";
            }
            else
            {
                AvatarModalTextButtonVisibility = Visibility.Collapsed;

                Avatar_Row = "auto";
            }

            // _gamerHandle starts as "", so this always seeds the placeholder here;
            // GetUserManagementInfo overwrites it during loading.
            if (string.IsNullOrEmpty(Data_GamerHandle))
            {
                Data_GamerHandle = Resources.Account_Placeholder_GamerHandle;
            }

            this.LogInfo("<--AccountPandelViewModel");
        }

        /// <summary>
        /// Handles UserProfileUpdatedEvent by copying only the avatar name and gamer handle,
        /// leaving names and email as they were, then refreshes the image. Expects non-null data.
        /// </summary>
        private void UserProfileUpdatedEventHandler(AccountInfo data)
        {
            Data_AvatarName = data.AvatarName;
            // No placeholder is substituted here, so an empty handle from the event leaves the
            // field blank.
            Data_GamerHandle = data.GamerHandle;

            SetAvatarImage();
        }

        /// <summary>
        /// This event fires when the current avatar image changes, call SetAvatarImage()
        /// </summary>
        /// <param name="newAvatarName">New Avatar Name</param>
        private void AvatarImageChangedHandler(string newAvatarName)
        {
            CoreUtilitiesLogger.LogInfo("AccountPandelViewModel: avatar changed: " + newAvatarName);
            this.LogInfo($"AvatarImageChangedHandler: Recieved new image: {newAvatarName}");

            // Prevent loading new avatar image if data avatar name = new avatar name
            if (!string.Equals(newAvatarName, this.Data_AvatarName))
            {
                // An empty or missing metadata list is only logged; processing continues
                // regardless.
                if (AvatarImageMetadataList.Instance.AvatarImageMetadatas == null
                    || AvatarImageMetadataList.Instance.AvatarImageMetadatas.Count == 0)
                {
                    this.LogInfo("AvatarImageChangedHandler: avatar meta data empty");
                }

                this.Data_AvatarName = newAvatarName;
                // Writes the new name and its looked-up id into the shared cache so later
                // GetUserManagementInfo calls read the new avatar; skipped when nothing has been
                // cached yet.
                if (AccountInfoCache.AccountData != null)
                {
                    AccountInfoCache.AccountData.AvatarName = newAvatarName;
                    AccountInfoCache.AccountData.AvatarId = AvatarImageMetadataList.Instance.GetAvatarIdFromAvatarName(newAvatarName);
                }
                // SetAvatarImage may replace this with "defaultImage" if no matching resource is
                // found.
                AvatarAutoIDName = newAvatarName;
                SetAvatarImage();
            }
        }

        /// <summary>
        /// Load the Avatar Image.
        /// </summary>
        public virtual void SetAvatarImage()
        {
            // The outer handlers log IO and all other errors, including a failing default-image
            // URI or resource lookup, so exceptions do not propagate to callers.
            try
            {
                // An empty name, such as a null normalized to "" by GetUserManagementInfo, goes
                // straight to the default image.
                if (!string.IsNullOrEmpty(Data_AvatarName))
                {
                    // Only client config creation is guarded here; a failure is logged and image
                    // selection continues.
                    try
                    {
                        if (ClientConfig == null)
                        {
                            CoreUtilitiesLogger.LogInfo("AccountPanelViewModel: ClientConfig was null, create new ClientConfig");
                            var storeInfo = new OCCCommonStore();
                            CoreUtilitiesLogger.LogInfo(string.Format("AccountPanelViewModel: LoadedExecute: server stack: {0}", storeInfo.CurrentStack));
                            ClientConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
                        }
                    }
                    catch (Exception ex)
                    {
                        CoreUtilitiesLogger.LogInfo("AccountPanelViewModel: Unable to download image: exception " + ex.Message);
                    }

                    // Built under the store's avatar base path, but the existence check below
                    // looks in the "IXVEVO.UnifiedLogin" resources instead, so both must hold the
                    // same name.
                    string avatarImagePath = Path.Combine(_store.AvatarBasePath, Data_AvatarName);

                    // Example: Data_AvatarName "a1.png" with no resource "images/avatar/a1.png"
                    // shows the default image and sets AvatarAutoIDName to "defaultImage".
                    if (!new FileUtils().ResourceExists("images/avatar/" + Data_AvatarName, "IXVEVO.UnifiedLogin"))
                    {
                        this.LogInfo($"AccountPanelViewModel - SetAvatarImage: Image path not found ({avatarImagePath}), waiting for file to download and defaulting image");

                        // This branch assigns the image directly, without the dispatcher used by
                        // the other two branches, so it runs on the thread that called
                        // SetAvatarImage.
                        BitmapImage bi3 = new BitmapImage(new Uri(Application.Current.FindResource("AvatarDefaultImageMediumUri").ToString()));
                        AvatarImageSource = bi3;
                        AvatarAutoIDName = "defaultImage";
                    }
                    else
                    {
                        CoreUtilitiesLogger.LogInfo("AccountPanelViewModel: image path exists");
                        this.LogInfo($"AccountPanelViewModel - SetAvatarImage: Image path found: {avatarImagePath}");
                        // Dispatcher.Invoke runs synchronously on the UI thread, so the
                        // BitmapImage from the combined file path is created there before this
                        // method returns.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            AvatarImageSource = new BitmapImage(new Uri(avatarImagePath));
                            AvatarAutoIDName = Data_AvatarName;
                        });
                    }
                }
                else
                {
                    this.LogInfo("AccountPanelViewModel - SetAvatarImage: No Avatar to set");

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        BitmapImage bi3 = new BitmapImage(new Uri(Application.Current.FindResource("AvatarDefaultImageMediumUri").ToString()));
                        AvatarImageSource = bi3;
                        AvatarAutoIDName = "defaultImage";
                    });
                }
            }
            catch (IOException ioe)
            {
                this.LogError($"AccountPanelViewModel - SetAvatarImage: Error setting avatar image, IO Error: {ioe}");

            }
            catch (Exception ex)
            {
                this.LogError($"AccountPanelViewModel - SetAvatarImage: Error setting avatar image: {ex}");

            }
        }
        /// <summary>
        /// Watcher Changed callback; it reloads from the current Data_AvatarName regardless of
        /// which file changed.
        /// </summary>
        private void UserAvatarImageFinishedDownloading(object sender, FileSystemEventArgs e)
        {
            this.LogInfo($"AccountPanelViewModel - userAvatarImageFinishedDownloading: Callback executed.");
            this.SetAvatarImage();
        }

        /// <summary>
        /// Opens the shared modal host on the choose-avatar view with the current avatar name; no
        /// callback is given, so a new choice reaches this view model only through the
        /// avatar-changed events.
        /// </summary>
        private void HandleOpenAvatarModal()
        {
            DialogParameters parameters = new DialogParameters()
                {
                    {"ViewEnum", LoginModalEnum.ChooseAvatarModal },
                    {"avatarName",  this.Data_AvatarName }
                };

            _dialogService.ShowDialog("BaseModalView", parameters, null);
        }

        /// <summary>
        /// Both lookups are virtual and supply the cache-then-storage fallback in
        /// GetUserManagementInfo.
        /// </summary>
        public virtual AccountInfo GetAccountInfoFromLocalStorage()
        {
            return _accountInfoHelper.GetAccountInfoFromLocalStorage();
        }

        public virtual AccountInfo GetAccountDataFromAccountInfoCache()
        {
            return AccountInfoCache.AccountData;
        }

        /// <summary>
        /// Resolution order is cache, then local storage, then the legacy server query. Returns
        /// true once the bindable fields were filled.
        /// </summary>
        public bool GetUserManagementInfo()
        {
            var accountInfo = GetAccountDataFromAccountInfoCache();
            if (accountInfo == null)
            {
                CoreUtilitiesLogger.LogInfo($" AccountInfo NULL ....GetUserManagementInfo - AccountPanelViewModel.cs");

                accountInfo = GetAccountInfoFromLocalStorage();

                // The storage result is written back to the shared cache even when it is null.
                AccountInfoCache.AccountData = accountInfo;
            }

            bool res;
            if (accountInfo != null)
            {
                CoreUtilitiesLogger.LogInfo($"AccountInfo NOT NULL  ....GetUserManagementInfo - AccountPanelViewModel.cs");

                // Nulls are replaced with "" on the shared cached object itself, so string.Copy
                // below never receives null and later cache readers also see empty strings.
                if (accountInfo.GamerHandle == null) accountInfo.GamerHandle = "";
                if (accountInfo.AvatarName == null) accountInfo.AvatarName = "";
                if (accountInfo.AvatarId == null) accountInfo.AvatarId = "";
                if (accountInfo.FirstName == null) accountInfo.FirstName = "";
                if (accountInfo.LastName == null) accountInfo.LastName = "";
                if (accountInfo.UserName == null) accountInfo.UserName = "";
                if (accountInfo.IdentityProvider == null) accountInfo.IdentityProvider = "";

                try
                {
                    // An exception while copying returns false, which the fetch method turns into
                    // the error modal.
                    Data_FirstName = string.Copy(accountInfo.FirstName);
                    Data_LastName = string.Copy(accountInfo.LastName);
                    Data_EmailAddress = string.Copy(accountInfo.UserName);
                    Data_GamerHandle = string.Copy(accountInfo.GamerHandle);
                    this.Data_AvatarName = string.Copy(accountInfo.AvatarName);
                    this.Data_AvatarId = string.Copy(accountInfo.AvatarId);
                    // Kept in a plain field with no bindable property; it is read only when the
                    // fetch method publishes it.
                    _identityProvider = string.Copy(accountInfo.IdentityProvider);
                    SetAvatarImage();
                    res = true;
                }
                catch (Exception ex)
                {
                    CoreUtilitiesLogger.LogError($"AccountPanelViewModel: GetUserManagementInfo: unable to copy accountInfo cache, exception: {ex.Message}");
                    res = false;
                }
            }
            else
            {
                // handle if cache is null, fall back on legacy method
                CoreUtilitiesLogger.LogInfo($"Make call to LegacyGetUserManagementInfo - AccountPanelViewModel.cs");
                // Returns the legacy result directly instead of setting res.
                return LegacyGetUserManagementInfo();
            }
            return res;
        }

        /// <summary>
        /// Always builds a new client config and asks the server for all seven fields through ref
        /// parameters; on success it copies them into the bindable properties. The shared cache is
        /// not updated on this path.
        /// </summary>
        public virtual bool LegacyGetUserManagementInfo()
        {
            ClientConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);

            string firstName = "";
            string lastName = "";
            string emailAddress = "";
            string gamerHandle = "";
            string identityProvider = "";
            string avatarId = "";
            string avatarName = "";

            // The locals start as "", so any field the call leaves unchanged stays empty rather
            // than null.
            if (this.ClientConfig.GetUserManagementInfo(ref firstName, ref lastName, ref emailAddress, ref gamerHandle, ref avatarId, ref avatarName, ref identityProvider))
            {
                this.Data_FirstName = string.Copy(firstName);
                this.Data_LastName = string.Copy(lastName);
                this.Data_EmailAddress = string.Copy(emailAddress);
                this.Data_GamerHandle = string.Copy(gamerHandle);
                _identityProvider = string.Copy(identityProvider);
                this.Data_AvatarId = string.Copy(avatarId);
                this.Data_AvatarName = string.Copy(avatarName);
                //Isolate calls to SetAvatarImage (causing a crash)
                try
                {
                     SetAvatarImage();
                }
                catch
                {
                    // exception handled within SetAvatarImage
                }
                return true;
            }
            // False makes the fetch method show the error modal.
            return false;
        }

        /// <summary>
        /// fetches Gamer Handle and avatar image from welvavel
        /// </summary>
        private void FetchWELVAVELInfo()
        {
            // On success, the identity provider is published on the app-wide mediator rather than
            // the injected aggregator; ProfileViewV3ViewModel listens there to show or hide change
            // password.
            if (GetUserManagementInfo())
            {
                // Example: a handle of "" becomes the placeholder resource text, while "Ace" stays
                // "Ace".
                Data_GamerHandle = string.IsNullOrEmpty(_gamerHandle) ?
                    Resources.Account_Placeholder_GamerHandle : _gamerHandle;

                Core.Common.Events.Mediator.EventAggregator.GetEvent<AccountIdentityProviderChanged>().Publish(_identityProvider);
            }
            else
            {
                // there has been failure to fetch user information -> could be due to any cases:
                // i) there is some problem with Account service
                // ii) token has been revoked 
                // iii) client secret is changed
                CoreUtilitiesLogger.LogError("AccountPandelViewModel: Failed to Fetch User Information");

                var dialogParameters = new DialogParameters
                            {
                                {"ViewEnum", LoginModalEnum.ErrorModal }
                            };

                // The error view opens in the same BaseModalView host used for the avatar picker.
                _dialogService.ShowDialog("BaseModalView", dialogParameters, null);
            }
        }

        private void HandleEditCommand()
        {
            // Swaps the details region to the edit view; LoginManagementControlViewModel navigates
            // that region back to AccountPanelView when the page is left.
            _regionManager.RequestNavigate("AccountManagementDetailsRegion", "AccountPanelEditView");
        }

        private async Task LoadedExecute()
        {
            this.LogInfo($"-->AccountPanelViewModel - LoadedExecute");

            //unsubscribe events in case this is a page refresh (relaod)
            _eventAggregator.GetEvent<AvatarImageChanged>().Unsubscribe(AvatarImageChangedHandler);
            // Unsubscribing first means a repeated load does not register the handlers twice.
            _eventAggregator.GetEvent<AvatarImageChangedUnified>().Unsubscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Unsubscribe(UserProfileUpdatedEventHandler);

            //subscribe to events
            _eventAggregator.GetEvent<AvatarImageChanged>().Subscribe(AvatarImageChangedHandler);
            // Both avatar events go to the same handler, and its equal-name check skips a second
            // image load when both fire with the same name.
            _eventAggregator.GetEvent<AvatarImageChangedUnified>().Subscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Subscribe(UserProfileUpdatedEventHandler);

            // Runs synchronously before the metadata fetch below, so the first avatar image is
            // chosen before metadata is loaded.
            FetchWELVAVELInfo();

            // Still needed when the data came from the cache with an empty avatar name, because
            // that path never creates a client config.
            if (ClientConfig == null)
            {
                var storeInfo = new OCCCommonStore();
                CoreUtilitiesLogger.LogInfo(string.Format("AccountPanelViewModel: LoadedExecute: server stack: {0}", storeInfo.CurrentStack));
                ClientConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
            }

            // Avatar image metadata file usage
            if (_featureToggle.ShouldEnableAvatar())
            {
                // Helps reduce Server usage if Avatar Metadata file is still valid
                // would import the supported Avatar Names and such                
                if (AvatarImageMetadataList.Instance.AvatarImageMetadatas == null
                    || AvatarImageMetadataList.Instance.AvatarImageMetadatas.Count == 0)
                {
                    // The fetch runs on a thread-pool thread and only while the shared list is
                    // null or empty, so later loads reuse the loaded metadata.
                    await Task.Run(() => ClientConfig.GetAvatarImageMetadata());
                }
            }

            this.LogInfo($"<--AccountPanelViewModel - LoadedExecute");
        }

        /// <summary>
        /// Removes the same three handlers LoadedExecute adds, so the next load starts from no
        /// subscriptions.
        /// </summary>
        private void UnloadedExecute()
        {
            this.LogInfo($"-->AccountPanelViewModel - UnloadedExecute");

            _eventAggregator.GetEvent<AvatarImageChanged>().Unsubscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<AvatarImageChangedUnified>().Unsubscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Unsubscribe(UserProfileUpdatedEventHandler);

            // The watcher is static, so unloading any instance disposes the one shared watcher.
            if (_avatarFileWatcher != null)
            {
                this.LogInfo($"AccountPanelViewModel - UnloadedExecute: Unsubscribe and dispose of avatarFileWatcher.");

                _avatarFileWatcher.Changed -= UserAvatarImageFinishedDownloading;
                _avatarFileWatcher.Dispose();
                _avatarFileWatcher = null;
            }

            this.LogInfo($"<--AccountPanelViewModel - UnloadedExecute");
        }

    }
}
