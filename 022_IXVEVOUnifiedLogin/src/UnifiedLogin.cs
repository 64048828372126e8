/*
 * A Prism module that registers this assembly's dialogs and navigable views with the container,
 * then on initialization starts logging and themes the UI. The theme is applied on a worker task.
 * Only after that first apply finishes does the module subscribe to system preference changes.
 * From then on, every accessibility change, such as turning high contrast on or off, reapplies the
 * theme through the same ThemeController instance.
 */
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Utilities.Logger;
using IXVEVO.UnifiedLogin.ViewModels;
using IXVEVO.UnifiedLogin.Views;
using Microsoft.Win32;
using Prism.Ioc;
using Prism.Modularity;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin
{
    public class UnifiedLogin : IModule
    {
        /// <summary>
        /// Created in OnInitialized and shared with the preference-change handler, which must not
        /// run before it is set.
        /// </summary>
        private ThemeController _themeController;
        /// <summary>
        /// Passed to StartTracing together with the local application data folder; the path
        /// includes a subfolder.
        /// </summary>
        private const string LOG_FILE_NAME = @"HPOMEN\HPUNIFIED_.log";

        /// <summary>
        /// Registers the dialogs and region views that this part opens by name.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Dialog registrations let Prism's dialog service open each view with its paired view
            // model by the view's name.
            containerRegistry.RegisterDialog<AcceptFriendDialog, AcceptFriendDialogViewModel>();
            containerRegistry.RegisterDialog<AvatarSelectionModal, AvatarSelectionModalViewModel>();
            containerRegistry.RegisterDialog<BaseModal, BaseModalViewModel>();
            containerRegistry.RegisterDialog<ConnectSocialMediaModal, ConnectSocialMediaModalViewModel>();
            containerRegistry.RegisterDialog<DeleteAccounTransitionModal, DeleteAccounTransitionModalViewModel>();
            containerRegistry.RegisterDialog<DeleteAccountSuccessModal, DeleteAccountSuccessModalViewModel>();
            containerRegistry.RegisterDialog<DeleteAccountWarningModal, DeleteAccountWarningModalViewModel>();
            containerRegistry.RegisterDialog<FriendSocialInviteModal, FriendSocialInviteModalViewModel>();
            containerRegistry.RegisterDialog<LoginDialogControl, LoginDialogControlViewModel>();
            containerRegistry.RegisterDialog<OffensiveGamerhandleDeletedModal, OffensiveGamerhandleDeletedModalViewModel>();
            containerRegistry.RegisterDialog<OnboardingDialog, OnboardingDialogViewModel>();
            containerRegistry.RegisterDialog<PrivacySettingsModal, PrivacySettingsModalViewModel>();
            containerRegistry.RegisterDialog<SocialContactInviteModal, SocialContactInviteModalViewModel>();
            containerRegistry.RegisterDialog<RequestSentModal, RequestSentModalViewModal>();
            // Navigation registrations make these views reachable by name through region
            // navigation rather than the dialog service.
            containerRegistry.RegisterForNavigation<AvatarSelectUnified, AvatarSelectUnifiedViewModel>();
            containerRegistry.RegisterForNavigation<BlockUserModal, BlockUserModalViewModel>();
            containerRegistry.RegisterForNavigation<ErrorModal, ErrorModalViewModel>();
            containerRegistry.RegisterForNavigation<FriendsActionConfirmationModal, FriendsActionConfirmationModalViewModel>();
            containerRegistry.RegisterForNavigation<SignOutModal, SignOutModalViewModel>();
            containerRegistry.RegisterForNavigation<UnavailableNetworkModal, UnavailableNetworkModalViewModel>();
            containerRegistry.RegisterForNavigation<FriendsEmptyList, FriendsEmptyListViewModel>();
            containerRegistry.RegisterForNavigation<FriendsEmptyListSocialInvite, FriendsEmptyListSocialInviteViewModel>();
            containerRegistry.RegisterForNavigation<FriendsListDefault, FriendsListDefaultViewModel>();
            containerRegistry.RegisterForNavigation<FriendsListOffline, FriendsListOfflineViewModel>();
            containerRegistry.RegisterForNavigation<FriendsListSearchResults, FriendsListSearchResultsViewModel>();
            containerRegistry.RegisterForNavigation<FriendsListTabControl, FriendsListTabControlViewModel>();
            containerRegistry.RegisterForNavigation<FriendsRequestTabControl, FriendsRequestTabControlViewModel>();
            // Registered by view alone, so no view model type is paired here.
            containerRegistry.RegisterForNavigation<FriendsListFailedLoad>();
            containerRegistry.RegisterForNavigation<NotificationSettingsView, NotificationSettingsTabContentViewModel>();
            containerRegistry.RegisterForNavigation<PrivacySettingsTabContentView>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Logging is started before any theme work, so the theme controller's messages come
            // after the startup banner.
            InitLogger();
            _themeController = new ThemeController();
            // The handler is attached only after the first apply returns, so no accessibility
            // change can trigger a reapply before then.
            Task.Run(() => {
                _themeController.ApplyTheme();
                SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            });
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Other preference categories are ignored, because only accessibility settings feed
            // the theme choice.
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                _themeController.ApplyTheme();
            }
        }

        private void InitLogger()
        {
            // Starts tracing for UnifiedLogger.Log under the user's local application data folder,
            // using LOG_FILE_NAME with fixed remaining arguments.
            UnifiedLogConfig.Instance.StartTracing(UnifiedLogger.Log, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), string.Empty, LOG_FILE_NAME, 30d, false, false);
            var ulVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The descriptor from CommonStore is logged to identify the host application in the
            // banner.
            CommonStore commonStore = new CommonStore();
            Log.Info("****************************************************************************");
            Log.Info("*** Unified Login Assembly version: " + ulVersion);
            Log.Info($"*** Application: {commonStore.Descriptor}");
            Log.Info("Unified Log Started");
        }
    }
}
