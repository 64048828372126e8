/*
 * Client that writes to the pipe only after the server process passes the signature rule of
 * ConnectedPipeVerifier; it uses a JSON serializer by default.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System.IO.Pipes;
using System.Security.Cryptography;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class PipeClientV3 : PipeClient
    {
        private readonly ISerializer Serializer;
        private readonly ConnectedPipeVerifier _pipeVerifier;

        public PipeClientV3(string pipeName, ISerializer serializer = null, bool isNameRandomized = false) : base(pipeName, isNameRandomized)
        {
            _pipeVerifier = new ConnectedPipeVerifier();
            Serializer = serializer ?? new SerializerJsonV2();
            }

        /// <summary>
        /// A false return writes nothing and makes SendMsg return false. Unlike an exception, it
        /// does not refresh the pipe name or retry.
        /// </summary>
        protected override bool ProcessPipeConnection(NamedPipeClientStream pipeClientStream, object message)
        {
            if (_pipeVerifier.IsSecureConnectionAsClientV2(pipeClientStream))
            {
                Serializer.Serialize(pipeClientStream, message);                
                return true;
            }
            OMENEventSource.Log.Error("Pipe Client V3: IsSecureConnectionAsClientV2 = false");
            return false;
        }
    }
}
