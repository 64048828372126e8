/*
 * Client that writes the message straight onto the pipe with an ISerializer, XML by default, in
 * place of the compressed BinaryFormatter payload. It makes no peer check and reports success
 * whenever serialization does not throw.
 */
using System.IO.Pipes;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class PipeClientV2: PipeClient
    {
        private readonly ISerializer Serializer;

        public PipeClientV2(string pipeName, ISerializer serializer = null, bool isNameRandomized = false) : base(pipeName, isNameRandomized)
        {
            Serializer = serializer ?? new SerializerXml();
        }

        protected override bool ProcessPipeConnection(NamedPipeClientStream pipeClientStream, object message)
        {
            Serializer.Serialize(pipeClientStream, message);

            return true;
        }
    }
}
