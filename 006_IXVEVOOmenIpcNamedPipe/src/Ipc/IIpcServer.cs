namespace IXVEVO.Omen.Ipc {
    /// <summary>
    /// Receiving side of a local IPC channel; Start begins listening.
    /// </summary>
    public interface IIpcServer {
        bool Start();
    }
}
