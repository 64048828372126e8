namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    /// <summary>
    /// Registry interface used to break dependencies
    /// </summary>
    public interface IRegistryHandler
    {
        string GetLastSeenVersionForApp();

        /// <summary>
        /// Returns whether the new version was stored.
        /// </summary>
        bool SetLastSeenVersionForApp(string newVersion);

        bool GetDialogOptIn();

        /// <summary>
        /// Takes an integer flag; DIALOG_OPT_IN_VALUE is the default.
        /// </summary>
        bool SetDialogOptIn(int value);
    }
}
