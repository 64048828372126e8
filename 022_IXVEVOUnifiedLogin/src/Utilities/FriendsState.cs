namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum FriendsState
    {
        Collapsed,
        Visible,
        Hover,
        Pin,
        Pinned,
        Full
    }
}
