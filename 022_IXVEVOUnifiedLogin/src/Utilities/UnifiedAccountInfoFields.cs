namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum UnifiedAccountInfoFields
    {
        GamerHandle
    }
}
