namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// Which view BaseModal loads into its region.
    /// </summary>
    public enum CommonModalViewEnum
    {
        ErrorModal,
        SignOutModal,
        UnavailableNetworkModal,
        BlockUserModal,
        ActionConfirmationModal
    }
}
