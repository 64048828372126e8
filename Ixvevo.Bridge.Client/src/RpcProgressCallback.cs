namespace Ixvevo.Bridge.Client
{
    /// <summary>
    /// Receives the progress or event messages (JSON text) a long-running service command sends.
    /// </summary>
    public delegate void RpcProgressCallback(string message);
}
