namespace IXVEVO.Omen.Ipc {
    /// <summary>
    /// Sending side of a local IPC channel.
    /// </summary>
    public interface IIpcClient {
        bool SendMsg(object message, int timeout);
    }
}
