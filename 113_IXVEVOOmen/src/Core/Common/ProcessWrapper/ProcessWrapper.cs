using System.Diagnostics;

namespace IXVEVO.Omen.Core.Common.ProcessWrapper
{
    /// <summary>
    /// IProcessWrapper over System.Diagnostics.Process.
    /// </summary>
    public class ProcessWrapper : IProcessWrapper
    {
        public Process StartProcess(ProcessStartInfo startInfo)
        {
            return Process.Start(startInfo);
        }

        public Process StartProcess(string fileName)
        {
            return Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
    }
}
