using System.Security.Principal;

namespace IXVEVO.Omen.Core.Common.ProcessHelper
{
    /// <summary>
    /// The Windows identity of the current process, compared with another process by IProcessHelper.
    /// </summary>
    public class WindowsIdentityProcess
    {
        public bool IsElevated => new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
    }
}
