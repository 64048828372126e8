namespace IXVEVO.Omen.ReleaseNotes.Enums
{
    /// <summary>
    /// Actions to perform when a change is made
    /// </summary>
    public enum ReleaseNoteActions
    {
        /// <summary>
        /// Do nothing
        /// </summary>
        DoNothing,
        /// <summary>
        /// Show the dialog
        /// </summary>
        ShowDialog,
        /// <summary>
        /// Show the notification
        /// </summary>
        ShowNotification,

    }
}
