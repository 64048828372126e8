namespace IXVEVO.UnifiedLogin.Events
{
    using System.Collections.ObjectModel;
    using IXVEVO.UnifiedLogin.Utilities;
    using IXVEVO.UnifiedLogin.ViewModels;
    using Prism.Events;

    public class UpdateFriendsList : PubSubEvent<FriendsWidgetHelper.UpdateFriendsListObject> { }
    public class SetFriendsErrorBannerTextAndOpen : PubSubEvent<string> { }
    public class FriendsListLoaded : PubSubEvent<bool> { }
    public class FriendsStateChange : PubSubEvent<FriendsState> { }
    public class FriendsListRequestCountChange : PubSubEvent<int> { }
    public class UnifiedOnboardingModalClosedWithSave : PubSubEvent<bool> { }
    public class FriendsWidgetViewBoxHeightChanged : PubSubEvent<int> { }
    public class OpenFriendsWidgetTab : PubSubEvent<FriendsSelectedTabPayload> { }
    public class OpenFriendSocialInviteModal : PubSubEvent { }
    public class FriendsSearchResultsReturned : PubSubEvent<FriendsListSearchResultsViewModel.SearchResultsResponse> { }
    public class reportOnlineStateEvent : PubSubEvent { }
    public class UpdatePrivacySettings : PubSubEvent { }
    public class UpdateGameInformationPrivacySettings : PubSubEvent { }
    public class OpenBulkFriendSocialInviteModal : PubSubEvent<ObservableCollection<FriendsWidgetHelper.FriendsListObject>> { }
    public class NotificationSettingsHandlerEvent : PubSubEvent { }
    public class OpenSignInModal : PubSubEvent { }
    public class OpenOGHOnboardingDialogUnified : PubSubEvent { }
    public class OpenDeleteAccountTransition : PubSubEvent { }
    public class OpenDeleteAccountSuccess : PubSubEvent { }
    public class NotificationMenuClickHandlerEvent : PubSubEvent<string> { }
    public class FriendWidgetTutorialShown : PubSubEvent { }
    public class FirstFriendAnimationShown : PubSubEvent { }
    public class UnifiedNotificationSettingsEventAnalytics : PubSubEvent<string> { }
    public class NotificationSettingsEvent : PubSubEvent<ObservableCollection<NotificationSettings>> { }
    public class NavigateToFriendsWidget : PubSubEvent<FriendsSelectedTabPayload> { }
    public class FriendsShowLoadingSpinner : PubSubEvent<bool> { }
    public class DeleteCachedAccountDataEvent : PubSubEvent { }
    public class CloseFriendsWidget : PubSubEvent { }
    public class UnifiedNavigateToHomePage : PubSubEvent { }
    public class OGHNotInstalledEvent : PubSubEvent { }
    public class GetPrivacySearchSettings : PubSubEvent { }
}
