namespace IXVEVO.Omen.NotificationModule.Models
{
    /// <summary>
    /// ActionMenuType
    /// </summary>
    public enum ActionMenuType
    {
        /// <summary>
        /// Opt out future notifications
        /// </summary>
        Delete,

        /// <summary>
        /// Disable notification
        /// </summary>
        TurnOffAlert
    }
}
