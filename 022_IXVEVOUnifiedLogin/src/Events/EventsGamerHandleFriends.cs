namespace IXVEVO.UnifiedLogin.Events
{
    using IXVEVO.UnifiedLogin.Utilities;
    using Prism.Events;

    /// <summary>
    /// Carries which friends tab is current.
    /// </summary>
    public class FriendsSelectedTabPayload
    {
        public FriendsTabEnums CurrentTab
        { get; set; }
    }

    /// <summary>
    /// Payload used to report that unified login completed (user attempted to login)
    /// </summary>
    public class UnifiedLoginCompletedEventyPayload
    {
        /// <summary>
        /// Published on every login attempt, so Success is false when the attempt did not sign in.
        /// </summary>
        public string InitiatingControl { get; set; }
        public bool Success { get; set; }
        public AccountInfo Account { get; set; }
        public ConstantsUnifiedLogin.LoginReason Reason { get; set; }
    }

    /// <summary>
    /// Payload used to report that unified logout completed (user logged out)
    /// </summary>
    public class UnifiedLogoutCompletedEventyPayload
    {
        public bool isMenuSignOut { get; set; }
        public ConstantsUnifiedLogin.LogoutReason Reason { get; set; }
    }

    /// <summary>
    /// Events without a type argument carry no data; subscribers learn only that the step happened.
    /// </summary>
    public class FriendsGamerHandleFeedbackSentEvent : PubSubEvent { }

    public class FriendsGamerHandleFeedbackEvent : PubSubEvent { }

    /// <summary>
    /// Carries a string, unlike the payload-less UnifiedLoginStartLoginDialogEvent.
    /// </summary>
    public class UnifiedLoginStartLoginDialogEventWithModuleName : PubSubEvent<string> { }

    public class UnifiedLoginStartLoginDialogEvent : PubSubEvent { }

    public class UnifiedLoginViewedEvent : PubSubEvent { }

    public class UnifiedLoginStartedEvent : PubSubEvent { }

    public class UnifiedLoginDismissLoginEvent : PubSubEvent { }

    /// <summary>
    /// Published with the completion payload for both successful and failed attempts.
    /// </summary>
    public class UnifiedLoginCompletedEvent : PubSubEvent<UnifiedLoginCompletedEventyPayload> { }

    public class UnifiedLoginSignOutEvent : PubSubEvent { }

    /// <summary>
    /// Published with the logout payload, including its reason.
    /// </summary>
    public class UnifiedLogoutCompletedEvent : PubSubEvent<UnifiedLogoutCompletedEventyPayload> { }

    public class UnifiedLaunchAccountManagementEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Broadcast that a new image has been selected for the avatar.
    /// </summary>
    public class AvatarImageChangedUnified : PubSubEvent<string>
    {
    }

    /// <summary>
    /// Used to dictate that the modal has been opened/closed to overlay the diaglog on to the main window.
    /// </summary>
    public class TransitionModalStateChangedEvent : PubSubEvent<bool?>
    {
    }

    /// <summary>
    /// Tell the webview to Login (existing or new session)
    /// </summary>
    public class WebView2LoginEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// Tell the App to start the logout process
    /// </summary>
    public class WebView2LogoutEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// Broadcast event to tell unifiedLogin the lock file and app settings exist
    /// </summary>
    public class UnifiedLoginAppFilesCreated : PubSubEvent
    { }

    
    /// <summary>
    /// Notification that an update to the user profile has occured
    /// </summary>
    public class UserProfileUpdatedEvent : PubSubEvent<AccountInfo>
    { }


    // AvatarSelection Event
    public class SelectedAvatarImageChangedEventUnified : PubSubEvent<string> { }
    public class ChooseAvatarChangeSaveEnabledEventUnified : PubSubEvent<bool> { }
    public class GetCurrentAvatarNameUnified : PubSubEvent<string> { }
    public class CloseAvatarModalUnified : PubSubEvent { }
    public class BroadcastSavedAvatarImageName : PubSubEvent<string> { }
}
