using System;

namespace Ixvevo.Bridge.Client
{
    /// <summary>
    /// Facts the server reports when a connection is opened.
    /// </summary>
    public sealed class RpcServerInfo
    {
        public Version ServerVersion { get; internal set; }
    }
}
