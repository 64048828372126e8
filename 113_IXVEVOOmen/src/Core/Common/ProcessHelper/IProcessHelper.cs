namespace IXVEVO.Omen.Core.Common.ProcessHelper
{
    /// <summary>
    /// Checks other processes against the current one.
    /// </summary>
    public interface IProcessHelper
    {
        /// <summary>
        /// True when a process of that name runs with another elevation than the given identity.
        /// </summary>
        bool HasConflictWithProcess(string processName, WindowsIdentityProcess identityProcess);
    }
}
