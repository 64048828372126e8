namespace IXVEVO.Omen.OmenCommandCenterBackground
{
    /// <summary>
    /// Enumeration for response types sent by JS
    /// </summary>
    public enum DirectCallResponses
    {
        /// <summary>
        /// Accept a direct call
        /// </summary>
        ACCEPT,
        
        /// <summary>
        /// Decline a direct call
        /// </summary>
        DECLINE,

        /// <summary>
        /// Direct call unanswered after x seconds and dialog closed
        /// </summary>
        UNANSWERED,

        /// <summary>
        /// Used when the user accepts a direct call but the DirectCall WebView is no longer alive
        /// and the BackgroundSideChannel doesn't have the app's info for quick launch. 
        /// This puts the app info in the os before the OCC app is launched
        /// </summary>
        ACCEPTED_INSTALLING,

        /// <summary>
        /// Used when user decides to cancel installation after an AsyncSelectInstall call
        /// that requires an install.
        /// </summary>
        INSTALLATION_CANCELLED
    }
}
