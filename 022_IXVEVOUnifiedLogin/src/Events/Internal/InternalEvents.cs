namespace IXVEVO.UnifiedLogin.Events.Internal
{
    using IXVEVO.UnifiedLogin.Utilities;
    using IXVEVO.UnifiedLogin.ViewModels;
    using Prism.Events;

    /// <summary>
    /// Payload of LoginCompletedEvent: the signed-in account and why the login happened.
    /// </summary>
    public class LoginCompletedEventParams
    {
        public AccountInfo Account { get; set; }
        public ConstantsUnifiedLogin.LoginReason Reason { get; set; }
    }

    /// <summary>
    /// Payload of SignedOutEvent.
    /// </summary>
    public class LogoutCompletedEventParams
    {
        public bool IsDeleteAccountLogout { get; set; }
        public ConstantsUnifiedLogin.LogoutReason Reason { get; set; }
    }

    public class ModalCloseEvent : PubSubEvent { }
    public class LoginCompletedEvent : PubSubEvent<LoginCompletedEventParams> { }
    public class SignedOutEvent : PubSubEvent<LogoutCompletedEventParams> { }
    public class SetErrorToDefualtEvent : PubSubEvent<string> { }
    public class SignInEvent : PubSubEvent<string> { }
    public class SignUpEvent : PubSubEvent { }
    public class InitiateOnboardingGamerHandleSave : PubSubEvent { }
    public class GamerHandleFieldSaved : PubSubEvent<bool> { }
    public class CloseTransientModalEvent : PubSubEvent { }
    public class CloseOnboardingModalUnified : PubSubEvent { }
    public class CloseModal : PubSubEvent<bool> { }
    public class UnifiedGamerHandleSuggestionsReturned : PubSubEvent<GamerHandlerSuggestionsResponse> { }
    public class DateOfBirthFieldSaved : PubSubEvent { }
    public class UnifiedLoginDeleteAccountSignOutEvent : PubSubEvent { }
    public class LoginMenuDisplayEvent : PubSubEvent { }
    public class InitiateOnboardingDateOfBirthSave : PubSubEvent { }
    public class CaptureLoginEvent : PubSubEvent<string> { }
    public class UnifiedAppServiceAccountUpdateEvent : PubSubEvent { }
    public class ToggleOnboardingGamerHandleSaveStatus : PubSubEvent<bool> { }
    public class ToggleOnboardingDOBSaveStatus : PubSubEvent<bool> { }
    public class ModalSignOutEvent : PubSubEvent { }
    public class ErrorMessageChangedEvent : PubSubEvent { }
    public class AcceptFriendModalClosed : PubSubEvent<string> { }
    public class UnifiedSendRevokeTokenEvent : PubSubEvent { }
    public class ToggleOnbardingSpinnerOff : PubSubEvent { }
    public class ShowFriendsWidgetEvent : PubSubEvent { }
    public class OpenOnboardingDialogWithOnlyDOBUnified : PubSubEvent { }
    public class OpenOnboardingDialogWithDOBUnified : PubSubEvent { }
    public class OpenOnboardingDialogUnified : PubSubEvent { }
    public class OpenOnboardingDialogArtGalleryUnified : PubSubEvent { }
    public class NavigateToNotificationSettings : PubSubEvent { }
    public class LoginMenuOpened : PubSubEvent { }
    public class LoginMenuClosed : PubSubEvent { }
    public class DeleteAccountRequested : PubSubEvent { }

    /// <summary>
    /// Asks the login menu to sign out (published when the refresh token is rejected).
    /// </summary>
    public class MenuSignOutEvent : PubSubEvent
    {
        public static MenuSignOutEvent Instance { get; } = new MenuSignOutEvent();
    }
}
