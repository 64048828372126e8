/*
 * Implements IProcessHandler by returning the running process's name, without path or extension.
 */
namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    using System.Diagnostics;

    internal class ProcessHandler : IProcessHandler
    {
        public string GetCurrentProcessName()
        {
            return Process.GetCurrentProcess().ProcessName;
        }
    }
}
