namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    /// <summary>
    /// Process interface used to break dependency
    /// </summary>
    public interface IProcessHandler
    {
        /// <summary>
        /// Lets callers substitute the process name, for example in tests.
        /// </summary>
        string GetCurrentProcessName();
    }
}
