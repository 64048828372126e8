namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum HttpLogLevel
    {
        Info,
        Error
    }
}
