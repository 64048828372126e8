/*
 * Sends and receives pipe messages in two BinaryFormatter layers with encryption between them.
 * Serialize formats the message into bytes, encrypts them with CryptUtil and writes the ciphertext
 * to the pipe as a serialized byte array. Deserialize reads that array through a binder that
 * admits only byte arrays, decrypts it, formats the plain bytes back into an object and queues it.
 * It then disconnects the server end, so each connection carries one message.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class SerializerBinaryFormatter : ISerializer
    {
        private readonly CryptUtil _cryptUtil;

        /// <summary>
        /// Used for the outer layer: any type name in the pipe data other than byte[] throws a
        /// SerializationException.
        /// </summary>
        private sealed class ByteArrayOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(byte[]).FullName)
                    return typeof(byte[]);
                throw new SerializationException("Unexpected type in pipe data.");
            }
        }


        public SerializerBinaryFormatter()
        {
            _cryptUtil = new CryptUtil();
        }

        public void Serialize(NamedPipeClientStream pipeClientStream, object message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, message);
                byte[] buffer = stream.ToArray();
                byte[] buffer_enc = _cryptUtil.EncryptData(buffer);
                formatter.Serialize(pipeClientStream, buffer_enc);
                // Blocks until the server has read everything written, and only then flushes and
                // returns.
                pipeClientStream.WaitForPipeDrain();
                pipeClientStream.Flush();
            }
        }

        public void Deserialize(ConcurrentQueue<object> msgQueue, NamedPipeServerStream pipeServer)
        {
            using (StreamReader m_msgReader = new StreamReader(pipeServer))
            {
                CryptUtil _cryptUtil = new CryptUtil();
                System.Runtime.Serialization.IFormatter binaryFormatter = new BinaryFormatter();
                // The outer array is read straight from the pipe stream, not through the
                // StreamReader.
                byte[] pipeData = new BinaryFormatter { Binder = new ByteArrayOnlyBinder() }.Deserialize(pipeServer) as byte[];
                using (MemoryStream stream = new MemoryStream(_cryptUtil.DecryptData(pipeData)))
                {
                    object revMsg = binaryFormatter.Deserialize(stream);
                    msgQueue.Enqueue(revMsg);
                }
                // Waits for the client to read anything still pending, then disconnects.
                pipeServer.WaitForPipeDrain();
                pipeServer.Disconnect();
            }
        }
    }
}
