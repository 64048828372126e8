namespace IXVEVO.Omen.Logger.APIs
{
    /// <summary>
    /// Starts and stops writing a trace to a log file
    /// </summary>
    public interface ILogConfig
    {
        void StartTracing(ITrace trace, string dataDirectory, string folder, string fileName, double flushToDiskSec = 30, bool useJSONFormatter = false, bool allowVerbose = false);

        void StopTracing();
    }
}
