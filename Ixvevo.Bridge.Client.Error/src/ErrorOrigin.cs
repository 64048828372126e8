namespace Ixvevo.Bridge.Client.Error
{
    /// <summary>
    /// Where a status code comes from: the RPC layer (system status codes) or a service's own
    /// application error table.
    /// </summary>
    public enum ErrorOrigin
    {
        Rpc = 0,
        ServiceApplication = 1
    }
}
