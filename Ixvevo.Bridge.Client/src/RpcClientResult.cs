namespace Ixvevo.Bridge.Client
{
    /// <summary>
    /// Outcome of one service command: the RPC status (0 on success) and the JSON reply text.
    /// </summary>
    public struct RpcClientResult
    {
        public int Status;

        public string Message;
    }
}
