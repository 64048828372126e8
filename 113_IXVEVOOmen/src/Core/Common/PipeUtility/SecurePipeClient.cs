/*
 * Sealed client that writes with a JSON serializer by default, but only after confirming that the
 * server process shares this process's package ID.
 */
using System.IO.Pipes;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public sealed class SecurePipeClient : PipeClient
    {
        private readonly ISerializer Serializer;
        private readonly ConnectedPipeVerifier _pipeVerifier = new ConnectedPipeVerifier();

        public SecurePipeClient(string pipeName, bool isNameRandomized = false, ISerializer serializer = null) : base(pipeName, isNameRandomized)
        {
            Serializer = serializer ?? new SerializerJson();
        }

        protected override bool ProcessPipeConnection(NamedPipeClientStream pipeClientStream, object message)
        {
            // A failed check returns false without writing, and SendMsg passes that back to the
            // caller without retrying.
            if (_pipeVerifier.IsSecureConnectionAsClient(pipeClientStream))
            {
                Serializer.Serialize(pipeClientStream, message);
                return true;
            }

            return false;
        }
    }
}
