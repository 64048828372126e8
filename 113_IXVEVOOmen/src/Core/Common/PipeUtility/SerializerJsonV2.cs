/*
 * JSON pipe serializer with a CryptUtilV2 encryption layer. Serialize turns the message into JSON
 * with the base serializer, encrypts it into a string and writes it as UTF-8. It catches and logs
 * any failure, so callers never see an exception from it. Deserialize reads all the text, decrypts
 * it, parses it with the base class, queues the result and disconnects.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class SerializerJsonV2 : SerializerJson
    {
        private readonly CryptUtilV2 _cryptUtilV2;

        public SerializerJsonV2() : base()
        {
            _cryptUtilV2 = new CryptUtilV2();
        }

        public override void Serialize(NamedPipeClientStream pipeClientStream, object message)
        {
            try
            {
                string jsonString = base.Serialize(message);

                string encryptData = _cryptUtilV2.EncryptString(jsonString);

                // Disposing the writer also disposes the pipe client stream, because the writer is
                // not created with leaveOpen.
                using (StreamWriter _msgWriter = new StreamWriter(pipeClientStream, Encoding.UTF8))
                {
                    _msgWriter.Write(encryptData);
                    pipeClientStream.WaitForPipeDrain();
                    pipeClientStream.Flush();
                }
            }
            catch (Exception e)
            {
                this.LogError($"SerializerJsonV2: Serialize - Serialize object {message.GetType()} has error: {e} ");
            }
        }

        public override void Deserialize(ConcurrentQueue<object> msgQueue, NamedPipeServerStream pipeServer)
        {
            using (StreamReader m_msgReader = new StreamReader(pipeServer, Encoding.UTF8))
            {
                StringBuilder msg = new StringBuilder();
                // Peek returns -1 at the end of the stream. Lines are joined without separators,
                // so line breaks in the received text are dropped.
                while (m_msgReader.Peek() > 0)
                {
                    msg.Append(m_msgReader.ReadLine());
                }

                string pipeData = msg.ToString();
                string myMsg = _cryptUtilV2.DecryptString(pipeData);
                // A null or empty decrypt result is logged and nothing is queued, but the server
                // still disconnects.
                if (!string.IsNullOrEmpty(myMsg))
                {
                    // This calls the base class's string overload, not this method again.
                    msgQueue.Enqueue(Deserialize(myMsg));
                }
                else
                {
                    this.LogError($"SerializerJsonV2: Deserialize - message from pipe is empty");
                }
                pipeServer.Disconnect();
            }
        }
    }
}
