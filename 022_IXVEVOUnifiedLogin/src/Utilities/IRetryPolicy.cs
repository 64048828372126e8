namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IRetryPolicy
    {
        bool ShouldRetry();
    }
}
