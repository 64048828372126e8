/*
 * Server that reads a client's message into the inherited queue only when the client process
 * shares this process's package ID; JSON is the default serializer.
 */
using System.IO.Pipes;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class SecurePipeServer : PipeServer
    {
        private readonly ISerializer Serializer;
        private readonly ConnectedPipeVerifier _pipeVerifier;

        public SecurePipeServer(string pipeName, ReceiveMsg callback, bool isNameRandomized = false, ISerializer serializer = null, int serverFailRetryCount = 3) :
            base(pipeName, callback, isNameRandomized, serverFailRetryCount)
        {
            _pipeVerifier = new ConnectedPipeVerifier();
            Serializer = serializer ?? new SerializerJson();


        }

        protected override void ProcessPipeConnection(NamedPipeServerStream pipeServer)
        {
            // A client that fails the check is dropped without logging and without any of its data
            // being read.
            if (_pipeVerifier.IsSecureConnectionAsServer(pipeServer))
            {
                Serializer.Deserialize(msgQueue, pipeServer);
            }
        }
    }
}
