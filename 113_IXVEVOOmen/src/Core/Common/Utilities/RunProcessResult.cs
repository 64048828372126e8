/*
 * Plain holder pairing a process's integer return code with its captured console output.
 */
namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class RunProcessResult
    {
        public int ReturnCode;
        public string ConsoleOutput;
    }
}
