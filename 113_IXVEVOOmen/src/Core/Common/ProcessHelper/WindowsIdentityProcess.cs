namespace IXVEVO.Omen.Core.Common.ProcessHelper
{
    /// <summary>
    /// The Windows identity of the current process, handed to IProcessHelper.HasConflictWithProcess
    /// to compare with another process.
    /// </summary>
    public class WindowsIdentityProcess
    {
    }
}
