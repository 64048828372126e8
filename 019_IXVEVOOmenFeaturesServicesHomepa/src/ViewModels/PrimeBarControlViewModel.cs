/*
 * Drives the main window's top bar: sign-in state and user name, avatar, the profile dropdown, the
 * notifications popup and badge, the homepage tutorial and the launch of the overlay processes.
 * Nearly all work arrives as events. The full constructor subscribes to aggregator events,
 * named-pipe servers and static events; LoadedExecute adds a second set once per load cycle,
 * guarded by a static flag; UnloadedExecute removes them. Until
 * MainWindowContentRenderedEventHandler_EventHandler sets IsContentRendered, AuthProvider stays
 * null; that handler then runs the embargo check, loads account data, sets up the profile pipe and
 * requests the active profile. Sign-in changes flow through ToggleView, which recomputes
 * visibilities, avatar and dropdown from IsLoggedIn and the feature toggles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using Ixvevo.Omen.SDKs;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using AppInstallHelper = IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities;
using Networking = IXVEVO.Omen.Core.Utilities.Networking;
using UnifiedLoginCompletedEvent = IXVEVO.Omen.SharedSettings.Events.UnifiedLoginCompletedEvent;
using VSAppCenterLogger = IXVEVO.Omen.Core.Common.VSAppCenterLogger;
using WebBrowserHelper = IXVEVO.Omen.Core.UI.Browser.Utilities.WebBrowserHelper;
using IXVEVO.Omen.Core.UI.Browser.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics.Enums;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views;
using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using IXVEVO.Omen.Features.Services.Login.Modal.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using IXVEVO.Omen.Features.Services.Notifications.Module.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events;
using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Module.Events;
using IXVEVO.Omen.Features.Services.Profiles.Module.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Module.ViewModels;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.SDKs.OmenProfilesToolbar.Events;
using IXVEVO.Omen.Shared.UI;
using IXVEVO.Omen.Shared.UI.Enums;
using IXVEVO.Omen.Shared.UI.Tutorials;
using IXVEVO.Omen.Shared.UI.Tutorials.Events;
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels
{
    public class PrimeBarControlViewModel : BindableBase
    {
        /// <summary>
        /// Win32 entry point used only by ExecuteOverlayLauncher to start the launcher executable
        /// through the shell. The returned handle is not checked there, so a failed start shows up
        /// only later, when the overlay pipes never appear.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern nint ShellExecute(nint hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// Static, so every instance in the process shares it. LoadedExecute does its one-time
        /// subscriptions only while this is false and then sets it true. UnloadedExecute resets it,
        /// so a load after an unload subscribes again, while a second load without an unload does
        /// not.
        /// </summary>
        private static bool _subscribedToNotifications;

        /// <summary>
        /// Show-state values for the nShowCmd argument of ShellExecute. Several names share a
        /// value, such as SW_SHOWNORMAL and SW_NORMAL at 1, and ExecuteOverlayLauncher passes the
        /// literal 1 rather than a member.
        /// </summary>
        public enum ShowWindowCommands : int
        {
            /// <summary>
            /// Hides the window and activates another window.
            /// </summary>
            SW_HIDE = 0,
            /// <summary>
            /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
            /// </summary>
            SW_SHOWNORMAL = 1,

            /// <summary>
            /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
            /// </summary>
            SW_NORMAL = 1,

            /// <summary>
            /// Activates the window and displays it as a minimized window.
            /// </summary>
            SW_SHOWMINIMIZED = 2,

            /// <summary>
            /// Activates the window and displays it as a maximized window.
            /// </summary>
            SW_SHOWMAXIMIZED = 3,

            /// <summary>
            /// Maximizes the specified window.
            /// </summary>
            SW_MAXIMIZE = 3,

            /// <summary>
            /// Displays a window in its most recent size and position. This value is similar to <see cref="ShowWindowCommands.SW_SHOWNORMAL"/>, except the window is not activated.
            /// </summary>
            SW_SHOWNOACTIVATE = 4,

            /// <summary>
            /// Activates the window and displays it in its current size and position.
            /// </summary>
            SW_SHOW = 5,

            /// <summary>
            /// Minimizes the specified window and activates the next top-level window in the Z order.
            /// </summary>
            SW_MINIMIZE = 6,

            /// <summary>
            /// Displays the window as a minimized window. This value is similar to <see cref="ShowWindowCommands.SW_SHOWMINIMIZED"/>, except the window is not activated.
            /// </summary>
            SW_SHOWMINNOACTIVE = 7,

            /// <summary>
            /// Displays the window in its current size and position. This value is similar to <see cref="ShowWindowCommands.SW_SHOW"/>, except that the window is not activated.
            /// </summary>
            SW_SHOWNA = 8,

            /// <summary>
            /// Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when restoring a minimized window.
            /// </summary>
            SW_RESTORE = 9,

            /// <summary>
            /// Sets the show state based on the SW_* value specified in the STARTUPINFO structure passed to the CreateProcess function by the program that started the application.
            /// </summary>
            SW_SHOWDEFAULT = 10,

            /// <summary>
            ///  <b>Windows 2000/XP:</b> Minimizes a window, even if the thread that owns the window is not responding. This flag should only be used when minimizing windows from a different thread.
            /// </summary>
            SW_MAX = 10,
        }

        #region authprovider

        /// <summary>
        /// Local OCC auth provider. It is created only once the main window content has been rendered,
        /// and is kept for later use.
        /// </summary>
        internal OCCAuthProvider AuthProvider
        {
            // Returns null until IsContentRendered is true. Callers such as SyncAvatarImages first
            // await the content-rendered signal so that they get a provider.
            get
            {
                // Double-checked creation. The unlocked test skips the lock on every call once the
                // provider exists, and the repeat inside the lock stops two threads that both saw
                // null from creating two providers.
                if (IsContentRendered && _authProvider is null)
                {
                    lock (_authProviderLock)
                    {
                        if (IsContentRendered && _authProvider is null)
                        {
                            _authProvider = new OCCAuthProvider();
                        }
                    }
                }
                // After the first creation the same instance is returned for the life of this view
                // model, so values set on it, such as AvatarName, persist between calls.
                return _authProvider;
            }
        }
        /// <summary>
        /// Backing field, written only under _authProviderLock inside the AuthProvider getter.
        /// </summary>
        private OCCAuthProvider _authProvider;
        private readonly object _authProviderLock = new();
        /// <summary>
        /// Separate from the auth lock; OnProfileChangedFromUi takes it so that concurrent
        /// selections of the same profile send only one change to the profile manager.
        /// </summary>
        private readonly object _lockObject = new();
        #endregion authprovider
        /// <summary>
        /// Passed to every SendMsgAsync call on the background notification, cache and tray pipes.
        /// </summary>
        public const int PIPE_TIMEOUT = 300000; // 5 minutes
        /// <summary>
        /// Action and label sent to TutorialAnalytics when the tutorial is recalled.
        /// StartHomepageTutorial appends CurrentTutorial to the label, so the homepage case sends
        /// the label followed by the enum member's name.
        /// </summary>
        private readonly string _tutorialRecalledGaEvent = "RecallTutorialClicked";
        private readonly string _tutorialRecalledGaLabel = "RecallTutorial";
        /// <summary>
        /// Starts at HOMEPAGE, so the tutorial button opens the homepage tips until
        /// HandleTutorialToggle reports another tutorial or NONE.
        /// </summary>
        private CommonTutorialEnum _currentTutorial = CommonTutorialEnum.HOMEPAGE;
        #region declare
        /// <summary>
        /// Not readonly because CheckLoggedInState replaces it with FeatureToggle.Instance on every
        /// call, whatever toggle was injected.
        /// </summary>
        private IFeatureToggle _featureToggle;
        /// <summary>
        /// Filled in the full constructor from ProfileSupportedDeviceList and read by
        /// IsProfileSupportedDeviceAttached. The test constructor leaves it null.
        /// </summary>
        private List<AccessoryEnums.AccessoryType> _profileSupportedDevicesList;
        /// <summary>
        /// Snapshot of attached accessory types, rebuilt in the one-time block of LoadedExecute and
        /// on every device change event.
        /// </summary>
        internal HashSet<AccessoryEnums.AccessoryType> _attachedAccessories;
        private readonly IRegionManager _regionManager;
        private readonly ProfileUtilities _gameProfileUtilities;
        private readonly IOCCCommonStore _occStore;
        private readonly IPrimeAnalytics _primeAnalytics;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Null through the public constructor chain until the main window renders; the render
        /// handler then builds a DeviceRegistration from AuthProvider.
        /// </summary>
        private IDeviceRegistration _deviceRegistration;
        private string _userName = string.Empty;
        private string _userId = string.Empty;
        private Visibility _homeVisibility = Visibility.Collapsed;
        private Visibility _userMenuVisibility = Visibility.Hidden;
        private Visibility _notificationsVisibility = Visibility.Hidden;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Defaults to the shared holder instance. Only the test constructor replaces it, and the
        /// full constructor subscribes to its UserLoggedOutEvent.
        /// </summary>
        private readonly ILogoutUtilities _logoutUtilities = LogoutUtilitiesHolder.Instance;
        /// <summary>
        /// The injected aggregator. It carries the notification panel, home navigation, avatar
        /// change, account management and settings tab events. Most other events go through
        /// _eventAggregator, so a publisher and its subscriber must use the same field.
        /// </summary>
        private readonly IEventAggregator _defaultAggregator;
        /// <summary>
        /// The shared Mediator aggregator, assigned in every constructor regardless of what was
        /// injected.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegistryService _registryService;
        private readonly IGamesRepository _gamesRepository;
        private readonly IPrivacyConfiguration _privacyConfiguration;
        private string _profileSavedText = string.Empty;
        private string _profileSortOrder = string.Empty;
        private Visibility _primeBarVisibility = Visibility.Collapsed;
        private bool? _profileComboBoxDropDownOpen = false;
        private Visibility _userLoggedInMenuVisibility = Visibility.Collapsed;
        private Visibility _userLogoutMenuVisibility = Visibility.Collapsed;
        private string _welcomeMessage = string.Empty;
        private Visibility _showWelcomeMessage = Visibility.Collapsed;
        private Visibility _unifiedLoginControlVisibility = Visibility.Collapsed;
        private Visibility _tutorialButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Guard for SyncAvatarImages. Once set true, later calls skip the download for as long as
        /// it stays set.
        /// </summary>
        private bool _downloadInProgress;
        private CryptUtil _cryptUtil;
        private NotificationsRepository _notificationsRepository;
        private DrawingImage? _notificationBadge;
        #endregion declare
        #region properties

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public NotificationsRepository NotificationsRepository => _notificationsRepository ?? (_notificationsRepository = new NotificationsRepository());
        /// <summary>
        /// Recomputed on every read from the first active view of the feature region, so it
        /// reflects any navigation since the last read.
        /// </summary>
        private string CurrentModule => GetCurrentModuleName();
        /// <summary>
        ///      Enables or disables the PrimeBar
        /// </summary>
        public bool IsProfileBarEnabled
        {
            get => _isProfileBarEnabled;
            set => SetProperty(ref _isProfileBarEnabled, IsLoggedIn);
        }

        /// <summary>
        /// Keeps track on what state we are in
        /// </summary>
        internal virtual bool IsLoggedIn
        {
            // Set true by CheckLoggedInState when the stored access token decrypts to non-empty
            // text, and set by GetUserIdFromProfileService from the profile service user id; the
            // logout handlers set it false. ToggleView and the profile save, macro and module
            // handlers branch on it.
            get => _isLoggedIn;
            set => SetProperty(ref _isLoggedIn, value);
        }
        internal bool _isLoggedIn;
        internal virtual bool IsContentRendered
        {
            // Becomes true in the main window render handler and is never set back in this class.
            // AuthProvider creates its provider only once this is true.
            get => _contentRenderred;
            set => SetProperty(ref _contentRenderred, value);
        }
        /// <summary>
        /// Store the username at login, , or get user info
        /// </summary>
        public virtual string UserName
        {
            get => _userName;
            set
            {
                // A null or empty name hides the user tooltip. This setter never turns the tooltip
                // back on; only a direct assignment to UserToolTipVisibility does.
                if (string.IsNullOrEmpty(value))
                {
                    UserToolTipVisibility = false;
                }

                SetProperty(ref _userName, value);
            }
        }
        /// <summary>
        /// Store user's email at login
        /// </summary>
        public virtual string UserId
        {
            get => _userId;
            set => SetProperty(ref _userId, value);
        }

        /// <summary>
        /// The visibility of the home button on the top left corner of the product
        /// </summary>
        public Visibility HomeVisibility
        {
            get => _homeVisibility;
            set => SetProperty(ref _homeVisibility, value);
        }

        /// <summary>
        /// Overlay launch / visibility
        /// </summary>
        public Visibility OverlayVisibility
        {
            get => _overlayVisibility;
            set => SetProperty(ref _overlayVisibility, value);
        }

        /// <summary>
        /// Controls if the notifications icons is present on the Prime bar or not.
        /// </summary>
        public Visibility NotificationsVisibility
        {
            get => _notificationsVisibility;
            set => SetProperty(ref _notificationsVisibility, value);
        }

        /// <summary>
        /// Controls if the username text is present on the PrimeBar.
        /// </summary>
        public bool UserToolTipVisibility
        {
            get => _userToolTipVisibility;
            set => SetProperty(ref _userToolTipVisibility, value);
        }

        /// <summary>
        /// Whether the notifications popup is open. NotificationsExecute toggles it, the popup
        /// close event clears it, ShowNotificationPanelHandler opens it only when false, and
        /// NotificationVisibility logs differently depending on it.
        /// </summary>
        public bool ShowNotificationPopup
        {
            get => _showNotificationPopup;
            set => SetProperty(ref _showNotificationPopup, value);
        }

        /// <summary>
        /// The text that is shown under the profile combobox when a profile is saved.
        /// </summary>
        public virtual string ProfileSavedText
        {
            get => _profileSavedText;

            set => SetProperty(ref _profileSavedText, value);
        }
        /// <summary>
        /// Created in the one-time block of LoadedExecute from ProfileFactory; null before the
        /// first load.
        /// </summary>
        public IProfileProvider ProfileProvider
        {
            get => _profileProvider;
            set => SetProperty(ref _profileProvider, value);
        }
        /// <summary>
        /// How the combobox should sort the profiles.
        /// </summary>
        public string ProfileSortOrder
        {
            get => _profileSortOrder;
            set => SetProperty(ref _profileSortOrder, value);
        }

        /// <summary>
        /// Visibility of the PrimeBar.
        /// </summary>
        public Visibility PrimeBarVisibility
        {
            // Set by UpdatePrimeBarVisibility and HandlePrimeBarToggle. HandlePrimeBarToggle sets
            // it to Visible only while OOBEIsPrimeBarVisible is true, but always collapses it on
            // hide.
            get => _primeBarVisibility;
            set => SetProperty(ref _primeBarVisibility, value);
        }

        /// <summary>
        /// Visibility of the account bar.
        /// </summary>
        public Visibility AccountBarVisibility
        {
            get => _accountBarVisibility;
            set => SetProperty(ref _accountBarVisibility, value);
        }

        /// <summary>
        /// Visibility of the sign-in button.
        /// </summary>
        public Visibility SignInVisibility
        {
            get => _signInVisibility;
            set => SetProperty(ref _signInVisibility, value);
        }

        /// <summary>
        /// Show the "Profile Saved" message instead of the profile types icon.
        /// </summary>
        public bool IsProfileSavedMessageVisible
        {
            get => _isProfileSavedMessageVisible;
            set => SetProperty(ref _isProfileSavedMessageVisible, value);
        }

        /// <summary>
        /// Show or hide profiles dropdown if supported device attached or not.
        /// </summary>
        public Visibility ShowProfileStatus
        {
            // Set Visible in the constructor; nothing else in this class changes it.
            get => _showProfileStatus;
            set => SetProperty(ref _showProfileStatus, value);
        }

        /// <summary>
        /// Background of the profiles dropdown.
        /// </summary>
        public Brush Background
        {
            // Transparent while the profile saved message shows; set to null when the message is
            // dismissed or its storyboard completes.
            get => _background;
            set => SetProperty(ref _background, value);
        }

        /// <summary>
        ///  Visibility of the profiles dropdown.
        /// </summary>
        public Visibility ProfileVisibility
        {
            // Follows EnableGameProfile each time ToggleView runs.
            get => _profileVisibility;
            set => SetProperty(ref _profileVisibility, value);
        }

        /// <summary>
        /// Whether game profiles are enabled and the system is eligible for them.
        /// </summary>
        public virtual bool EnableGameProfile => IsGameProfileFeatureEnabled() && ProfileUtilities.IsProfileEligible();

        /// <summary>
        /// Dropdown closed or not?
        /// </summary>
        public bool? ProfileComboBoxDropDownOpen
        {
            get => _profileComboBoxDropDownOpen;
            set => SetProperty(ref _profileComboBoxDropDownOpen, value);
        }

        /// <summary>
        /// Visibility of the user menu when clicking on user icon.
        /// </summary>
        public Visibility UserLoggedInMenuVisibility
        {
            get => _userLoggedInMenuVisibility;
            set => SetProperty(ref _userLoggedInMenuVisibility, value);
        }

        /// <summary>
        /// Visibility of the user menu when clicking on user icon.
        /// </summary>
        public Visibility UserLogoutMenuVisibility
        {
            get => _userLogoutMenuVisibility;
            set => SetProperty(ref _userLogoutMenuVisibility, value);
        }

        /// <summary>
        /// Gets or sets the welcome text.
        /// </summary>
        public string WelcomeMessage
        {
            get => _welcomeMessage;
            set => SetProperty(ref _welcomeMessage, value);
        }

        /// <summary>
        /// Visibility of the welcome message.
        /// Show the "Welcome" message.
        /// </summary>
        public Visibility ShowWelcomMessage
        {
            get => _showWelcomeMessage;
            set => SetProperty(ref _showWelcomeMessage, value);
        }
        /// <summary>
        /// The profile image should be shown.
        /// </summary>
        public bool ProfileImage
        {
            get => _profileImage;
            set => SetProperty(ref _profileImage, value);
        }
        /// <summary>
        /// Public backing field. Writing it directly skips change notification, so bindings update
        /// only through ProfileImage.
        /// </summary>
        public bool _profileImage;

        /// <summary>
        /// Sign in text.
        /// </summary>
        public string SignIntoPrimeText
        {
            get => _signIntoPrimeText;
            set => SetProperty(ref _signIntoPrimeText, value);
        }

        /// <summary>
        /// Visibility of the prime bar signin text.
        /// </summary>
        public Visibility LoginStatusVisibility
        {
            // Collapsed in the constructor and again at the start of every ToggleView.
            get => _loginStatusVisibility;
            set => SetProperty(ref _loginStatusVisibility, value);
        }

        /// <summary>
        /// Show the unified login sign in components
        /// </summary>
        public Visibility UnifiedLoginControlVisibility
        {
            // Visible from the constructor and reset to Visible by every ToggleView.
            get => _unifiedLoginControlVisibility;
            set => SetProperty(ref _unifiedLoginControlVisibility, value);
        }

        /// <summary>
        /// Don't trigger any action for unit tests
        /// </summary>
        public bool SetUpForUnitTests
        {
            // When true, SetAvatarIfExists does nothing and LoadedExecute skips loading the
            // default avatar. This lets the view model run without application resources.
            get => _setUpForUnitTests; set => SetProperty(ref _setUpForUnitTests, value);
        }

        /// <summary>
        /// Tracks if the tutorial is open to not show certain tooltips when clicking on prime bar buttons
        /// </summary>
        public bool IsTutorialOpen
        {
            // Gates StartTutorialCommand: its can-execute check is false while this is true.
            // StartHomepageTutorial sets it true and TutorialExit sets it false.
            get => _isTutorialOpen;
            set => SetProperty(ref _isTutorialOpen, value);
        }

        /// <summary>
        /// Replaced wholesale by PopulateHomePageTutorials rather than edited in place, so the view
        /// sees one change notification per tutorial start.
        /// </summary>
        public ObservableCollection<TutorialTip> HomepageTutorials
        {
            get => _homepageTutorials;
            private set => SetProperty(ref _homepageTutorials, value);
        }

        public Visibility TutorialButtonVisibility
        {
            get => _tutorialButtonVisibility;
            set => SetProperty(ref _tutorialButtonVisibility, value);
        }

        /// <summary>
        /// False when HandleTutorialToggle receives NONE, true for any other tutorial; the
        /// constructors start it true.
        /// </summary>
        public bool TutorialButtonIsEnabled
        {
            get => _tutorialButtonIsEnabled;
            set => SetProperty(ref _tutorialButtonIsEnabled, value);
        }

        /// <summary>
        /// Tracks whether the first-run flow allows the bar to show. It is true from the full
        /// constructor, updated by UpdatePrimeBarVisibility, and read by HandlePrimeBarToggle
        /// before it makes the bar visible. The test constructor leaves it false.
        /// </summary>
        private bool OOBEIsPrimeBarVisible { get; set; }

        /// <summary>
        /// The notification badge, a 9+ indicator on the notification icon for number of notifications
        /// </summary>
        public DrawingImage? NotificationBadge
        {
            get => _notificationBadge;
            // Raises the change notification even when the same badge object is assigned again, so
            // the view redraws on every badge update.
            set
            {
                _notificationBadge = value;
                RaisePropertyChanged("NotificationBadge");
            }
        }

        /// <summary>
        /// Built in the full constructor with a can-execute check on IsTutorialOpen; null after the
        /// test constructor.
        /// </summary>
        public ICommand StartTutorialCommand { get; }

        /// <summary>
        /// Created last in the full constructor. OnConsentChangedEvent forwards consent changes to
        /// it so it can re-evaluate whether the AI feature must be turned off.
        /// </summary>
        public OmenAIStateManager OmenAIStateManager { get; }

        #endregion properties

        #region ICommand Properties

        /// <summary>
        /// command for the home button on OCC top left product corner indicator
        /// </summary>
        public DelegateCommand HomeCommand { get; set; }

        /// <summary>
        /// command for the overlays button on OCC top left product corner indicator
        /// </summary>
        public DelegateCommand OverlayCommand { get; set; }

        /// <summary>
        /// command for the overlays button
        /// </summary>
        public DelegateCommand OverlayCommandLeftNav { get; set; }

        /// <summary>
        /// Gets the command for displaying user menu.
        /// </summary>
        public DelegateCommand UserMenuCommand { get; set; }

        /// <summary>
        /// Gets the command for toggling the notifications panel.
        /// </summary>
        public DelegateCommand NotificationsCommand { get; set; }

        /// <summary>
        /// Gets the command for opening settings.
        /// </summary>
        public DelegateCommand OpenSettingsCommand { get; }

        /// <summary>
        /// Gets the command for the Create New Profile button.
        /// </summary>
        public DelegateCommand CreateNewProfileCommand { get; set; }
        /// <summary>
        /// Gets the command for launch profiles manager.
        /// </summary>
        public DelegateCommand GoToProfilesCommand { get; set; }

        /// <summary>
        /// Gets the my account command.
        /// </summary>
        public DelegateCommand MyAccountCommand { get; set; }

        /// <summary>
        /// Gets the sign out command.
        /// </summary>
        public DelegateCommand SignOutCommand { get; set; }

        /// <summary>
        /// Gets the dismiss menu command.
        /// </summary>
        public DelegateCommand DismissMenuCommand { get; set; }

        /// <summary>
        /// Gets the sign in command.
        /// </summary>
        public DelegateCommand SignInCommand { get; set; }

        /// <summary>
        /// Gets the load command.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        /// Gets the unload command.
        /// </summary>
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// Gets the sign command.
        /// </summary>
        public DelegateCommand SignCommand { get; set; }
        /// <summary>
        /// Gets the dismiss prime bar profile saved message.
        /// </summary>
        public DelegateCommand DismissProfileSavedMessageCommand { get; set; }

        #endregion ICommand Properties

        #region Private Variables

        private bool _contentRenderred;
        /// <summary>
        /// Set true by CheckEmbargo when an embargo view is active in the entire region, and never
        /// cleared in this class. Once set, HandlePrimeBarToggle returns at its first check for the
        /// rest of this instance's life.
        /// </summary>
        private bool _isEmbargoed;
        private readonly AccountInfoHelper _accountInfoHelper;
        /// <summary>
        /// Used only to probe whether its server exists during the overlay launch. The pipe name
        /// ends with the current session id, so each Windows session talks to its own helper.
        /// </summary>
        private readonly PipeClient _pipeOverlayHelperClient;
        private bool _isProfileBarEnabled;
        private Visibility _overlayVisibility;
        private bool _userToolTipVisibility;

        private bool _showNotificationPopup = false;

        private IProfileProvider? _profileProvider = null;

        /// <summary>
        /// Visibility of the account bar.
        /// </summary>
        private Visibility _accountBarVisibility;

        /// <summary>
        /// Visibility of the sign-in button.
        /// </summary>
        private Visibility _signInVisibility;

        /// <summary>
        /// Display message that profile is saved instead of the current user profile icon.
        /// </summary>
        private bool _isProfileSavedMessageVisible;

        /// <summary>
        /// Show or hide profiles dropdown if supported device attached or not.
        /// </summary>
        private Visibility _showProfileStatus = Visibility.Visible;

        /// <summary>
        /// Background of the profiles dropdown.
        /// </summary>
        private Brush _background;

        /// <summary>
        /// Visibility of the profiles dropdown.
        /// </summary>
        private Visibility _profileVisibility;

        /// <summary>
        /// The prime bar sign in text.
        /// </summary>
        private string _signIntoPrimeText;

        /// <summary>
        /// Visibility of the prime bar sign in text.
        /// </summary>
        private Visibility _loginStatusVisibility;
        private bool _setUpForUnitTests;
        private bool _isTutorialOpen;
        private ObservableCollection<TutorialTip> _homepageTutorials;
        private bool _tutorialButtonIsEnabled;
        private ImageSource _avatarImageSource;
        /// <summary>
        /// Used three ways in the overlay launch: as the limit on helper-pipe probes, as the period
        /// of launcher restarts in the status loop, and as the first Task.Delay in milliseconds.
        /// </summary>
        private const int RETRY_COUNT = 10;
        /// <summary>
        /// Milliseconds slept between helper-pipe probes and after each launcher start and each
        /// terminate message.
        /// </summary>
        private const int DELAY_TIME = 100;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimeBarControlViewModel"/> class.
        /// </summary>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="analyticsService">The analytic service.</param>
        public PrimeBarControlViewModel(IRegionManager regionManager, IDialogService dialogService, IEventAggregator eventAggregator, IAnalyticsService analyticsService, IGamesRepository gamesRepository, IRegistryService registryService, IPrivacyConfiguration privacyConfiguration)
            : this(regionManager, FeatureToggle.Instance, eventAggregator, new ProfileUtilities(new GameProfileStore(), gamesRepository, null), new OCCCommonStore(), dialogService, new PrimeAnalytics.PrimeAnalytics(), analyticsService, registryService, gamesRepository, privacyConfiguration)
        {
            // By the time this body runs, the chain has built the default collaborators: the
            // shared feature toggle, a ProfileUtilities over a new GameProfileStore, a new
            // OCCCommonStore and PrimeAnalytics. It has then gone through the internal constructor
            // into the full one.
            this.LogInfo("regionmanager, dialogservice, eventAggregator");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimeBarControlViewModel"/> class.
        /// </summary>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="featureToggle"></param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="gameProfileUtilities">The game profile utilities.</param>
        /// <param name="occStore">The OCC common store.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="primeAnalytics">The prime analytics service.</param>
        internal PrimeBarControlViewModel(IRegionManager regionManager, IFeatureToggle featureToggle, IEventAggregator eventAggregator, ProfileUtilities gameProfileUtilities, IOCCCommonStore occStore, IDialogService dialogService, IPrimeAnalytics primeAnalytics, IAnalyticsService analyticsService, IRegistryService registryService, IGamesRepository gamesRepository, IPrivacyConfiguration privacyConfiguration)
            : this(regionManager, featureToggle, eventAggregator, gameProfileUtilities, occStore, null, dialogService, primeAnalytics, analyticsService, registryService, gamesRepository, privacyConfiguration)
        {
            // Forwards with a null device registration; the render handler creates the real one
            // later.
            this.LogInfo("regionmanager, featureToggle, eventAggregator, profileUtilities, occstore, dialogservice, primeAnalytics");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimeBarControlViewModel"/> class.
        /// </summary>
        /// <param name="setupForUnitTest">The setup for unit test.</param>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="featureToggle">The feature toggle.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="gameProfileUtilities">The game profile utilities.</param>
        /// <param name="occStore">The OCC common store.</param>
        /// <param name="logoutUtils">The logout utilities.</param>
        /// <param name="primeAnalytics">The prime analytics.</param>
        internal PrimeBarControlViewModel(bool setupForUnitTest, IRegionManager regionManager, IFeatureToggle featureToggle, IEventAggregator eventAggregator, ProfileUtilities gameProfileUtilities, IOCCCommonStore occStore, ILogoutUtilities logoutUtils, IPrimeAnalytics primeAnalytics, IAnalyticsService analyticsService, IRegistryService registryService)
        {
            // Test constructor. It stores the fields and subscribes only the two tutorial tracking
            // events. No commands, pipe servers, aggregator subscriptions or render handler are
            // set up, and _dialogService, _gamesRepository and _pipeOverlayHelperClient stay null.
            this.LogInfo(
                "setupForUnitTest, regionManager, featureToggle, eventAggregator, gameProfileUtilities, occStore, logoutUtils, primeAnalytics");
            // Written to the field rather than through the property, so no change notification is
            // raised during construction.
            this._setUpForUnitTests = setupForUnitTest;

            this._regionManager = regionManager;
            this._featureToggle = featureToggle;
            this._defaultAggregator = eventAggregator;
            this._gameProfileUtilities = gameProfileUtilities;
            this._occStore = occStore;
            this._logoutUtilities = logoutUtils;
            this._primeAnalytics = primeAnalytics;
            this._analyticsService = analyticsService;
            this._cryptUtil = new CryptUtil();
            // The injected aggregator is kept as _defaultAggregator; this shared one carries the
            // remaining events.
            this._eventAggregator = Mediator.EventAggregator;

            this._registryService = registryService;

            this.TutorialButtonVisibility = Visibility.Visible;
            this.TutorialButtonIsEnabled = true;
            // Static events. Their handlers keep this instance reachable until UnloadedExecute
            // removes them.
            TutorialTrackingEvents.TutorialScreenEvent += this.TutorialTipEvent_ScreenViewChangeEvent;
            TutorialTrackingEvents.TutorialTrackEvent += this.TutorialTipEvent_TutorialGAEvent;
        }

        internal PrimeBarControlViewModel(IRegionManager regionManager, IFeatureToggle featureToggle, IEventAggregator eventAggregator, ProfileUtilities gameProfileUtilities, IOCCCommonStore occStore, IDeviceRegistration deviceRegistration, IDialogService dialogService, IPrimeAnalytics primeAnalytics, IAnalyticsService analyticsService, IRegistryService registryService, IGamesRepository gamesRepository, IPrivacyConfiguration privacyConfiguration)
        {
            // Registered before any field is assigned. OnProfileChangedFromBg reads only
            // ProfileManager and the dispatcher, so an early callback does not depend on the rest
            // of construction.
            ProfileManager.Instance.SubscribeProfileChangedFromPipeCommand(
                new ProfileChangeFromPipeCommandHandler(this.OnProfileChangedFromBg));

            this._regionManager = regionManager;
            this._featureToggle = featureToggle;
            this._defaultAggregator = eventAggregator;
            this._gameProfileUtilities = gameProfileUtilities;
            this._occStore = occStore;
            this._deviceRegistration = deviceRegistration;
            this._dialogService = dialogService;
            this._primeAnalytics = primeAnalytics;
            this._analyticsService = analyticsService;
            this._registryService = registryService;
            _gamesRepository = gamesRepository;
            _privacyConfiguration = privacyConfiguration;
            // Commands bind to private handlers. OverlayCommand and OverlayCommandLeftNav differ
            // only in the analytics value they pass to OverlayExecuteFunc.
            this.MyAccountCommand = new DelegateCommand(this.MyAccountExecute);
            this.SignOutCommand = new DelegateCommand(this.SignOutExecute);
            this.DismissMenuCommand = new DelegateCommand(this.DismissMenuExecute);
            this.NotificationsCommand = new DelegateCommand(this.NotificationsExecute);
            this.CreateNewProfileCommand = new DelegateCommand(this.CreateNewProfileExecute);
            this.GoToProfilesCommand = new DelegateCommand(this.GoToProfilesExecute);
            this.UserMenuCommand = new DelegateCommand(this.UserMenuExecute);
            this.SignInCommand = new DelegateCommand(this.SignInExecute);
            this.LoadedCommand = new DelegateCommand(this.LoadedExecute);
            this.UnloadedCommand = new DelegateCommand(this.UnloadedExecute);
            this.SignCommand = new DelegateCommand(this.SignCommandExecute);
            this.HomeCommand = new DelegateCommand(this.HomeExecute);
            this.OverlayCommand = new DelegateCommand(this.OverlayExecute);
            this.OverlayCommandLeftNav = new DelegateCommand(this.OverlayExecuteLeftNav);
            // Uses the shared UI DelegateCommand type, which takes a can-execute delegate, so the
            // tutorial cannot be restarted while it is open.
            this.StartTutorialCommand = new IXVEVO.Omen.Shared.UI.DelegateCommand(this.StartHomepageTutorial, () => !IsTutorialOpen);
            this.LogInfo($"PlatformLinkingVisibility: Country: {this._featureToggle.GetCountryCodeSync()}, Feature Enabled: {this._featureToggle.ShouldEnableGamePlatformLinking()}, TestReleaseVersion: {this._featureToggle.GetTestReleaseVersion()}");

            // A new parameters provider is built on every click, so the dialog gets the toggle
            // values of that moment.
            this.OpenSettingsCommand = new DelegateCommand(() =>
            {
                SharedSettingsDialogParametersProvider sharedSettingsDialogParametersProvider = new(_featureToggle);
                _dialogService.ShowDialog("SettingsDialog", sharedSettingsDialogParametersProvider.GetSharedSettingsDialogParameters(), null);
            });
            DismissProfileSavedMessageCommand = new DelegateCommand(this.DismissProfileSavedMessage);
            // The handler stays attached to the long-lived utilities object; UnloadedExecute does
            // not remove it.
            _logoutUtilities.UserLoggedOutEvent += this.LogoutUtilities_UserLoggedOutEvent;
            _eventAggregator = Mediator.EventAggregator;
            _profileSupportedDevicesList = new List<AccessoryEnums.AccessoryType>();
            // The first time the bar is shown, HandlePrimeBarToggle unsubscribes
            // OnEntireRegionModuleDone, so this handler normally runs once.
            NotificationCheckAsyncEvent.Instance.Subscribe(OnEntireRegionModuleDone);
            // Removing before adding keeps a single registration if the same handler was already
            // attached.
            eventAggregator.GetEvent<AvatarImageChanged>().Unsubscribe(AvatarImageChangedHandler);
            eventAggregator.GetEvent<AvatarImageChanged>().Subscribe(AvatarImageChangedHandler);
            // UnloadedExecute removes these two handlers and LoadedExecute re-adds them with the
            // same remove-then-add pattern.
            _defaultAggregator.GetEvent<ShowNotificationPanelEvent>().Subscribe(this.ShowNotificationPanelHandler);
            _defaultAggregator.GetEvent<UnifiedNavigateToHomePage>().Subscribe(this.ShowHomePage);
            // The bool payload drives both the bar visibility and the first-run visibility flag.
            _eventAggregator.Subscribe<PrimeBarVisibilityEvent, bool>(this.UpdatePrimeBarVisibility);
            _eventAggregator.Subscribe<GameTimeTrackingToggled, bool>(HandleGameTimeTrackingToggled);
            // Lets HandlePrimeBarToggle show the bar until a PrimeBarVisibilityEvent says
            // otherwise.
            this.OOBEIsPrimeBarVisible = true;
            this.TutorialButtonVisibility = Visibility.Visible;
            this.TutorialButtonIsEnabled = true;
            // LoadedExecute removes and re-adds these, so they stay single even though both places
            // attach them.
            TutorialTrackingEvents.TutorialScreenEvent += this.TutorialTipEvent_ScreenViewChangeEvent;
            TutorialTrackingEvents.TutorialTrackEvent += this.TutorialTipEvent_TutorialGAEvent;
            SharedSettingsEvents.DisplayReleaseNotesLinkClickEvent += this.SharedSettings_ShowReleaseNotesEvent;
            this._accountInfoHelper = new AccountInfoHelper();
            // Must run before any handler calls IsProfileSupportedDeviceAttached, which iterates
            // this list.
            this.SetProfileSupportedDevicesList();
            // With toast notifications enabled, the icon becomes visible and an hourly timer
            // starts. Only a local variable holds the timer and nothing in this class stops it.
            // Its Elapsed handler runs on a thread-pool thread.
            if (_featureToggle.ShouldEnableToastNotifications())
            {
                NotificationsVisibility = Visibility.Visible;
                var timer = new System.Timers.Timer(Core.Utilities.Constants.SEC_IN_MS * 60 * 60); //1hour
                timer.Elapsed += this.RefreshTimer_Tick;
                timer.Start();
            }

            // Signed-out defaults; ToggleView later recomputes the same visibilities.
            SignIntoPrimeText = Resources.Prime_LoginToPrime;
            ShowProfileStatus = Visibility.Visible;
            LoginStatusVisibility = Visibility.Collapsed;
            UserMenuVisibility = Visibility.Collapsed;
            UnifiedLoginControlVisibility = Visibility.Visible;
            // Background processes push notification lists over these two pipe servers.
            // UpdateNotificationBadge works on the message directly, while
            // HandleNewFloatingNotificationUpdate posts its work to the dispatcher. Both treat a
            // message that is not a notification list as null.
            var notifBgPipeServer = new SecurePipeServer("IXVEVO.Omen.Background.NotificationBadgeUpdate", UpdateNotificationBadge, false, null);
            notifBgPipeServer.StartServer();
            var floatingNotifBgPipeServer = new SecurePipeServer("IXVEVO.Omen.Background.FloatingNotificationBg", HandleNewFloatingNotificationUpdate, false, null);
            floatingNotifBgPipeServer.StartServer();
            // Static event. Its handler finishes the setup that needs the rendered window and the
            // auth provider.
            MainWindowContentRenderedEventHandler.EventHandler += MainWindowContentRenderedEventHandler_EventHandler;

            // The session id suffix means only the helper in the current Windows session matches.
            this._pipeOverlayHelperClient = new PipeClient("IXVEVO.Omen.OverlayHelper.DesktopApp" + Process.GetCurrentProcess().SessionId);

            // CheckLoginHandler just re-runs the network check, which can republish login
            // completion.
            _eventAggregator.GetEvent<CheckLoginEvent>().Subscribe(CheckLoginHandler);
            _eventAggregator.GetEvent<IXVEVO.Omen.Core.Common.Events.NetworkStatusChangedEvent>().Subscribe(NetworkStatusChanged);
            _eventAggregator.GetEvent<UnifiedLoginDismissLoginEvent>().Subscribe(UnifiedLoginCompletedHandler);
            // Runs on a background thread because the handler waits for a configured delay before
            // querying the linked platforms.
            _eventAggregator.GetEvent<FetchPlatformEvent>().Subscribe(FetchPlatformHandler, ThreadOption.BackgroundThread);
            _eventAggregator.GetEvent<SignInEvent>().Subscribe(SignInHandler);

            // The async lambda becomes a void delegate, so the publisher returns without waiting
            // for the resync to finish.
            _eventAggregator.GetEvent<PlatformLinkingResyncEvent>()
                .Subscribe(async (string payload) =>
                {
                    await ResyncPlatformAsync(payload);
                }, ThreadOption.BackgroundThread);
            // Subscribed on a background thread; CheckFirstLaunchAndStartTutorial marshals to the
            // UI thread itself before opening the tutorial.
            _eventAggregator.GetEvent<StartHomepageTutorialEvent>().Subscribe(this.CheckFirstLaunchAndStartTutorial, ThreadOption.BackgroundThread);
            _eventAggregator.Subscribe<ConsentChangedEvent, ConsentChangedEventArgs>(this.OnConsentChangedEvent);
            // Built with its own toggle helper over the registry service and the shared
            // aggregator.
            OmenAIStateManager = new OmenAIStateManager(_eventAggregator, _gamesRepository, _privacyConfiguration, _featureToggle, new OmenAIToggleHelper(registryService, _eventAggregator));
        }

        private void HandleGameTimeTrackingToggled(bool toggledOn)
        {
            // Records analytics only.
            _primeAnalytics.GameTimeToggleButtonClicked(toggledOn);
        }

        public void UpdatePrimeBarVisibility(bool showPrimeBar)
        {
            // Also updates OOBEIsPrimeBarVisible, so a later HandlePrimeBarToggle(true) respects a
            // hide requested here.
            PrimeBarVisibility = showPrimeBar ? Visibility.Visible : Visibility.Collapsed;
            OOBEIsPrimeBarVisible = showPrimeBar;
        }
        private void CheckLoginHandler()
        {
            // A login check reuses the network handler. It republishes network status and, when
            // online and signed in, login completion.
            NetworkStatusChanged();
        }
        public void UnifiedLoginCompletedHandler()
        {
            // Fires when the login UI is dismissed. It publishes completion only if the stored
            // login status says signed in, so a cancelled login publishes nothing.
            if (LoginStatusPublisherStorage.Instance.GetLoginStatus())
            {
                PublishUnifiedLoginCompletedEvent();
            }
        }

        private void PublishUnifiedLoginCompletedEvent()
        {
            _eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Publish();
        }

        private void FetchPlatformHandler()
        {
            // Reads a delay in seconds from the settings root; for a value of 3 the task waits
            // 3000 ms before fetching.
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot("ForcePLAnimation", out int forcePLAnimationAlSec);
            // The fetch and the payload publish both happen on a thread-pool thread, so
            // subscribers registered with the publisher-thread option run on that thread.
            Task.Run(async () =>
            {
                await Task.Delay(forcePLAnimationAlSec * 1000);
                var helper = new GamePlatformLinkingHelper(_eventAggregator, _registryService, _featureToggle);
                var response = helper.RetrieveSupportedLinkedPlatforms();
                _eventAggregator.GetEvent<FetchPlatformPayloadEvent>().Publish(response);
            });
        }

        private void SignInHandler()
        {
            // Sign-in requests from elsewhere become the same OCCLoginSelectedEvent that the user
            // icon publishes.
            _eventAggregator.GetEvent<OCCLoginSelectedEvent>().Publish(SharedAnalyticsConstants.StepLabel);
        }

        private async Task ResyncPlatformAsync(string platform)
        {
            // A new helper per request; it shares no state with the one in FetchPlatformHandler.
            var helper = new GamePlatformLinkingHelper(_eventAggregator, _registryService, _featureToggle);
            bool isSuccess = await helper.ResyncPlatformAsync(platform);
            // The completion event is always published with the outcome, so the requester also
            // learns about failures; ResyncedGamePlatformEvent follows only on success.
            _eventAggregator.GetEvent<PlatformLinkingResyncCompleteEvent>().Publish(new PlatformSuccessEventPayload(platform, isSuccess));
            if (isSuccess)
            {
                _eventAggregator.Publish<ResyncedGamePlatformEvent, string>(platform);
            }
        }
        private void NetworkStatusChanged()
        {
            // Availability is sampled once, and the same value is both published and tested.
            bool isInternetAvailable = Networking.IsInternetAvailable;
            _eventAggregator.GetEvent<IXVEVO.Omen.SharedSettings.Events.NetworkStatusChangedEvent>().Publish(isInternetAvailable);
            if (isInternetAvailable && LoginStatusPublisherStorage.Instance.GetLoginStatus())
            {
                PublishUnifiedLoginCompletedEvent();
            }
        }
        public ImageSource AvatarImageSource
        {
            get => _avatarImageSource;
            set => SetProperty(ref _avatarImageSource, value);
        }
        /// <summary>
        /// If the file exists, the bitmap is built and assigned on the UI thread. Otherwise the
        /// small default avatar is assigned and an error modal is shown through the dialog service.
        /// </summary>
        private void SetAvatarImageIfExists(string path)
        {
            if (File.Exists(path))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var newAvatarImageLocation = new Uri(path);
                    var newAvatarImageSource = new BitmapImage(newAvatarImageLocation);
                    this.AvatarImageSource = newAvatarImageSource;
                });
            }
            else
            {
                // The default image URI comes from an application resource, so the running
                // application must define that key.
                var newAvatarImageLocation = new Uri(Application.Current.FindResource("AvatarDefaultImageSmallUri").ToString());
                var newAvatarImageSource = new BitmapImage(newAvatarImageLocation);
                this.AvatarImageSource = newAvatarImageSource;
                DialogParameters dialogParameters = new DialogParameters();
                dialogParameters.Add("ViewEnum", LoginModalEnum.ErrorModal);
                dialogParameters.Add("ErrorMessage", IXVEVO.Omen.Features.Services.Login.Modal.Properties.Resources.Avatar_User_Load_Fail);
                _dialogService.ShowDialog("BaseModalView", dialogParameters, null);
            }
        }
        /// <summary>
        /// Acts only when the avatar feature is off: it replaces the avatar with the bundled
        /// player-menu image. With the feature on, it leaves the current image unchanged.
        /// </summary>
        private void SetAvatarIfExists()
        {
            if (SetUpForUnitTests) { return; }

            if (!this._featureToggle.ShouldEnableAvatar())
            {
                var avatarDefaultImageUri = new Uri("pack://application:,,,/IXVEVO.Omen.Features.Services.Homepage.Prime.Module;component/Resources/Images/Button_Player_menu.png");
                var newAvatarImageLocation = avatarDefaultImageUri;
                var newAvatarImageSource = new BitmapImage(newAvatarImageLocation);
                this.AvatarImageSource = newAvatarImageSource;
            }
        }

        /// <summary>
        /// Downloads avatar images for the signed-in user. It waits for the main window to render,
        /// because AuthProvider is null before that, and then requires a token. It syncs the
        /// current avatar name from the vault if there is one, and finally calls SyncImages with an
        /// empty name.
        /// </summary>
        private async Task SyncAvatarImages(string path)
        {
            try
            {
                // ConfigureAwait(false) means the rest runs off the UI thread; nothing below
                // touches UI elements.
                await MainWindowContentRenderedEventHandler.AwaitMainWindowContentRendered().ConfigureAwait(false);

                // Read once into a local so that the null check and the later use see the same
                // instance.
                var authProvider = this.AuthProvider;

                // All three conditions must hold: no download started yet, a provider exists, and
                // the provider returns a token.
                if ((!this._downloadInProgress) && authProvider is not null && authProvider.GetToken() != null)
                {
                    this._downloadInProgress = true;
                    var clientConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
                    // The stored avatar name is decrypted from the vault; an empty name skips the
                    // named sync.
                    var currentAvatarName = CryptUtil.ConvertToUnsecureString(OmenVault.GetFromVault(OmenVault.VaultKeys.AvatarName));
                    if (!string.IsNullOrEmpty(currentAvatarName))
                    {
                        await Task.Run(async () =>
                        {
                            await clientConfig.SyncImages(currentAvatarName).ConfigureAwait(false);
                        });
                    }

                    await Task.Run(async () =>
                    {
                        await clientConfig.SyncImages("").ConfigureAwait(false);
                    });
                }
            }
            catch (Exception)
            {
                // Any failure, such as a vault or network error, is logged and swallowed. This
                // keeps the fire-and-forget caller in ToggleView unaffected.
                CoreUtilitiesLogger.LogInfo("PrimeBarControlViewModel: Unable to download image");
            }
        }

        /// <summary>
        /// Entry point of StartTutorialCommand and of the first-launch path. HOMEPAGE builds the
        /// tips here and opens them locally. Any other value except NONE is handed on through
        /// TutorialShowEvent. NONE does nothing beyond the analytics call.
        /// </summary>
        internal void StartHomepageTutorial()
        {
            try
            {
                // Fire-and-forget analytics; the label is the recall label followed by the enum
                // member's name.
                TutorialAnalytics.TutorialEventAction(_tutorialRecalledGaEvent, _tutorialRecalledGaLabel + CurrentTutorial).ConfigureAwait(false);
                if (CurrentTutorial == CommonTutorialEnum.HOMEPAGE)
                {
                    // The collapse is published before the tips are built and IsTutorialOpen is
                    // set, so the menu changes before the overlay appears.
                    this._eventAggregator.Publish<CollapseLeftNavMenuItemsEvent>();
                    PopulateHomePageTutorials();
                    this.IsTutorialOpen = true;
                }
                else if (CurrentTutorial != CommonTutorialEnum.NONE)
                {
                    this._eventAggregator.Publish<TutorialShowEvent, CommonTutorialEnum>(CurrentTutorial);
                }
            }
            catch (Exception e)
            {
                // On failure the tutorial is still requested through the event, so a listener can
                // show it even when building the homepage tips threw.
                this._eventAggregator.GetEvent<TutorialShowEvent>().Publish(CurrentTutorial);
                this.LogException(e);
            }
        }
        /// <summary>
        /// Sends the Google Analytics tracking for the tutorial tip link click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void TutorialTipEvent_TutorialGAEvent(object sender, TutorialActionEventArgs e)
        {
            // Analytics first; the fill-in below runs for every tracked action.
            TutorialAnalytics.TutorialEventAction(e.Action, e.Label).ConfigureAwait(false);

            // The AI tip is created with a null Target. On the first tracked action after the tips
            // exist, it is bound to the first element named WidgetGridBorder, and it keeps that
            // binding afterwards.
            TutorialTip? omenAiTutorial = HomepageTutorials?.FirstOrDefault(omenAiTutorial => omenAiTutorial.Name.Equals(IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities.PrimeModuleStatics.TutorialOmenAiTipName));
            if (omenAiTutorial != null && omenAiTutorial.Target == null)
            {
                omenAiTutorial.Target = GetChildObjects<FrameworkElement>("WidgetGridBorder", false).FirstOrDefault();
            }

        }

        private void SharedSettings_ShowReleaseNotesEvent(object? sender, EventArgs e)
        {
            // Forwards the static settings event onto the shared aggregator, with the source name
            // as payload.
            _eventAggregator.Publish<ShowReleaseNotesDialogEvent, string>("SharedSettings");
        }

        /// <summary>
        /// This event is specific for updating elements that may cause the tutorial offsets to become invalidated after a
        /// change in a tutorial screen is made. <para />
        /// Exclusion of sending analytics events relating to this changed screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void TutorialTipEvent_ScreenViewChangeEvent(object sender, TutorialScreenEventArgs e)
        {
            // When the AI tip's screen is shown, the home widgets group is expanded so that its
            // target is on screen.
            if (e.Screen == IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities.PrimeModuleStatics.TutorialOmenAiTipName)
            {
                // The cast of DataContext requires every element named GroupExpander to hold an
                // ExpandableListGroup.
                var omenAiWidgetExpander = GetChildObjects<Expander>("GroupExpander", false).FirstOrDefault(widgetExpander => ((ExpandableListGroup)widgetExpander.DataContext).Id == ListType.OmenHomeWidgets);
                if (omenAiWidgetExpander != null)
                {
                    omenAiWidgetExpander.IsExpanded = true;
                }
            }
            TutorialAnalytics.TutorialScreenViewHit(e.Screen).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the tips shown in the homepage tutorial.
        /// </summary>
        private void PopulateHomePageTutorials()
        {
            // Tips are collected in a new collection and assigned at the end, and their order is
            // the display order. That order is optimizer, then games and deals when toggled on,
            // gallery, device, the tutorial-button tip, and the AI tip when its toggle is on.
            ObservableCollection<TutorialTip> tutorials = new ObservableCollection<TutorialTip>();

            // The menu tips need the main window's menu; when it is not found, only the AI tip can
            // be added.
            FrameworkElement? menuContent = Application.Current.MainWindow?.FindName("MenuContent") as FrameworkElement;

            // Offsets are scaled by the tutorial scale. With a scale of 1.5, each menu tip gets a
            // horizontal offset of -10.5 and a vertical offset of 15, and the tutorial-button tip
            // a horizontal offset of 22.5.
            double tutorialScaleValue = TutorialScaleEvent.TutorialScaleValue;
            int OffsetX = -7;
            int OffsetY = 10;

            if (menuContent != null)
            {
                // MenuContent must be a ContentControl whose content is a FrameworkElement; this
                // cast sits outside the try block below.
                var menuContentValue = (FrameworkElement)((ContentControl)menuContent).Content;

                ItemsControl? FeaturesList = menuContentValue.FindName("FeaturesList") as ItemsControl;
                ItemsControl? GearList = menuContentValue.FindName("GearList") as ItemsControl;
                try
                {
                    // Feature tips are added only when the first menu item's type is named
                    // MultilevelMenuItem. The items are then read as dynamic and matched on their
                    // Feature property.
                    if (FeaturesList is not null && FeaturesList.Items[0].GetType().Name == "MultilevelMenuItem")
                    {
                        var featuresListItems = FeaturesList.Items.Cast<dynamic>();
                        // ContainerFromItem returns the generated UI container for the matching
                        // item. It is null when no item matches or the container is not generated
                        // yet, and the tip then has no target.
                        var boosterContainer = FeaturesList.ItemContainerGenerator.ContainerFromItem(featuresListItems.FirstOrDefault(x => x.Feature == FeatureServices.Booster));
                        var galleryContainer = FeaturesList.ItemContainerGenerator.ContainerFromItem(featuresListItems.FirstOrDefault(x => x.Feature == FeatureServices.ImageGallery));

                        tutorials.Add(new TutorialTip(tutorialScaleValue)
                        {
                            Name = PrimeModuleStatics.TutorialOptimizerTipName,
                            Description = Resources.BoosterTutorialDescription,
                            Heading = Resources.OptimizerTutorialHeading,
                            Image = (ImageSource)Application.Current.FindResource("OptimizerTutorialImage"),
                            PreferredPlacement = TutorialTipPlacementMode.Right,
                            RelativeHorizontalOffset = OffsetX * tutorialScaleValue,
                            RelativeVerticalOffset = OffsetY * tutorialScaleValue,
                            Target = boosterContainer as FrameworkElement
                        });

                        // The games and deals tips depend on the same toggles that decide whether
                        // those menu entries exist.
                        if (_featureToggle.ShouldEnableGameLauncher())
                        {
                            var featuresSinZone = FeaturesList.ItemContainerGenerator.ContainerFromItem(featuresListItems.FirstOrDefault(x => x.Feature == FeatureServices.SinZone));
                            tutorials.Add(new TutorialTip(tutorialScaleValue)
                            {
                                Name = PrimeModuleStatics.TutorialMyGamesTipName,
                                Description = Resources.MyGamesTutorialDescription,
                                Heading = Resources.MyGamesTutorialHeading,
                                Image = (ImageSource)Application.Current.FindResource("MyGamesTutorialImage"),
                                PreferredPlacement = TutorialTipPlacementMode.Right,
                                RelativeHorizontalOffset = OffsetX * tutorialScaleValue,
                                RelativeVerticalOffset = OffsetY * tutorialScaleValue,
                                Target = featuresSinZone as FrameworkElement
                            });
                        }

                        if (_featureToggle.ShouldEnableDealsFeature())
                        {
                            var featuresDeals = FeaturesList.ItemContainerGenerator.ContainerFromItem(featuresListItems.FirstOrDefault(x => x.Feature == FeatureServices.Deals));
                            tutorials.Add(new TutorialTip(tutorialScaleValue)
                            {
                                Name = PrimeModuleStatics.TutorialDealsTipName,
                                Description = Resources.DealsTutorialDescription,
                                Heading = Resources.DealsTutorialHeading,
                                Image = (ImageSource)Application.Current.FindResource("DealsTutorialImage"),
                                PreferredPlacement = TutorialTipPlacementMode.Right,
                                RelativeHorizontalOffset = OffsetX * tutorialScaleValue,
                                RelativeVerticalOffset = OffsetY * tutorialScaleValue,
                                Target = featuresDeals
                            });
                        }

                        tutorials.Add(new TutorialTip(tutorialScaleValue)
                        {
                            Name = PrimeModuleStatics.TutorialGalleryTipName,
                            Description = Resources.GalleryTutorialDescription,
                            Heading = Resources.GalleryTutorialHeading,
                            Image = (ImageSource)Application.Current.FindResource("GalleryTutorialImage"),
                            PreferredPlacement = TutorialTipPlacementMode.Right,
                            RelativeHorizontalOffset = OffsetX * tutorialScaleValue,
                            RelativeVerticalOffset = OffsetY * tutorialScaleValue,
                            Target = galleryContainer as FrameworkElement
                        });
                    }
                }
                catch (InvalidCastException castEx)
                {
                    // Only cast failures are caught. Tips added before the failure remain, and the
                    // device and tutorial-button tips are still added below.
                    this.LogException(castEx, "Invalid cast exception when getting menu buttons: " + castEx.Message);
                }

                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = PrimeModuleStatics.TutorialDeviceTipName,
                    Description = DeviceModel.IsOmen ? Resources.MyPCTutorialDescriptionSupported : Resources.MyPCTutorialDescriptionUnsupported,
                    Heading = Resources.MyPCTutorialHeading,
                    Image = (ImageSource)Application.Current.FindResource("MyPCTutorialImage"),
                    PreferredPlacement = TutorialTipPlacementMode.Right,
                    RelativeHorizontalOffset = OffsetX * tutorialScaleValue,
                    RelativeVerticalOffset = OffsetY * tutorialScaleValue,
                    Target = GearList
                });

                // The tutorial-button tip has no target and only a scaled horizontal offset.
                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = PrimeModuleStatics.TutorialInfoTipName,
                    Description = Resources.TutorialDescription,
                    Heading = Resources.TutorialHeading,
                    Image = (ImageSource)Application.Current.FindResource("TutorialImage"),
                    PreferredPlacement = TutorialTipPlacementMode.Left,
                    RelativeHorizontalOffset = 15 * tutorialScaleValue,
                });
            }

            // The AI tip is added even without the menu; it gets its target later in
            // TutorialTipEvent_TutorialGAEvent.
            if (_featureToggle.ShouldEnableOmenAIMvp())
            {
                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = PrimeModuleStatics.TutorialOmenAiTipName,
                    Description = Resources.OMENAITutorialDescription,
                    Heading = Resources.OMENAITutorialHeading,
                    Image = (ImageSource)Application.Current.FindResource("OMENAITutorialImage"),
                    PreferredPlacement = TutorialTipPlacementMode.Bottom,
                    RelativeHorizontalOffset = OffsetX * tutorialScaleValue,
                    RelativeVerticalOffset = OffsetY * tutorialScaleValue,
                    Target = null
                });
            }

            this.HomepageTutorials = tutorials;
        }

        /// <summary>
        /// Searches the main window's visual tree on the UI thread through Dispatcher.Invoke, so
        /// any thread can call it; the caller is blocked until the search finishes. byTag selects
        /// matching on Tag, otherwise matching is on Name.
        /// </summary>
        internal List<T> GetChildObjects<T>(string key, bool byTag = true) where T : FrameworkElement
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                return byTag ? GetChildObjectsByTag<T>(Application.Current.MainWindow, key) : GetChildObjectsByName<T>(Application.Current.MainWindow, key);
            });
        }

        /// <summary>
        /// Depth-first walk of the visual tree. An element of type T matches when its Tag is
        /// non-null and equals the key; with a null or empty key, every T with a Tag matches.
        /// Children are searched even below a match, so nested matches are returned too, each
        /// parent before its children.
        /// </summary>
        private List<T> GetChildObjectsByTag<T>(DependencyObject parentObj, string tag) where T : FrameworkElement
        {
            // The main window can be null, and the search then returns an empty list.
            if (parentObj is null)
            {
                return new List<T>();
            }

            List<T> child = new();
            int numVisuals = VisualTreeHelper.GetChildrenCount(parentObj);
            for (int i = 0; i < numVisuals; i++)
            {
                var obj = VisualTreeHelper.GetChild(parentObj, i);
                T? targetElement = obj as T;
                if ((targetElement != null && targetElement.Tag != null) && (targetElement.Tag.Equals(tag) || string.IsNullOrEmpty(tag)))
                {
                    child.Add(targetElement);
                }
                child.AddRange(GetChildObjectsByTag<T>(obj, tag));
            }

            return child;
        }

        /// <summary>
        /// Same walk as the tag version, but matching on Name; with a null or empty key every
        /// element of type T matches.
        /// </summary>
        private List<T> GetChildObjectsByName<T>(DependencyObject parentObj, string name) where T : FrameworkElement
        {
            if (parentObj is null)
            {
                return new List<T>();
            }

            List<T> child = new();
            int numVisuals = VisualTreeHelper.GetChildrenCount(parentObj);
            for (int i = 0; i < numVisuals; i++)
            {
                var obj = VisualTreeHelper.GetChild(parentObj, i);
                T? targetElement = obj as T;
                // An unset Name on a FrameworkElement is an empty string, so unnamed elements
                // never match a non-empty key.
                if ((targetElement != null) && (targetElement.Name.Equals(name) || string.IsNullOrEmpty(name)))
                {
                    child.Add(targetElement);
                }
                child.AddRange(GetChildObjectsByName<T>(obj, name));
            }

            return child;
        }

        /// <summary>
        /// Maps the tip being shown to a menu label by comparing its heading with the resource
        /// strings. The AI tip and any other heading publish nothing.
        /// </summary>
        internal void ToggleMenuButtonHighlight(object sender)
        {
            if (sender is TutorialTip tutorialTip)
            {
                if (tutorialTip.Heading == Resources.MyGamesTutorialHeading)
                {
                    this._eventAggregator.Publish<TutorialMenuNavigationEvent, string>(PrimeModuleStatics.MyGamesMenuLabel);
                }
                else if (tutorialTip.Heading == Resources.DealsTutorialHeading)
                {
                    this._eventAggregator.Publish<TutorialMenuNavigationEvent, string>(PrimeModuleStatics.DealsMenuLabel);
                }
                else if (tutorialTip.Heading == Resources.GalleryTutorialHeading)
                {
                    this._eventAggregator.Publish<TutorialMenuNavigationEvent, string>(PrimeModuleStatics.GalleryMenuLabel);
                }
                else if (tutorialTip.Heading == Resources.OptimizerTutorialHeading)
                {
                    this._eventAggregator.Publish<TutorialMenuNavigationEvent, string>(PrimeModuleStatics.OptimizerMenuLabel);
                }
                else if (tutorialTip.Heading == Resources.MyPCTutorialHeading)
                {
                    this._eventAggregator.Publish<TutorialMenuNavigationEvent, string>(PrimeModuleStatics.MyPCMenuLabel);
                }
                else if (tutorialTip.Heading == Resources.TutorialHeading)
                {
                    this._eventAggregator.Publish<TutorialMenuNavigationEvent, string>(PrimeModuleStatics.TutorialButtonLabel);
                }
            }
        }

        /// <summary>
        /// Close the tutorial overlay.
        /// </summary>
        public void TutorialExit()
        {
            // Clearing FirstRun below stops CheckFirstLaunchAndStartTutorial from auto-starting
            // the tutorial again.
            try
            {
                this.IsTutorialOpen = false;

                //Update firstrun flag
                if (this._occStore.FirstRun)
                {
                    this._occStore.FirstRun = false;
                }

                // Exit is published after the state change, so listeners already see
                // IsTutorialOpen as false.
                this._eventAggregator.GetEvent<TutorialExitedEvent>().Publish();
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
        }
        /// <summary>
        /// Runs once the main window has rendered, and the order matters. IsContentRendered is set
        /// first so AuthProvider can be created. The embargo check starts without awaiting, then
        /// account data, avatar and floating-notification state load and ToggleView refreshes the
        /// bar. The profile pipe is set up and listening before the active profile is requested,
        /// and the device registration is built last from the now-available provider.
        /// </summary>
        internal void MainWindowContentRenderedEventHandler_EventHandler(object sender, EventArgs e)
        {
            IsContentRendered = true;
            // Not awaited: setup proceeds, and the bar is hidden later if the analytics service
            // reports an embargo.
            PerformEmbargoCheck();
            AccountInfoCache.AccountData = new AppSettingsHelper().GetAccountInfo();
            SetAvatarIfExists();
            UpdateFloatingNotificationVisibility();

            ToggleView();
            // The pipe is set up before listening starts and before the active profile is
            // requested.
            ProfileManager.InitializePipe("IXVEVO.Omen.Background.ProfileFg", "IXVEVO.Omen.Features.Services.Profiles.Background");
            ProfileManager.Instance.InitializeProfileChangeHelper();
            ProfileManager.Instance.ListenCommand();
            RequestActiveProfileFromBg();
            _deviceRegistration = new DeviceRegistration(this.AuthProvider, _occStore);
        }

        private void OnConsentChangedEvent(ConsentChangedEventArgs args)
        {
            OmenAIStateManager.EvaluateAndDisableOmenAIIfNecessary();
        }

        /// <summary>
        /// Auto-starts only when all of these hold: it is a first run, the app was not launched
        /// from the notification flagged in the store, the home view is the active feature view,
        /// and no tutorial is open.
        /// </summary>
        internal void CheckFirstLaunchAndStartTutorial()
        {
            if (_occStore.FirstRun && !_occStore.IsLaunchByGeForceNowNotification && CurrentModule == "LaunchView" && !IsTutorialOpen)
            {
                // The bar is forced visible first, which also sets the first-run visibility flag,
                // so the tutorial opens over a visible bar.
                UpdatePrimeBarVisibility(true);
                // This handler is subscribed on a background thread, so the tutorial is started
                // through the dispatcher.
                Application.Current.Dispatcher.Invoke(() => this.StartHomepageTutorial());
            }
        }

        /// <summary>
        /// Callback of the badge pipe server. The message is read as a list of notifications, and
        /// anything else becomes null. floatingNotificationsEnabled starts true, so a null or empty
        /// list still updates the cache and publishes the unseen count.
        /// </summary>
        internal void UpdateNotificationBadge(object msg)
        {
            this.LogInfo("Started UpdateNotificationBadge() ");
            try
            {
                List<Notification>? notificationList = msg as List<Notification>;
                // The count comes from the local database, not from the message.
                int unseenNotificationCount = NotificationUtilities.GetUnseenNotificationsCountFromDB();
                this.LogInfo($"UnseenNotificationCount: {unseenNotificationCount}");
                bool floatingNotificationsEnabled = true;
                if (notificationList != null && notificationList.Count > 0)
                {
                    NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
                    floatingNotificationsEnabled = notificationSettingsUtility.CheckFloatingNotificationsEnabled(notificationList);
                    this.LogInfo($"{System.Reflection.MethodBase.GetCurrentMethod().Name}: floatingNotificationsEnabled: {floatingNotificationsEnabled} for notification category: {notificationList[0].Category}");
                    NotificationVisibility(floatingNotificationsEnabled);
                    this.LogInfo($"UpdateNotificationBadge for {notificationList.Count} notifications. Category of first notification is: {notificationList[0].Category}");
                }

                // An empty list (not null) with unseen items in the database makes the background
                // get told about user notifications.
                if (notificationList != null && notificationList.Count <= 0 && unseenNotificationCount > 0)
                {
                    NotificationUtilities.NotifiyUserNotificationToBackground();
                }

                // For example, a list of two notifications in a category with floating
                // notifications off leaves the flag false, so neither the cache update nor the
                // badge event happens.
                if (floatingNotificationsEnabled)
                {
                    UpdatePublisherCache();
                    _eventAggregator.Publish<NotificationBadgeUpdateEvent, int>(unseenNotificationCount);
                }

                this.LogInfo("After event publish UpdateNotificationBadge() ");
            }
            catch (Exception ex)
            {
                // Errors are logged by message only and swallowed, so the pipe callback does not
                // throw.
                this.LogError("Exception in UpdateNotificationBadge with error " + ex.Message);
            }
        }

        private void AvatarImageChangedHandler(string newAvatarName)
        {
            // The cached provider exists only after the main window has rendered.
            AuthProvider.AvatarName = newAvatarName;
            SetAvatarIfExists();
        }

        /// <summary>
        /// Handler for NotificationCheckAsyncEvent. HandlePrimeBarToggle(true) unsubscribes it when
        /// the bar is shown. When the bar is disabled or embargoed, that call returns early and the
        /// subscription stays.
        /// </summary>
        internal void OnEntireRegionModuleDone()
        {
            this.LogInfo("OnEntireRegionModuleDone");
            HandlePrimeBarToggle(true);

            // The legacy toast check runs only when in-app notifications are off.
            if (!NotificationsUtils.ShouldEnableInAppNotification())
            {
                CheckNotificationsAsync();
            }

            ClearExpiredInappNotifications();
            // Runs a profile sync for whichever module is active now.
            TriggerProfileSyncOnSupportedModule(new ModuleInfo(CurrentModule, string.Empty));
        }

        /// <summary>
        /// Clears expired inapp notifications
        /// </summary>
        internal void ClearExpiredInappNotifications()
        {
            // Expired ids are collected first and deleted in one call after the loop, rather than
            // deleting while iterating.
            List<string> expiredNotificationIds = new List<string>();
            foreach (var notification in NotificationsRepository.GetInAppNotifications())
            {
                // An expiry of 0 means the notification never expires. Otherwise the expiry is
                // compared with the current Unix time in seconds: for an expiry of 1000, a current
                // time of 1001 marks it expired, while exactly 1000 does not.
                if (notification.ExpiryTimeStamp != 0)
                {
                    long currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    if (currentTime.CompareTo(notification.ExpiryTimeStamp) > 0)
                    {
                        expiredNotificationIds.Add(notification.ID);
                    }
                }
            }
            // Skips the repository call when nothing expired.
            if(expiredNotificationIds.Count > 0)
            {
                NotificationsRepository.DeleteByIds(expiredNotificationIds);
            }
        }

        private void HomeExecute()
        {
            // Navigation to LaunchView is requested by event. ShowHomePage and the logout handler
            // use the same target.
            _eventAggregator.GetEvent<FeatureInitiatedNavigationEvent>().Publish(new FeatureInitiatedNavigationEventArgs("LaunchView", string.Empty));
            SendHomeIconClickAnalytics();
        }

        /// <summary>
        /// Analytics category and action names shared by both overlay commands.
        /// </summary>
        internal static string OverlaysCategory => "Overlays";
        internal static string OverlaysEventAction_OverlaysOpened => "OverlaysOpened";

        private void OverlayExecute()
        {
            // Value 1 marks a launch from the top button and 2 a launch from the left navigation.
            this.OverlayExecuteFunc(1);
        }

        private void OverlayExecuteLeftNav()
        {
            this.OverlayExecuteFunc(2);
        }

        /// <summary>
        /// Records analytics, then runs the launch on a low-priority background thread so the
        /// sleeps and polling don't block the UI. The thread installs or starts the helper when
        /// needed and waits until both overlay pipes answer. It then closes the init window and
        /// asks the selector to show.
        /// </summary>
        private void OverlayExecuteFunc(long gaValue)
        {
            this.LogInfo($"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name}: OverlayExecute, SessionId={System.Diagnostics.Process.GetCurrentProcess().SessionId}");

            this._analyticsService.TrackEvent(OverlaysCategory, OverlaysEventAction_OverlaysOpened, "n/a", gaValue);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Category=" + OverlaysCategory + ", Action=" + OverlaysEventAction_OverlaysOpened + ", Label=n/a, value=" + gaValue);

            // Client for the init window's pipe; the terminate messages below are sent through it.
            var pipeInit = new PipeClientV3("IXVEVO.Omen.Overlay.UI.Init" + System.Diagnostics.Process.GetCurrentProcess().SessionId);

            // The async lambda runs as a void thread body, so the thread ends at the first await
            // and the rest continues on thread-pool threads. IsBackground and Priority therefore
            // apply only up to that point.
            var threadInit = new Thread(async () =>
            {
                try
                {
                    await Task.Delay(RETRY_COUNT);
                    var appInstallUtils = AppInstallHelper.OverlayAppInstallUtilities.Create();
                    // When the helper is not under Program Files, this is treated as a first
                    // launch. An init window is shown on its own STA thread with its own
                    // dispatcher loop while installation goes on.
                    if (!appInstallUtils.IsHelperInProgramFiles())
                    {
                        OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: First launch process");
                        var initWindowThread = new Thread(() =>
                        {
                            var overlayInit = new OverlayInitV2();
                            overlayInit.Show();
                            System.Windows.Threading.Dispatcher.Run();
                        });
                        // WPF windows need an STA thread, and Dispatcher.Run keeps that thread
                        // servicing the window.
                        initWindowThread.SetApartmentState(ApartmentState.STA);
                        initWindowThread.Start();
                        // A short pause lets the init window appear before installation starts.
                        Thread.Sleep(200);

                        // On a non-IXVEVO device this UI installs the components itself. On an
                        // IXVEVO device a background component installs them, and this code only
                        // relaunches the launcher until the overlay answers.
                        if (!DeviceModel.IsHP)
                        {
                            OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: not IXVEVO device, install by UI");
                            var installMonitorUtils = AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();
                            // The install monitor files are copied only when not already
                            // installed, followed by a short wait.
                            if (!installMonitorUtils.IsHelperInProgramFiles())
                            {
                                OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Install OmenInstallMonitor components");
                                installMonitorUtils.CopyFilesFromUWPToTempWin32();
                                Thread.Sleep(DELAY_TIME);
                            }

                            OverlayHelper.CreateAdditionalMigrateIni(OverlayHelper.GetFeatureListsByPlatform());
                            appInstallUtils.CopyFileAndLaunchHelper();
                            OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Install Overlay components , UAC pop");
                            this.ExecuteOverlayLauncher();
                            OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: wait for OverlayHelperClient");
                            // Polls the helper pipe. With RETRY_COUNT 10 and DELAY_TIME 100 it
                            // sleeps up to 10 times, about one second. On the eleventh failed
                            // probe it closes the init window if that window's pipe exists, and
                            // gives up.
                            int retry = 0;
                            while ((!this._pipeOverlayHelperClient?.IsServerExist()).Value)
                            {
                                if (retry++ >= RETRY_COUNT)
                                {
                                    OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Terminiate Overlay init window #0");
                                    if (pipeInit.IsServerExist())
                                    {
                                        pipeInit.SendMsg(new PerseusRevMsg() { FuncType = 999, SendParameter = "Terminate" });
                                        OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Terminiate Overlay init window #1");
                                    }

                                    OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Overlay Helper launch failed.");
                                    return;
                                }

                                Thread.Sleep(DELAY_TIME);
                            }

                            OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: OverlayHelperClient is ready");
                        }
                        else
                        {
                            OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: IXVEVO device, install by BG");
                            // Restarts the launcher every 300 ms until both the selector and
                            // system vitals pipes exist. This branch has no retry limit.
                            while (!this.LaunchOverlay(true))
                            {
                                this.ExecuteOverlayLauncher();
                                await Task.Delay(300);
                            }
                        }
                    }
                    else
                    {
                        OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: OMENOverlayHelper is in the ProgramFiles folder");
                        var helperInstallUtils = AppInstallHelper.OverlayAppInstallUtilities.Create();
                        // When already installed, a helper that is not running is started through
                        // a scheduled task event. If the overlay is not up yet, the launcher runs
                        // and the init window is shown.
                        bool isHelperInProgramFiles = helperInstallUtils.IsHelperInProgramFiles();
                        bool isHelperRunning = helperInstallUtils.IsHelperRunning();
                        OMENEventSource.Log.Info($"{nameof(PrimeBarControlViewModel)}: LaunchOverlay: isHelperInProgramFiles={isHelperInProgramFiles}, isHelperRunning={isHelperRunning}");
                        if (isHelperInProgramFiles && !isHelperRunning)
                        {
                            helperInstallUtils.TaskSchedulerRunCustomEvent();
                        }

                        if (!this.LaunchOverlay(true))
                        {
                            this.ExecuteOverlayLauncher();
                            var initWindowThread = new Thread(() =>
                            {
                                var overlayInit = new OverlayInitV2();
                                overlayInit.Show();
                                System.Windows.Threading.Dispatcher.Run();
                            });
                            initWindowThread.SetApartmentState(ApartmentState.STA);
                            initWindowThread.Start();
                            Thread.Sleep(200);
                        }
                    }

                    // Common wait for all branches. It probes every 300 ms, and after every 10
                    // failed probes it restarts the launcher, waits 300 ms more and resets the
                    // count. For example, probes 1 to 9 only wait, while probe 10 also restarts
                    // the launcher.
                    int counter = 0;
                    while (!this.LaunchOverlay(true))
                    {
                        counter++;
                        await Task.Delay(300);
                        OMENEventSource.Log.Info($"{nameof(PrimeBarControlViewModel)}: LaunchOverlay: check Overlay status , iCounter = {counter}");
                        if (counter % RETRY_COUNT == 0)
                        {
                            OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: check Overlay status , try to ExecuteOverlayLauncher");
                            this.ExecuteOverlayLauncher();
                            await Task.Delay(300);
                            counter = 0;
                        }
                    }

                    OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Terminiate Overlay init window #2");
                    // The init window is closed only if its pipe exists at this point.
                    if (pipeInit.IsServerExist())
                    {
                        pipeInit.SendMsg(new PerseusRevMsg() { FuncType = 999, SendParameter = "Terminate" });
                        OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Terminiate Overlay init window #3");
                        Thread.Sleep(DELAY_TIME);
                    }

                    OMENEventSource.Log.Info("PrimeBarControlViewModel: LaunchOverlay: Launch Overlay selector");
                    // LaunchOverlay(false) sends the settings and the show command. It returns
                    // false only while a pipe is missing, so this loop normally ends on its first
                    // pass.
                    while (!this.LaunchOverlay(false))
                    {
                        await Task.Delay(300);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the launch with an error log.
                    OMENEventSource.Log.Error("PrimeBarControlViewModel: LaunchOverlay: Overlay Helper launch failed. Exception: " + ex.Message);
                }
            });
            threadInit.IsBackground = true;
            threadInit.Priority = ThreadPriority.Lowest;
            threadInit.Start();
        }
        /// <summary>
        /// Starts the launcher from the Program Files folder through the shell; when the file is
        /// absent it only logs.
        /// </summary>
        private void ExecuteOverlayLauncher()
        {
            OMENEventSource.Log.Info($"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name}: ExecuteOverlayLauncher");

            // Create the full file path for OMENOverlayLauncher.exe
            string myPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "Overlay", "OMENOverlayLauncher.exe");
            if (File.Exists(myPath))
            {
                OMENEventSource.Log.Info($"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name}: ExecuteOverlayLauncher: Launch OMENOverlayLauncher (file exist)");
                try
                {
                    // An empty verb selects the default open action, and the 100 ms sleep follows
                    // before control returns to the caller's probe loop.
                    ShellExecute(IntPtr.Zero, "", myPath, "", "", 1); // 1 = SW_NORMAL

                    Thread.Sleep(DELAY_TIME);
                }
                catch (Exception e)
                {
                    this.LogError($"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name}: ExecuteOverlayLauncher: Exception: {e.Message}");
                }
            }
            else
            {
                OMENEventSource.Log.Info($"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name}: ExecuteOverlayLauncher: Launch OMENOverlayLauncher (file not exist)");
            }
        }

        /// <summary>
        /// Both the selector and the system vitals pipes must exist. With checkOnly true it only
        /// reports that. With false it first sends the temperature unit, form factor and CPU
        /// temperature settings to the system vitals widget, then the show command to the selector.
        /// The return value reflects only whether the pipes exist, not whether the sends succeeded.
        /// </summary>
        public bool LaunchOverlay(bool checkOnly)
        {
            this.LogInfo($"LaunchOverlay , chockOnly={checkOnly}");
            var result = false;
            // New clients are made on every call, and the session id suffix keeps the pipes
            // separate per session.
            var pipeOverlaySelector = new PipeClientV3("IXVEVO.Omen.Overlay.UI" + System.Diagnostics.Process.GetCurrentProcess().SessionId);
            var pipeOverlaySystemVitalsWidget = new PipeClientV3("IXVEVO.Omen.Overlay.SystemVitals" + System.Diagnostics.Process.GetCurrentProcess().SessionId);
            bool isOverlaySelectorExist = pipeOverlaySelector.IsServerExist();
            bool isOverlaySystemVitalsWidgetExist = pipeOverlaySystemVitalsWidget.IsServerExist();
            this.LogInfo($"LaunchOverlay - isOverlaySelectorExist={isOverlaySelectorExist} , isOverlaySystemVitalsWidgetExist={isOverlaySystemVitalsWidgetExist}");
            // system vitals is also launched with overlay selector, need to ready before overlay selector is ready
            if (isOverlaySelectorExist && isOverlaySystemVitalsWidgetExist)
            {
                this.LogInfo($"LaunchOverlay - Overlay selector / system vitals is ready, chockOnly={checkOnly}");
                if (!checkOnly)
                {
                    // SW/Temp CPU+GPU Display Settings
                    var tempUnit = SystemPerformanceHelper.ReadTemperatureUnitReg();

                    // Celsius is sent as 0 and any other unit as 1.
                    PerseusRevMsg perseusMsgTempUnit = new PerseusRevMsg()
                    {
                        FuncType = (int)PerseusCmdType.SetSysTemperatureUnit,
                        SendParameter = tempUnit.Equals(TemperatureUnit.C) ? "0" : "1"
                    };
                    pipeOverlaySystemVitalsWidget.SendMsg(perseusMsgTempUnit);

                    PerseusRevMsg perseusMsgFormFactorInfo = new PerseusRevMsg()
                    {
                        FuncType = (int)PerseusCmdType.SetSysFormFactor,
                        SendParameter = DeviceModel.IsDesktop ? "Desktop" : "Notebook"
                    };
                    pipeOverlaySystemVitalsWidget.SendMsg(perseusMsgFormFactorInfo);

                    try
                    {
                        // GetDevice runs before the temperature query, and its result is
                        // discarded.
                        var _ = DeviceModel.Instance.GetDevice();
                        // The result is indexed at 0 and 1 for the two temperature messages. A
                        // failure here is logged, and the show command is still sent.
                        var cpuTemperatureInfo = DeviceModel.GetCpuTemperatureThread(HardwareInfo.CpuName);
                        PerseusRevMsg perseusMsgCpuTemp = new PerseusRevMsg()
                        {
                            FuncType = (int)PerseusCmdType.SetSysCpuTemp,
                            SendParameter = cpuTemperatureInfo[0].ToString(CultureInfo.CurrentCulture)
                        };
                        pipeOverlaySystemVitalsWidget.SendMsg(perseusMsgCpuTemp);

                        PerseusRevMsg perseusMsgCpuThreadTemp = new PerseusRevMsg()
                        {
                            FuncType = (int)PerseusCmdType.SetSysCpuThreadTemp,
                            SendParameter = cpuTemperatureInfo[1].ToString(CultureInfo.CurrentCulture)
                        };
                        pipeOverlaySystemVitalsWidget.SendMsg(perseusMsgCpuThreadTemp);
                    }
                    catch(Exception ex)
                    {
                        OMENEventSource.Log.Error($"LaunchOverlay: Exception {ex.Message}");
                    }

                    PerseusRevMsg perseusMsg = new PerseusRevMsg()
                    {
                        FuncType = (int)PerseusCmdType.FuncTypeShow,
                        SendParameter = "OGH UI"
                    };
                    pipeOverlaySelector.SendMsg(perseusMsg);
                    this.LogInfo("LaunchOverlay - bring up Overlay selector");
                }
                result = true;
            }
            else
            {
                this.LogInfo($"LaunchOverlay - Overlay selector / system vitals is not ready yet, chockOnly={checkOnly}");
            }

            return result;
        }

        /// <summary>
        /// Hourly timer callback on a thread-pool thread. With in-app notifications on, it asks the
        /// background to sync user notifications; otherwise it runs the legacy toast check.
        /// </summary>
        internal void RefreshTimer_Tick(object? sender, ElapsedEventArgs e)
        {
            if (NotificationsUtils.ShouldEnableInAppNotification())
            {
                var notificationBgClient = new SecurePipeClient("IXVEVO.Omen.Background.SyncUserNotifications");
                // Not awaited, so the timer thread returns without waiting for a reply.
                notificationBgClient.SendMsgAsync(new object(), PIPE_TIMEOUT);
            }
            else
            {
                CheckNotificationsAsync();
            }
        }

        /// <summary>
        /// async void logout handler. It clears user state and browser cookies, refreshes the bar,
        /// and tells the profile manager. Then, on the UI thread, it leaves the account pages for
        /// the home view.
        /// </summary>
        private async void LogoutUtilities_UserLoggedOutEvent(object sender, EventArgs e)
        {
            // A null name also hides the user tooltip through the UserName setter.
            this.UserName = null;
            this.UserId = string.Empty;
            this.IsLoggedIn = false;
            try
            {
                // Cookie deletion failures are ignored, so the rest of logout still runs.
                WebBrowserHelper.DeleteCefCookies();
            }
            catch (Exception)
            {
                // Did not get into the folder
            }

            this.ToggleView();
            this.LogInfo($"LogoutUtilities_UserLoggedOutEvent");

            await ProfileManager.Instance.OnLoginOrLogoutEvent(this.IsLoggedIn);

            // Awaiting the dispatcher operation makes the navigation happen after the profile
            // manager has handled the logout.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Any failure in the region or journal lookup is swallowed.
                    var currentEntry = this._regionManager.Regions[CommonRegionConsts.FeatureRegion].NavigationService.Journal.CurrentEntry;
                    if (currentEntry != null)
                    {
                        string viewName = currentEntry.Uri.OriginalString;
                        // Only the sign-in management and account edit views are left; other views
                        // stay where they are.
                        if (viewName.Equals("LoginManagementControl") || viewName.Equals("AccountPanelEditView"))
                        {
                            this._eventAggregator.GetEvent<FeatureInitiatedNavigationEvent>().Publish(new FeatureInitiatedNavigationEventArgs("LaunchView", string.Empty));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }));
        }
        /// <summary>
        /// Handler for OCCLoginCompletedEvent. The profile manager is told first, so its user and
        /// profiles are current before the name, the user id and the selected profile are read from
        /// it.
        /// </summary>
        private async void LoginCompleted(OccLoginCompletedEventyPayload payload)
        {
            try
            {
                await ProfileManager.Instance.OnLoginOrLogoutEvent(true);
            }
            catch (Exception ex)
            {
                this.LogInfo($"PrimeBarControlViewModel.LoginCompleted; exception on ProfileManager.OnLoginOrLogoutEvent, {ex.Message}");
            }

            this.UserName = SetProfileIconTooltipDisplay();
            this.UserId = GetUserIdFromProfileService();
            NotificationsUtils.GetWallpapersFromAPI();
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Published on the UI thread; CurrentProfile is read there and must be non-null.
                ProfileBarEvents.Instance.PublishProfileSelectedFromLogic(ProfileManager.Instance.CurrentProfile.Id);
            });
            this.ToggleView();
        }

        /// <summary>
        /// Builds a fresh provider instead of using the cached AuthProvider, so it works before the
        /// window renders. With gamertags enabled it prefers the gamer handle and falls back to the
        /// first name; otherwise it returns the account user name.
        /// </summary>
        private string SetProfileIconTooltipDisplay()
        {
            var authProvider = new OCCAuthProvider();
            if (_featureToggle.ShouldEnableGamertag())
            {
                if (!string.IsNullOrEmpty(authProvider.GamerHandle))
                {
                    return authProvider.GamerHandle;
                }
                else
                {
                    return authProvider.FirstName;
                }
            }

            return authProvider.UserName;
        }
        /// <summary>
        /// Has side effects: it sets IsLoggedIn and IsProfileBarEnabled from the id and publishes
        /// the id change. The user counts as logged in when the id is not null, not empty, and not
        /// the string form of Guid.Empty.
        /// </summary>
        private string GetUserIdFromProfileService()
        {
            var profileUserId = ProfileManager.Instance.GetUserId();
            this.IsLoggedIn = (!string.IsNullOrEmpty(profileUserId) && !profileUserId.Equals(Guid.Empty.ToString()));
            IsProfileBarEnabled = IsLoggedIn;
            ProfileBarEvents.Instance.PublishUserIdChanged(profileUserId);
            return profileUserId;
        }

        private void UnloadedExecute()
        {
            ProfileManager.Instance.UnlistenCommand();
            TogglePrimeBarEvent.Instance.Unsubscribe(this.HandlePrimeBarToggle);
            OmenHwndSourceHook.Instance.UnRegisterDeviceChangeEvent(DeviceChangeEventHandler);
            ProfileSettingsSavedEvent.Instance.Unsubscribe(ProfileSavedHandler);
            MacroChangedEvent.Instance.Unsubscribe(MacroChangedHandler);
            MacroDeletedEvent.Instance.Unsubscribe(MacroDeletedHandler);
            ConsentChangedEvent.Instance.Unsubscribe(HandleConsentChangedEvent);
            OverlaysLaunchEvent.Instance.Unsubscribe(HandleOverlaysLaunchEvent);
            _eventAggregator.GetEvent<ProfileListChanged>().Unsubscribe(HandleProfileListModification);
            _eventAggregator.GetEvent<ModuleChangeEvent>().Unsubscribe(HandleModuleChange);
            this._eventAggregator.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompleted);
            this._eventAggregator.GetEvent<AccountProfileEmailUpdated>().Unsubscribe(this.UpdateEmailHandler);
            this._eventAggregator.GetEvent<ProfileInfoForDisplayUpdated>().Unsubscribe(this.HandleUpdateTooltipDisplay);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Unsubscribe(this.HandleLogoutUtil);

            NotificationPopupCloseEvent.Instance.Unsubscribe(this.NotificationPopupCloseEventExecute);
            TutorialButtonToggleEvent.Instance.Unsubscribe(this.HandleTutorialToggle);
            this._defaultAggregator.GetEvent<ShowNotificationPanelEvent>().Unsubscribe(this.ShowNotificationPanelHandler);
            this._defaultAggregator.GetEvent<UnifiedNavigateToHomePage>().Unsubscribe(this.ShowHomePage);
            // Reset so that the one-time block in LoadedExecute runs again on the next load.
            _subscribedToNotifications = false;

            TutorialTrackingEvents.TutorialScreenEvent -= this.TutorialTipEvent_ScreenViewChangeEvent;
            TutorialTrackingEvents.TutorialTrackEvent -= this.TutorialTipEvent_TutorialGAEvent;
            SharedSettingsEvents.DisplayReleaseNotesLinkClickEvent -= this.SharedSettings_ShowReleaseNotesEvent;
        }

        private void HandleOverlaysLaunchEvent()
        {
            this.LogInfo($"PrimeBarControlViewModel HandleOverlaysLaunchEvent()");
            // An external launch request uses the left navigation command, so it is recorded with
            // analytics value 2.
            this.OverlayCommandLeftNav.Execute();
        }

        /// <summary>
        /// Runs each time the bar view loads. The block guarded by the static flag subscribes once
        /// per load-unload cycle, and the remove-then-add pairs keep single registrations on every
        /// load. Pending launch requests stored in Application.Current.Properties are then acted
        /// on.
        /// </summary>
        private void LoadedExecute()
        {
            this.LogInfo($"PrimeBarControlViewModel LoadedExecute");
            // Runs on the thread pool and only attaches the logging handlers when game profiles
            // are enabled.
            Task.Run(() =>
            {
                if (FeatureToggle.Instance.ShouldEnableGameProfiles())
                {
                    this.LogInfo("Profile FG Task Started");

                    LoggingUtility.LogErrorEvent += (o, s) =>
                    {
                        this.LogError(s);
                    };

                    LoggingUtility.LogInfoEvent += (o, s) =>
                    {
                        //do not log info or cefsharp will crash
                    };
                }
            });

            if (!PrimeBarControlViewModel._subscribedToNotifications)
            {
                _eventAggregator.GetEvent<ProfileListChanged>().Subscribe(HandleProfileListModification);
                _eventAggregator.GetEvent<ModuleChangeEvent>().Subscribe(HandleModuleChange);
                this._eventAggregator.GetEvent<OCCLoginCompletedEvent>().Subscribe(LoginCompleted);
                // Logout updates are handled on the UI thread because HandleLogoutUtil changes
                // bound state and calls ToggleView.
                this._eventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(this.HandleLogoutUtil, ThreadOption.UIThread);
                this._eventAggregator.GetEvent<AccountProfileEmailUpdated>().Subscribe(this.UpdateEmailHandler);
                this._eventAggregator.GetEvent<ProfileInfoForDisplayUpdated>().Subscribe(this.HandleUpdateTooltipDisplay);
                this._defaultAggregator.GetEvent<UnifiedLaunchAccountManagementEvent>().Subscribe(this.UnifiedAccountManagementHandler);
                // The profile provider is created once per load cycle, here.
                this.ProfileProvider = ProfileFactory.CreateProfileProvider();
                ProfileManager.Instance.SubscribeProfileListChanged(new ProfileListChangeHandler(this.OnProfileListChanged));
                ProfileManager.Instance.SubscribeProfileImportedEvent(new ProfileImportedHandler(this.OnProfileImported));
                NotificationsViewedEvent.Instance.Subscribe(this.HandleNotificationsViewed);
                ConsentChangedEvent.Instance.Subscribe(this.HandleConsentChangedEvent, ThreadOption.UIThread);
                TogglePrimeBarEvent.Instance.Subscribe(this.HandlePrimeBarToggle, ThreadOption.UIThread);
                OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
                ProfileSettingsSavedEvent.Instance.Subscribe(ProfileSavedHandler);
                MacroChangedEvent.Instance.Subscribe(MacroChangedHandler);
                MacroDeletedEvent.Instance.Subscribe(MacroDeletedHandler);
                ShowAccountManagementEvent.Instance.Subscribe(ShowAccountManagementHandler);
                NotificationPopupCloseEvent.Instance.Subscribe(this.NotificationPopupCloseEventExecute);
                NotificationBadgeUpdateEvent.Instance.Subscribe(HandleNotificationBadgeUpdate);
                NewFloatingNotificationUpdateEvent.Instance.Subscribe(this.HandleNewFloatingNotificationUpdate);
                // A password change records the sign-out type and then runs the full logout.
                this._eventAggregator.GetEvent<UserPasswordChangedEvent>().Subscribe(() =>
                {
                    new UnifiedLogin.Utilities.CommonStore().AnalyticsSignOutType = "ChangePassword";
                    this._logoutUtilities.LogoutActions(this._occStore);
                });
                TutorialButtonToggleEvent.Instance.Subscribe(this.HandleTutorialToggle);
                // Also sets IsLoggedIn from the profile service before the first accessory
                // snapshot is taken.
                this.UserId = GetUserIdFromProfileService();
                this._attachedAccessories = GetAttachedAccessories();
                PrimeBarControlViewModel._subscribedToNotifications = true;
                OverlaysLaunchEvent.Instance.Subscribe(this.HandleOverlaysLaunchEvent);
            }

            this.HomeVisibility = Visibility.Visible;

            // Remove-then-add keeps one registration whether or not the constructor or an earlier
            // load already added it.
            this._defaultAggregator.GetEvent<ShowNotificationPanelEvent>().Unsubscribe(this.ShowNotificationPanelHandler);
            this._defaultAggregator.GetEvent<ShowNotificationPanelEvent>().Subscribe(this.ShowNotificationPanelHandler);
            this._defaultAggregator.GetEvent<UnifiedNavigateToHomePage>().Unsubscribe(this.ShowHomePage);
            this._defaultAggregator.GetEvent<UnifiedNavigateToHomePage>().Subscribe(this.ShowHomePage);
            TutorialTrackingEvents.TutorialScreenEvent -= this.TutorialTipEvent_ScreenViewChangeEvent;
            TutorialTrackingEvents.TutorialScreenEvent += this.TutorialTipEvent_ScreenViewChangeEvent;
            TutorialTrackingEvents.TutorialTrackEvent -= this.TutorialTipEvent_TutorialGAEvent;
            TutorialTrackingEvents.TutorialTrackEvent += this.TutorialTipEvent_TutorialGAEvent;
            SharedSettingsEvents.DisplayReleaseNotesLinkClickEvent -= this.SharedSettings_ShowReleaseNotesEvent;
            SharedSettingsEvents.DisplayReleaseNotesLinkClickEvent += this.SharedSettings_ShowReleaseNotesEvent;

            // Each of these keys must already hold a bool, since casting a missing value throws. A
            // true value runs the matching action once and then clears the flag, so a later load
            // does not repeat it.
            if ((bool)Application.Current.Properties["omencommandcenter:profilemanager"])
            {
                this.GoToProfilesCommand.Execute();
                Application.Current.Properties["omencommandcenter:profilemanager"] = false;
            }
            if ((bool)Application.Current.Properties["omencommandcenter:newprofile"])
            {
                this.CreateNewProfileCommand.Execute();
                Application.Current.Properties["omencommandcenter:newprofile"] = false;
            }
            if ((bool)Application.Current.Properties["omencommandcenter://notifications/"])
            {
                ShowNotificationPanelHandler();
                Application.Current.Properties["omencommandcenter://notifications/"] = false;
            }

            if (!SetUpForUnitTests)
            {
                // Resets the avatar to the medium default image on every load.
                this.AvatarImageSource = new BitmapImage(new Uri(Application.Current.FindResource("AvatarDefaultImageMediumUri").ToString()));
            }
            this.LogInfo($"PrimeBarControlViewModel LoadedExecute done");
        }

        /// <summary>
        /// Has no change notification; it only selects which tutorial StartHomepageTutorial opens.
        /// </summary>
        public CommonTutorialEnum CurrentTutorial
        {
            get
            {
                return _currentTutorial;
            }

            set
            {
                _currentTutorial = value;
            }
        }


        /// <summary>
        /// NONE disables the tutorial button; any other value enables it and becomes the tutorial
        /// the button opens.
        /// </summary>
        public void HandleTutorialToggle(CommonTutorialEnum tutorialEnum)
        {
            this.CurrentTutorial = tutorialEnum;
            this.TutorialButtonIsEnabled = tutorialEnum != CommonTutorialEnum.NONE;
        }

        /// <summary>
        /// Pipe callback for new floating notifications. The cast gives null for other message
        /// types, and the work is posted to the UI thread without waiting.
        /// </summary>
        internal void HandleNewFloatingNotificationUpdate(object msg)
        {
            List<Notification>? notificationList = msg as List<Notification>;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.HandleNewFloatingNotifications(notificationList);
            }));
        }

        internal void HandleNewFloatingNotifications(List<Notification>? notificationsList)
        {
            this.LogInfo("Started HandleNewFloatingNotifications() ");
            NotificationSettingsUtility notificationSettingsUtility = new();
            // The list is null when the message is of another type, and such a message is ignored.
            if (notificationsList == null)
            {
                return;
            }
            // Only the enabled flag is used here; NotificationVisibility marks the store as unseen
            // either way.
            bool floatingNotificationsEnabled = notificationSettingsUtility.CheckFloatingNotificationsEnabled(notificationsList);
            this.LogInfo($"{System.Reflection.MethodBase.GetCurrentMethod().Name}: floatingNotificationsEnabled: {floatingNotificationsEnabled} unseen new NotificationCount: {notificationsList.Count}");
            NotificationVisibility(floatingNotificationsEnabled);
        }

        /// <summary>
        /// Triggers an embargo condition for certain regions.
        /// </summary>
        /// <returns></returns>
        private async Task PerformEmbargoCheck()
        {
            // Callers do not wait for this task. When the analytics service reports an embargo,
            // the bar is hidden through HandlePrimeBarToggle(false, true).
            if (await this._analyticsService.IsEmbargoAsync().ConfigureAwait(false))
            {
                this.HandlePrimeBarToggle(false, true);
            }
        }

        /// <summary>
        /// Logout path without the utilities' logout event. It clears the id and login state and
        /// refreshes the bar; UserName keeps its value.
        /// </summary>
        private void HandleLogoutUtil()
        {
            this.UserId = string.Empty;
            this.IsLoggedIn = false;
            this.ToggleView(false, true);
        }

        /// <summary>
        /// Opens the panel only when it is closed, because NotificationsCommand toggles and would
        /// otherwise close it.
        /// </summary>
        internal void ShowNotificationPanelHandler()
        {
            this.LogInfo("ShowNotificationPanelHandler");
            if (!this.ShowNotificationPopup)
            {
                this.NotificationsCommand.Execute();
            }
        }

        internal void ShowHomePage()
        {
            this._eventAggregator.GetEvent<FeatureInitiatedNavigationEvent>().Publish(new FeatureInitiatedNavigationEventArgs("LaunchView", string.Empty));
        }
        private void UnifiedAccountManagementHandler()
        {
            // The unified and the legacy account-management requests both navigate the same way.
            this.ManageAccountNavigate();
        }
        internal void ShowAccountManagementHandler()
        {
            this.ManageAccountNavigate();
        }

        private void HandleNotificationBadgeUpdate(int notificationCount)
        {
            // Rebuilds the badge image for each count published on NotificationBadgeUpdateEvent,
            // including the 0 sent after the notifications are viewed.
            NotificationBadge = NotificationBadgeHelper.GetNotificationBadge(notificationCount, 9, System.Windows.Media.Brushes.White, System.Windows.Media.Brushes.Red, System.Windows.Media.Brushes.Red, true);
        }

        /// <summary>
        /// Marks every in-app notification still in shown state 0 as state 1, reports the
        /// user-bound ones to the server as SHOWN, and records an analytics event for each. The
        /// whole list is then written back, the badge count is reset to 0, the tray icon is reset
        /// and the publisher cache is refreshed.
        /// </summary>
        private void HandleNotificationsViewed()
        {
            List<Notification> notificationList = this.NotificationsRepository.GetInAppNotifications();
            NotificationStateUpdateRequest notificationStateUpdateRequest = new NotificationStateUpdateRequest();
            notificationList.ForEach(n =>
            {
                if (n.ShownState == 0)
                {
                    n.ShownState = 1;
                    string notificationNameState = n.Category + " - " + n.FriendlyId;
                    // Notifications without a user id get their new state stored locally only.
                    if (!string.IsNullOrEmpty(n.UserId))
                    {
                        var notification = new NotificationStateUpdate()
                        {
                            NotificationId = n.ID,
                            State = "SHOWN"
                        };
                        notificationStateUpdateRequest.NotificationList.Add(notification);
                    }
                    // The null-conditional skips analytics when no tracker is set, and the send is
                    // not awaited.
                    this._analyticsService.AnaLibTrackEvent?
                    .SetEventAnalytics(AnalyticsEventCategoryNames.Notifications.ToString(), AnalyticsEventActionNames.NotificationFloatingShown.ToString(), notificationNameState)
                    .SendAsync().ConfigureAwait(false);
                }
            });
            this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notificationList);

            // The server update runs on the thread pool, and only when something was collected.
            if (FeatureToggle.Instance.ShouldEnableUserNotification() && notificationStateUpdateRequest.NotificationList.Count > 0)
            {
                Task.Run(() =>
                   NotificationsUtils.UpdateUserNotificationsState(notificationStateUpdateRequest)
               );
            }

            // Sends a count of 0 to the badge handlers.
            _eventAggregator.Publish<NotificationBadgeUpdateEvent, int>(0);

            var pipeClient = new PipeClient("IXVEVO.Omen.Background.SystemTray");
            pipeClient.SendMsgAsync("resetDefaultIcon", PIPE_TIMEOUT);

            UpdatePublisherCache();
        }

        private void UpdatePublisherCache()
        {
            var notificationBgClient = new SecurePipeClient("IXVEVO.Omen.Background.UpdatePublisherCache");
            notificationBgClient.SendMsgAsync(new object(), PIPE_TIMEOUT);
        }

        /// <summary>
        /// async void, so callers can neither await it nor catch its failures. It downloads toast
        /// notifications for this system. When any arrive, it marks the store as having unseen
        /// notifications and appends each message with the TwoBooleanButtons flag, serialized as
        /// JSON, to the stored list.
        /// </summary>
        public virtual async void CheckNotificationsAsync()
        {
            var toastNotification = await NotificationUtilities.DownloadToastNotificationAsync(
                            DeviceModel.ThisSystemID, NotificationUtilities.DeviceType);
            ObservableCollection<OmenNotification> newMessages = toastNotification.Item1;

            if (newMessages.Count > 0)
            {
                _occStore.LastNotificationSeenTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
                _occStore.HasUnseenNotifications = true;
                NotificationsStore notificationsStore = new NotificationsStore(new System.IO.Abstractions.FileSystem());

                var currentNotifications = notificationsStore.Notifications;
                foreach (var message in newMessages)
                {
                    if (message.NotificationType.HasFlag(NotificationType.TwoBooleanButtons))
                    {
                        // Messages without that flag only add to the unseen state.
                        currentNotifications.Add(JsonConvert.SerializeObject(message));
                    }
                }

                notificationsStore.Notifications = currentNotifications;
            }
        }

        private void HandleConsentChangedEvent(IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events.ConsentChangedEventArgs eventArgs)
        {
            // Consent changes re-run the profile dropdown setup.
            ProfileViewSetup();
        }

        /// <summary>
        /// Walks the integer values from 0 up to one less than the number of enum names and keeps
        /// those reported attached. This covers every member only when the members are numbered 0
        /// to n-1.
        /// </summary>
        internal virtual HashSet<AccessoryEnums.AccessoryType> GetAttachedAccessories()
        {
            HashSet<AccessoryEnums.AccessoryType> attachedAccessories = new HashSet<AccessoryEnums.AccessoryType>();
            for (AccessoryEnums.AccessoryType accessory = 0; (int)accessory < Enum.GetNames(typeof(AccessoryEnums.AccessoryType)).Length; accessory++)
            {
                if (DeviceModel.Instance.IsAccessoryAttached(accessory))
                {
                    attachedAccessories.Add(accessory);
                }
            }

            return attachedAccessories;
        }

        /// <summary>
        /// Called when the background reports a profile change. The current profile is echoed to
        /// the bar on the UI thread; a null current profile is only logged.
        /// </summary>
        internal virtual void OnProfileChangedFromBg()
        {
            this.LogInfo("OnProfileChangedFromBg");
            // echo the change
            if (ProfileManager.Instance.CurrentProfile is not null)
            {
                this.LogInfo("OnProfileChangedFromBg to " + ProfileManager.Instance.CurrentProfile.Name);
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ProfileBarEvents.Instance.PublishProfileSelectedFromLogic(ProfileManager.Instance.CurrentProfile.Id);
                });

            }
            else
            {
                this.LogInfo("OnProfileChangedFromBg current profile is null????");
            }
        }

        /// <summary>
        /// UI selection path. The unlocked comparison skips the lock when the profile is already
        /// current. The second comparison under the lock stops two concurrent selections of the
        /// same profile from both sending analytics and the server update.
        /// </summary>
        public void OnProfileChangedFromUi(IProfileMetadata profile)
        {
            this.LogInfo("OnProfileChangedFromUUUUUIi " + profile.Id);
            if (ProfileManager.Instance.CurrentProfile?.Id != profile.Id)
            {
                lock (this._lockObject)
                {
                    if (ProfileManager.Instance.CurrentProfile?.Id != profile.Id)
                    {
                        SendProfileChangedAnalytics();
                        UpdateActiveProfileFromUi(profile.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the profile manager's current profile id as the selection on the UI thread;
        /// CurrentProfile must be non-null.
        /// </summary>
        public void RequestActiveProfileFromBg()
        {
            this.LogInfo("RequestActiveProfileFromBg");
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                ProfileBarEvents.Instance.PublishProfileSelectedFromLogic(ProfileManager.Instance.CurrentProfile.Id);
            });
        }

        internal virtual void OnProfileImported(string profileId)
        {
            HandleProfileListModificationInvoke();
        }

        internal virtual void OnProfileListChanged()
        {
            HandleProfileListModificationInvoke();
        }

        /// <summary>
        /// Posted to the UI thread without waiting; the current profile id is read when the posted
        /// action runs.
        /// </summary>
        internal virtual void HandleProfileListModificationInvoke()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.HandleProfileListModification(ProfileManager.Instance.CurrentProfile.Id);
            }));
        }

        /// <summary>
        /// A device plug event refreshes the accessory snapshot before ToggleView runs, so the
        /// dropdown sees the new set; the module analytics are updated after that.
        /// </summary>
        internal void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            this.LogInfo("DeviceChangeEventHandler");
            this._attachedAccessories = GetAttachedAccessories();
            ToggleView();
            SendDeviceChangeAnalytics();
        }

        /// <summary>
        /// Shows the saved message only when the user is logged in, a supported device or feature
        /// is present, and game profiles are on. The message names the current profile, the
        /// dropdown background turns transparent until dismissed, and a sync with trigger
        /// SettingUpdated is sent.
        /// </summary>
        internal void ProfileSavedHandler()
        {
            if (this.IsLoggedIn)
            {
                if (IsProfileSupportedDeviceAttached() || IsProfileSuportedFeatures())
                {
                    if (this.IsGameProfileFeatureEnabled())
                    {
                        this.ProfileSavedText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.ProfileSaved, ProfileManager.Instance.CurrentProfile.Name);
                        this.IsProfileSavedMessageVisible = true;
                        this.Background = Brushes.Transparent;
                        ProfileManager.SendProfileSyncToBgServer(new ProfileSyncParams() { Tigger = ProfileSyncTrigger.SettingUpdated, Data = ProfileManager.Instance.CurrentProfile.Id });
                    }
                }
            }
        }

        /// <summary>
        /// Macro changes are forwarded to the background only while logged in, with the macro path
        /// as data.
        /// </summary>
        internal void MacroChangedHandler(string macroPath)
        {
            if (this.IsLoggedIn)
            {
                ProfileManager.SendMacroChangedToBgServer(new ProfileSyncParams() { Tigger = ProfileSyncTrigger.MacroUpdated, Data = macroPath });
            }
        }

        internal void MacroDeletedHandler(string macroPath)
        {
            if (this.IsLoggedIn)
            {
                ProfileManager.SendMacroDeletedToBgServer(new ProfileSyncParams() { Tigger = ProfileSyncTrigger.MacroDeleted, Data = macroPath });
            }
        }

        /// <summary>
        /// Dismiss "Profiles Saved" message.
        /// </summary>
        public void DismissProfileSavedMessage()
        {
            // Same reset as StoryboardAnimationCompleteExecute: hides the message and clears the
            // transparent background set by ProfileSavedHandler.
            this.IsProfileSavedMessageVisible = false;
            this.Background = null;
        }

        /// <summary>
        /// Executes the sign command.
        /// </summary>
        private void SignCommandExecute()
        {
            // Records the user-icon sign-in in analytics, then sends the same login request as
            // SignInHandler.
            _primeAnalytics.TrackSiginModalInitiated(PrimeEventActionNames.UserIconClicked).ConfigureAwait(false);
            this._eventAggregator.GetEvent<OCCLoginSelectedEvent>().Publish(SharedAnalyticsConstants.StepLabel);
        }

        /// <summary>
        /// Story board completed animation.
        /// </summary>
        public void StoryboardAnimationCompleteExecute()
        {
            this.IsProfileSavedMessageVisible = false;
            this.Background = null;
        }

        /// <summary>
        /// The friends icon of the V2 bar shows only where the friends widget (and with it unified login) is on.
        /// </summary>
        public Visibility UnifiedFriendsIconControlVisibility =>
            _featureToggle.ShouldEnableFriendsWidget() ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// New-notifications animation of the V2 bar completed. The popup closes with its storyboard; the unseen
        /// flag stays as the notification handlers set it, so only the end is logged.
        /// </summary>
        public void NewNotificationStoryboardAnimationCompleteExecute()
        {
            this.LogInfo("NewNotificationStoryboardAnimationCompleteExecute");
        }

        /// <summary>
        /// Central refresh after any login state change. It resets the login visibilities. A
        /// signed-out user gets the default avatar, while a signed-in user starts the avatar sync
        /// on the thread pool and shows the profile image. The profile dropdown shows only when
        /// EnableGameProfile is true, and announcement dialogs are asked to reposition.
        /// </summary>
        internal virtual void ToggleView(bool skipWelcomeMessage = false, bool loggingOut = false)
        {
            this.LogInfo($"ToggleView {this.IsLoggedIn}");

            this.LoginStatusVisibility = Visibility.Collapsed;
            this.UserMenuVisibility = Visibility.Collapsed;
            this.UnifiedLoginControlVisibility = Visibility.Visible;
            this.IsProfileBarEnabled = this.IsLoggedIn;

            if (!this.IsLoggedIn)
            {
                this.SetAvatarIfExists();
            }
            else
            {
                if (this._featureToggle.ShouldEnableAvatar())
                {
                    // The sync is not awaited, so ToggleView returns before any image downloads.
                    Task.Run(async () =>
                    {
                        await this.SyncAvatarImages("");
                    });
                }

                this.ProfileImage = true;
            }

            if (this.EnableGameProfile)
            {
                ProfileViewSetup();
                this.ProfileVisibility = Visibility.Visible;
            }
            else
            {
                this.ProfileVisibility = Visibility.Collapsed;
            }

            _eventAggregator.GetEvent<ResetAnnouncementDialogPositionEvent>().Publish();
            this.LogInfo($"ToggleView {this.IsLoggedIn} end");
        }

        /// <summary>
        /// Re-reads the sort order and defers the list refresh to the UI thread; does nothing when
        /// game profiles are off.
        /// </summary>
        private void ProfileViewSetup()
        {
            if (this.EnableGameProfile)
            {
                this.ProfileSortOrder = _gameProfileUtilities.GetProfileSortOrderFromStore().ToString();
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HandleProfileListModification();
                }));
            }
        }

        private void SignInExecute()
        {
            OMENEventSource.Log.Info("Prime Control navigating to entire region");
            // Navigates the whole-window region to the login view instead of publishing a login
            // event.
            this._regionManager.RequestNavigate("EntireRegion", "PrimeLogin");
        }

        /// <summary>
        /// async void, so callers continue at the first await. It returns early when the feature is
        /// off or an embargo was already found, then re-checks the embargo. It then either shows
        /// the bar, authenticating when a device id exists and refreshing the view, or collapses
        /// it.
        /// </summary>
        internal virtual async void HandlePrimeBarToggle(bool show, bool skipWelcomeMessage = false)
        {
            this.LogInfo($"HandlePrimeBarToggle");
            if (!this._featureToggle.ShouldEnablePrime() || this._isEmbargoed)
            {
                this.LogInfo($"handleprimebartoggle, !featureToggle.ShouldEnablePrime {!this._featureToggle.ShouldEnablePrime()}; _isEmbargoed {this._isEmbargoed}");
                return;
            }

            this.CheckEmbargo();
            if (show && !this._isEmbargoed)
            {
                this.LogInfo($"HandlePrimeBarToggle, show && !_isEmbargoed");
                // Once the bar is shown, the region-done handler is no longer needed.
                NotificationCheckAsyncEvent.Instance.Unsubscribe(this.OnEntireRegionModuleDone);
                // Made visible only while the first-run flow allows it; otherwise the current
                // visibility is left unchanged.
                if (this.OOBEIsPrimeBarVisible)
                {
                    this.PrimeBarVisibility = Visibility.Visible;
                }

                // Without a device id no authentication is attempted, and the name stays as it
                // was.
                if (!string.IsNullOrEmpty(this._occStore.DeviceId))
                {
                    var authProvider = new OCCAuthProvider();
                    var cloudApi = new CloudApi(authProvider, this._occStore);
                    await this.AuthenticateAndSetUserName(cloudApi, authProvider);
                }

                this.ToggleView(skipWelcomeMessage);
            }
            else
            {
                this.LogInfo($"Prime Bar Visibility = Collapsed");
                this.PrimeBarVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Scans the active views of the entire region for one whose type text contains the embargo
        /// view name; a match sets the sticky flag and stops the scan.
        /// </summary>
        internal void CheckEmbargo()
        {
            if (_regionManager.Regions is not null)
            {
                foreach (var f in _regionManager.Regions["EntireRegion"].ActiveViews)
                {
                    if (f.ToString().Contains(Core.Utilities.Constants.EMBARGO_VIEW))
                    {
                        _isEmbargoed = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adapter for events that carry a list of flags: the first flag means show, and the
        /// second, if present, is skipWelcomeMessage. A null or empty list means show. For example,
        /// [false] hides the bar, [true, true] shows it with skipWelcomeMessage true, and null
        /// shows it.
        /// </summary>
        internal virtual void HandlePrimeBarToggle(List<bool>? flagList)
        {
            bool isFlagListEmptyOrNull = flagList == null || flagList.Count == 0;
            bool firstFlag = isFlagListEmptyOrNull || flagList[0];

            if (!isFlagListEmptyOrNull && flagList.Count > 1)
            {
                HandlePrimeBarToggle(firstFlag, flagList[1]);
                return;
            }

            if (isFlagListEmptyOrNull)
            {
                this.LogInfo($"Arrived at HandlePrimeBarToggle with flagList empty or null");
            }

            HandlePrimeBarToggle(firstFlag);
        }

        /// <summary>
        /// Returns the text after the last dot of the first active view's type text, or empty when
        /// no view is active. A view whose text is A.B.LaunchView yields LaunchView, the value
        /// CheckFirstLaunchAndStartTutorial compares against.
        /// </summary>
        internal virtual string GetCurrentModuleName()
        {
            foreach (object item in this._regionManager?.Regions["FeatureRegion"]?.ActiveViews)
            {
                return item.ToString().Substring(item.ToString().LastIndexOf('.') + 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// Only a status of exactly 403 counts as failed: the logout actions then run on the thread
        /// pool and are awaited. Any other status sets the user name and the id, and through
        /// GetUserIdFromProfileService also the logged-in state.
        /// </summary>
        internal virtual async Task AuthenticateAndSetUserName(ICloudApi cloudApi, IXVEVO.Omen.Core.Utilities.IAuthorizationProvider occAuthProvider)
        {
            if (await cloudApi.IAmAuthenticatedHelper() == 403)
            {
                this.LogInfo("failed to authenticate, logging out");

                await Task.Run(() =>
                {
                    this._logoutUtilities.LogoutActions(this._occStore);
                });
            }
            else
            {
                this.UserName = _featureToggle.ShouldEnableGamertag() ? SetProfileIconTooltipDisplay() : occAuthProvider.UserName;
                this.UserId = GetUserIdFromProfileService();
            }
        }

        private void SignOutExecute()
        {
            // The store is marked as an initial sign-out before the confirmation modal opens; the
            // analytics attempt is recorded after the dialog call returns.
            this._occStore.IsInitialSignOut = true;
            DialogParameters dialogParameters = new DialogParameters();
            dialogParameters.Add("ViewEnum", LoginModalEnum.SignOutModal);
            _dialogService.ShowDialog("BaseModalView", dialogParameters, null);
            _primeAnalytics.DropdownLogoutSignOutAttempt();
        }

        private void MyAccountExecute()
        {
            // With account management on, it navigates in-app and closes the menu. Otherwise it
            // opens the account URL for the current stack in the default browser.
            if (_featureToggle.ShouldEnableAccountManagement())
            {
                ManageAccountNavigate();
                _primeAnalytics?.ManageAccountClicked().ConfigureAwait(false);
                this.DismissMenuExecute();
            }
            else
            {
                Process.Start(new ProcessStartInfo(this._occStore.MyAccountUrl(this._occStore.CurrentStack)) { UseShellExecute = true });
            }
        }

        internal virtual void ManageAccountNavigate()
        {
            this._eventAggregator.GetEvent<FeatureInitiatedNavigationEvent>()
            .Publish(new FeatureInitiatedNavigationEventArgs("LoginManagementControl", string.Empty));
        }

        internal virtual void UserMenuExecute()
        {
            this.UserMenuVisibility = Visibility.Visible;
            this.ShowWelcomMessage = Visibility.Collapsed;
        }

        /// <summary>
        /// Prevents the welcome message from re-appearing when opening the profile menu.
        /// </summary>
        internal virtual void DisableWelcomeAnimation()
        {
            // Assigning UserName to itself raises no change for an equal value, so the effect
            // comes from refreshing the id and hiding the welcome message.
            this.UserName = this.UserName;
            this.UserId = GetUserIdFromProfileService();
            this.ShowWelcomMessage = Visibility.Collapsed;
        }

        internal virtual void DismissMenuExecute()
        {
            // Uses Hidden rather than the Collapsed set by ToggleView, so the menu keeps its
            // layout space.
            this.UserMenuVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Toggles the popup only when in-app notifications are on. Closing just clears the flag.
        /// Opening first runs the analytics and sync in NotificationPopupHelper, then opens the
        /// popup and publishes NotificationsEvent.
        /// </summary>
        internal virtual void NotificationsExecute()
        {
            this.LogInfo("NotificationsExecute");

            if (NotificationsUtils.ShouldEnableInAppNotification())
            {
                if (this.ShowNotificationPopup)
                {
                    this.ShowNotificationPopup = false;
                }
                else
                {
                    this.NotificationPopupHelper();
                    this.ShowNotificationPopup = true;
                    Mediator.EventAggregator.Publish<NotificationsEvent>();
                }
            }
        }
        /// <summary>
        /// Analytics use the analytics name of the current module and are skipped when that name is
        /// empty. The same sync choice as in RefreshTimer_Tick follows.
        /// </summary>
        public void NotificationPopupHelper()
        {
            this.SendNotificationsIconClickAnalytics(this._gameProfileUtilities.GetAnalyticsNameOfModule(this.GetCurrentModuleName()));
            if (NotificationsUtils.ShouldEnableInAppNotification())
            {
                var notificationBgClient = new SecurePipeClient("IXVEVO.Omen.Background.SyncUserNotifications");
                notificationBgClient.SendMsgAsync(new object(), PIPE_TIMEOUT);
            }
            else
            {
                CheckNotificationsAsync();
            }
        }

        private void NotificationPopupCloseEventExecute()
        {
            this.ShowNotificationPopup = false;
        }

        /// <summary>
        /// Replaces _featureToggle with the shared instance and creates a new CryptUtil on every
        /// call, then decrypts the stored access token. A non-empty result sets IsLoggedIn true and
        /// returns true. An empty result returns false without clearing IsLoggedIn.
        /// </summary>
        public virtual bool CheckLoggedInState()
        {
            this._featureToggle = FeatureToggle.Instance;
            this._cryptUtil = new CryptUtil();

            CoreUtilitiesLogger.LogInfo("PrimeBarControlViewModel: checked the unified flag");

            var key = this._cryptUtil.GetDecrypt16bitKey();
            var accessToken = this._occStore.AccessToken;
            accessToken = this._cryptUtil.DecryptData(key, accessToken);
            if (!string.IsNullOrEmpty(accessToken))
            {
                this.IsLoggedIn = true;
                return true;
            }

            return false;
        }

        internal virtual void CreateNewProfileExecute()
        {
            this.LogInfo("CreateNewProfileExecute");
            this.LaunchProfileManager(true);
        }

        internal virtual void GoToProfilesExecute()
        {
            this.SendLoadProfileScreenAnalytics(this.GetCurrentModuleName());

            this.LogInfo("GoToProfilesExecute");

            this.LaunchProfileManager(false);
        }

        /// <summary>
        /// When signed in, opens the profile manager for the current module; otherwise requests
        /// login.
        /// </summary>
        internal virtual void LaunchProfileManager(bool doCreateNewProfile)
        {
            if (this.CheckLoggedInState())
            {
                this.ShowProfilesManager(this.GetCurrentModuleName(), doCreateNewProfile);
            }
            else
            {
                this._eventAggregator.GetEvent<OCCLoginSelectedEvent>().Publish(SharedAnalyticsConstants.StepLabel);
            }
        }

        internal virtual void ShowProfilesManager(string moduleName, bool doCreateNewProfile)
        {
            ProfileUtilities.ShowProfileManager(moduleName, doCreateNewProfile, false);
        }

        /// <summary>
        /// Same gate as LaunchProfileManager, but the tab request goes to the injected aggregator.
        /// </summary>
        internal virtual void LaunchSharedSettingManager(string tabName)
        {
            if (this.CheckLoggedInState())
            {
                this.LogInfo("Show Shared Settings tab: " + tabName + ".");
                this._defaultAggregator.GetEvent<ShowSharedSettingsEvent>().Publish(tabName);
            }
            else
            {
                this.LogInfo("OCCLoginSelectedEvent published.");
                this._eventAggregator.GetEvent<OCCLoginSelectedEvent>().Publish(SharedAnalyticsConstants.StepLabel);
            }
        }

        /// <summary>
        /// With the default empty id it only refreshes the sort order and announces the list
        /// change. With an id it also makes that profile current, informs the server, and
        /// republishes the selection on the UI thread. The profile manager is told the list changed
        /// only after that.
        /// </summary>
        internal virtual void HandleProfileListModification(string newlySelectedProfileId = "")
        {
            this.LogInfo("HandleProfileListModification");

            this.ProfileSortOrder = _gameProfileUtilities.GetProfileSortOrderFromStore().ToString();
            ProfileBarEvents.Instance.PublishProfileListModified(newlySelectedProfileId);

            if (!string.IsNullOrEmpty(newlySelectedProfileId))
            {
                UpdateActiveProfileFromUi(newlySelectedProfileId);

                // Dispatcher.Invoke blocks until the UI thread has run the action, and runs it
                // inline when already on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ProfileBarEvents.Instance.PublishProfileSelectedFromLogic(ProfileManager.Instance.CurrentProfile.Id);
                });
            }

            ProfileManager.Instance.UpdateProfileListChanged();
        }

        /// <summary>
        /// An id the profile manager does not find leaves the current profile unchanged and sends
        /// nothing.
        /// </summary>
        internal void UpdateActiveProfileFromUi(string profileId)
        {
            var newlySelectedProfile = ProfileManager.Instance.GetProfileById(profileId);

            if (newlySelectedProfile != null)
            {
                ProfileManager.Instance.CurrentProfile = newlySelectedProfile;
                this.LogInfo("UpdateActiveProfileFromUUUUUIi SendProfileChangedToServer " + profileId);
                ProfileManager.Instance.SendProfileChangedToServer("");
            }
        }

        /// <summary>
        /// When the account email changes, the email is shown in the name slot.
        /// </summary>
        internal virtual void UpdateEmailHandler(string email)
        {
            this.UserName = email;
        }

        internal virtual void HandleUpdateTooltipDisplay()
        {
            this.UserName = SetProfileIconTooltipDisplay();
            this.UserId = GetUserIdFromProfileService();
        }

        /// <summary>
        /// Syncs profiles only when logged in and the active module differs from the control name
        /// of the new one.
        /// </summary>
        internal virtual void HandleModuleChange(ModuleInfo moduleName)
        {
            
            if (this.IsLoggedIn)
            {
                this.LogInfo(
                    "Current module is " + this.CurrentModule + ", changed to " + moduleName.ControlName);

                // CurrentModule is read again here, so the comparison uses the region state at
                // this moment.
                if (this.CurrentModule != moduleName.ControlName)
                {
                    this.TriggerProfileSyncOnSupportedModule(moduleName);
                }
            }
        }

        /// <summary>
        /// The sync request carries only the ModuleChanged trigger, and is sent only when
        /// EnableGameProfile is true.
        /// </summary>
        internal virtual void TriggerProfileSyncOnSupportedModule(
            ModuleInfo moduleName)
        {
            if (this.EnableGameProfile)
            {
                ProfileManager.SendProfileSyncToBgServer(new ProfileSyncParams() { Tigger = ProfileSyncTrigger.ModuleChanged }
                    );
            }
        }

        /// <summary>
        /// Trigger only for profile supported modules on initial app launch.
        /// </summary>
        internal void HandleAppLoaded()
        {
            // Used at app start with the name of the module active at that moment.
            this.TriggerProfileSyncOnSupportedModule(
                new ModuleInfo(this.CurrentModule, string.Empty));
        }

        #region ProfileFunctionality

        private void SetProfileSupportedDevicesList()
        {
            this._profileSupportedDevicesList = ProfileSupportedDeviceList.GetProfileSupportedDevicesList();
        }

        /// <summary>
        /// True as soon as any supported type is attached; false for an empty list.
        /// </summary>
        internal virtual bool IsProfileSupportedDeviceAttached()
        {
            foreach (AccessoryType accessory in this._profileSupportedDevicesList)
            {
                if (DeviceModel.Instance.IsAccessoryAttached(accessory))
                {
                    return true;
                }
            }

            return false;
        }

        internal virtual bool IsProfileSuportedFeatures()
        {
            return ProfileUtilities.IsProfileSupportedFeatures();
        }

        internal virtual bool IsGameProfileFeatureEnabled()
        {
            return this._featureToggle.ShouldEnableGameProfiles();
        }

        /// <summary>
        /// Adds the profile feature to both the loaded and total module analytics when a supported
        /// device is attached, and removes it from both otherwise.
        /// </summary>
        internal virtual void SendDeviceChangeAnalytics()
        {
            if (IsProfileSupportedDeviceAttached())
            {
                _primeAnalytics.AddToLoadedModules(CommonUIConsts.ProfileFeatureName);
                _primeAnalytics.AddToTotalModules(CommonUIConsts.ProfileFeatureName);
            }
            else
            {
                _primeAnalytics.RemoveFromTotalModules(CommonUIConsts.ProfileFeatureName);
                _primeAnalytics.RemoveFromLoadedModules(CommonUIConsts.ProfileFeatureName);
            }
        }

        internal virtual void SendProfileChangedAnalytics()
        {
            _primeAnalytics.ProfileChangeFromPrimeBar().ConfigureAwait(false);
        }

        internal virtual void SendHomeIconClickAnalytics()
        {
            _primeAnalytics.TrackHomeIconClicked().ConfigureAwait(false);
        }

        internal virtual void SendNotificationsIconClickAnalytics(string moduleName)
        {
            // An empty module name skips the analytics call.
            if (!string.IsNullOrEmpty(moduleName))
                _primeAnalytics.TrackNotificationsIconClicked(moduleName).ConfigureAwait(false);
        }

        internal virtual void SendLoadProfileScreenAnalytics(string moduleName)
        {
            // Converts the view name to its analytics name before sending.
            string moduleAnaName = this._gameProfileUtilities.GetAnalyticsNameOfModule(moduleName);

            _primeAnalytics.ProfileManagerLoadIconClick(moduleAnaName).ConfigureAwait(false);
        }
        #endregion ProfileFunctionality

        /// <summary>
        /// Gets show or hide.
        /// </summary>
        public Visibility UserMenuVisibility
        {
            get => this._userMenuVisibility;
            set => SetProperty(ref this._userMenuVisibility, value);
        }
        /// <summary>
        /// Runs once at render. It reads the stored notifications and the unseen count. When there
        /// are unseen items, it publishes the badge count if floating notifications are on, and
        /// marks the store as unseen in either case.
        /// </summary>
        private void UpdateFloatingNotificationVisibility()
        {
            List<IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification> notificationList = NotificationsRepository.GetInAppNotifications();
            int unseenNotificationCount = NotificationUtilities.GetUnseenNotificationsCountFromDB();

            NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
            bool floatingNotificationsEnabled = notificationSettingsUtility.CheckFloatingNotificationsEnabled(notificationList);

            this.LogInfo($"{System.Reflection.MethodBase.GetCurrentMethod().Name}: floatingNotificationsEnabled: {floatingNotificationsEnabled} unseenNotificationCount: {unseenNotificationCount}");

            if (unseenNotificationCount > 0)
            {
                if (floatingNotificationsEnabled)
                {
                    _eventAggregator.Publish<NotificationBadgeUpdateEvent, int>(unseenNotificationCount);
                }

                NotificationVisibility(floatingNotificationsEnabled);
            }
        }
        /// <summary>
        /// The branches only log. Every call stamps the store with the current Unix time and sets
        /// HasUnseenNotifications true, whatever the flag and popup state.
        /// </summary>
        private void NotificationVisibility(bool floatingNotificationsEnabled)
        {
            if (this.ShowNotificationPopup)
            {
                this.LogInfo($"NotificationVisibility: NotificationVisibility Collapsed");
            }
            else if (this.ShowNotificationPopup == false && floatingNotificationsEnabled == true)
            {
                this.LogInfo($"NotificationVisibility: NotificationVisibility visible");
            }

            this._occStore.LastNotificationSeenTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            this._occStore.HasUnseenNotifications = true;
        }

        /// <summary>
        /// Virtual wrapper over the static download for this system and device type, returning the
        /// message collection together with an int.
        /// </summary>
        public virtual async Task<(ObservableCollection<IXVEVO.Omen.Core.Common.JSON.OmenNotification>, int)> DownloadToastNotificationAsync()
        {
            return await NotificationUtilities.DownloadToastNotificationAsync(DeviceModel.ThisSystemID, NotificationUtilities.DeviceType);
        }
    }
}
