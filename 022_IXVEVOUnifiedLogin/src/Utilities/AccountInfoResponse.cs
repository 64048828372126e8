namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// Result of the getAccountInfo call
    /// </summary>
    public class AccountInfoResponse
    {
        /// <summary>
        /// wrapper around the welvavel user account information
        /// </summary>
        public AccountInfo accountInfo;

        /// <summary>
        /// was the lookup a success?
        /// </summary>
        public bool success;
    }
}
