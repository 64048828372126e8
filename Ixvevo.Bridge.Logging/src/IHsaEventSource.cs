namespace Ixvevo.Bridge.Logging
{
    /// <summary>
    /// The logging surface the SDK utilities write through; each event source of the bridge
    /// implements it.
    /// </summary>
    public interface IHsaEventSource
    {
        void Info(string message);

        void Warning(string message);

        void Error(string message);
    }
}
