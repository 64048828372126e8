/*
 * Counts calls to ShouldRetry and returns true for the first three and false for every later call,
 * because the counter is never reset.
 */
using System.Net.Security;
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class DefaultRetryPolicy : IRetryPolicy
    {
        private int current_retries;
        private int MAX_RETRIES = 3;

        public bool ShouldRetry()
        {
            current_retries++;
            if (current_retries > MAX_RETRIES)
            {
                return false;
            }
            return true;
        }
    }
}
