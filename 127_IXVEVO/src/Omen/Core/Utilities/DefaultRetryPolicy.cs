/*
 * Counts ShouldRetry calls on one instance, answering true for the first three and false from the
 * fourth on, with no way to reset the count.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public class DefaultRetryPolicy : IRetryPolicy
    {
        private int MAX_RETRIES = 3;

        private int current_retries = 0;

        public bool ShouldRetry()
        {
            current_retries = current_retries + 1;

            if (current_retries > MAX_RETRIES)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
