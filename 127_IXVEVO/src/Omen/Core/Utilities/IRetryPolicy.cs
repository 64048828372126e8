/*
 * Answers whether a failed operation should be attempted again.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public interface IRetryPolicy
    {
        bool ShouldRetry();
    }
}
