using System.Diagnostics;

namespace IXVEVO.Omen.Core.Common.ProcessWrapper
{
    /// <summary>
    /// Starts processes, so callers (game launcher, redirection alerts) can be given a fake in tests.
    /// </summary>
    public interface IProcessWrapper
    {
        Process StartProcess(ProcessStartInfo startInfo);

        /// <summary>
        /// Opens a file, program or URL through the shell.
        /// </summary>
        Process StartProcess(string fileName);
    }
}
