namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum FriendsTabEnums
    {
        Friends,
        Request
    }
}
