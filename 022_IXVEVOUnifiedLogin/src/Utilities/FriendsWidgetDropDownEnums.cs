namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum FriendsWidgetDropDownEnums
    {
        Online,
        Offline,
        Friends,
        FriendsSearch,
        EveryoneOnOmen,
        SocialContact,
        Received,
        Sent,
        Blocked
    }
}
