/*
 * XML counterpart of the pipe serializers. The sender serializes the message as a BasePipeMessage,
 * encrypts the bytes with EncryptUtility and writes them as an XML-serialized byte array. The
 * receiver reverses the steps, queues the resulting BasePipeMessage and disconnects.
 */
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Xml.Serialization;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class SerializerXml : ISerializer
    {
        public void Serialize(NamedPipeClientStream pipeClientStream, object message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The serializer is typed to BasePipeMessage, so a message of any type it does not
                // know makes XmlSerializer throw.
                new XmlSerializer(typeof(BasePipeMessage)).Serialize(stream, message);
                byte[] data = EncryptUtility.Encrypt(stream.ToArray());
                new XmlSerializer(typeof(byte[])).Serialize(pipeClientStream, data);
                pipeClientStream.WaitForPipeDrain();
                pipeClientStream.Flush();
            }
        }

        public void Deserialize(ConcurrentQueue<object> msgQueue, NamedPipeServerStream pipeServer)
        {
            using (StreamReader m_msgReader = new StreamReader(pipeServer))
            {
                // The outer byte array is read straight from the pipe stream, not through the
                // StreamReader.
                byte[] pipeData = new XmlSerializer(typeof(byte[])).Deserialize(pipeServer) as byte[];
                using (MemoryStream stream = new MemoryStream(EncryptUtility.Decrypt(pipeData)))
                {
                    object revMsg = new XmlSerializer(typeof(BasePipeMessage)).Deserialize(stream);
                    msgQueue.Enqueue(revMsg);
                }
                pipeServer.Disconnect();
            }
        }
    }
}
