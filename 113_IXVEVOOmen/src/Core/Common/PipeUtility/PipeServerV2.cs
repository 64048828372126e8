/*
 * Server counterpart of PipeClientV2: each connection's content is deserialized with an
 * ISerializer, XML by default, into the inherited message queue, with no peer check.
 */
using System.IO.Pipes;
using System.Security.Principal;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class PipeServerV2 : PipeServer
    {
        private readonly ISerializer Serializer;

        public PipeServerV2(string pipeName, ReceiveMsg callback, ISerializer serializer = null, 
            bool isNameRandomized = false, int serverFailRetryCount = 3): 
            base(pipeName, callback, isNameRandomized, serverFailRetryCount) 
        {
            Serializer = serializer ?? new SerializerXml();
        }

        protected override void ProcessPipeConnection(NamedPipeServerStream pipeServer)
        {
            // The serializer adds what it reads to msgQueue instead of returning it.
            Serializer.Deserialize(msgQueue, pipeServer);
        }
    }
}
