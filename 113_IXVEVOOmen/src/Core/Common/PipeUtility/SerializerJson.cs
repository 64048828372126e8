/*
 * Sends objects across named pipes as encrypted JSON. To send, the object is serialized with the
 * configured settings and wrapped in a BaseMessage with its runtime type. The wrapper is
 * serialized compactly, encrypted by CryptUtil and written as UTF-8 to the client stream. To
 * receive, the server stream is read, decrypted and parsed back into the wrapper. The recorded
 * type is checked against MessageTypeNames, the inner JSON is deserialized to that type and
 * queued, and the server then disconnects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class SerializerJson : ISerializer
    {
        private readonly CryptUtil _cryptUtil;
        private readonly JsonSerializerSettings _setting;
        /// <summary>
        /// The indented output omits nulls and default values, so the receiver sees those members
        /// at their defaults.
        /// </summary>
        private readonly JsonSerializerSettings _defaultSetting = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore
        };

        public SerializerJson()
        {
            _cryptUtil = new CryptUtil();
            _setting = _defaultSetting;
        }

        /// <summary>
        /// Chaining to this() creates _cryptUtil first. A null setting keeps the defaults.
        /// </summary>
        public SerializerJson(JsonSerializerSettings setting) : this()
        {
            if (setting != null)
            {
                _setting = setting;
            }
        }

        public virtual void Serialize(NamedPipeClientStream pipeClientStream, object message)
        {
            try
            {
                string jsonString = Serialize(message);

                // The whole wrapper is encrypted, including the type name.
                string encryptData = _cryptUtil.EncryptString(jsonString);

                // Disposing the StreamWriter also closes pipeClientStream, so each call sends
                // exactly one message on that stream.
                using (StreamWriter _msgWriter = new StreamWriter(pipeClientStream, Encoding.UTF8))
                {
                    _msgWriter.Write(encryptData);
                    pipeClientStream.WaitForPipeDrain();
                    pipeClientStream.Flush();
                }
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so the caller gets no signal that the send
                // failed.
                this.LogError($"serialize object {message.GetType()} has error: {e} ");
            }
        }

        internal string Serialize(object message)
        {
            Type type = message.GetType();
            string jsonStr = JsonConvert.SerializeObject(message, _setting);
            // The runtime type travels with the payload, so the receiver knows which type to
            // deserialize into.
            string result = JsonConvert.SerializeObject(new BaseMessage(type, jsonStr), Formatting.None);
            return result;
        }

        public virtual void Deserialize(ConcurrentQueue<object> msgQueue, NamedPipeServerStream pipeServer)
        {
            using (StreamReader m_msgReader = new StreamReader(pipeServer, Encoding.UTF8))
            {
                StringBuilder msg = new StringBuilder();
                // ReadLine drops line breaks, so the lines are joined without them before
                // decryption.
                while (m_msgReader.Peek() > 0)
                {
                    msg.Append(m_msgReader.ReadLine());
                }

                string pipeData = msg.ToString();
                string myMsg = _cryptUtil.DecryptString(pipeData);
                // When decryption yields nothing, only an error is logged and nothing is queued.
                if (!string.IsNullOrEmpty(myMsg))
                {
                    msgQueue.Enqueue(Deserialize(myMsg));
                }
                else
                {
                    this.LogError($"message from pipe is empty");
                }
                // Disconnecting frees the server end after each message.
                pipeServer.Disconnect();
            }
        }

        /// <summary>
        /// The message types this program's clients send over these pipes (as the servers' handlers
        /// read them); a generic type passes when its definition and every argument are listed.
        /// </summary>
        private static readonly HashSet<string> MessageTypeNames = new HashSet<string>
        {
            typeof(object).FullName, typeof(string).FullName, typeof(bool).FullName, typeof(int).FullName,
            typeof(List<>).FullName,
            typeof(PerseusRevMsg).FullName, typeof(BasicBgRevMsg).FullName, typeof(MqttBgRevMsg).FullName,
            typeof(GameAwarenessBgRevMsg).FullName, typeof(ProtocolPostEvent).FullName, typeof(RewardsRevMsg).FullName,
            typeof(RewardsPostEvent).FullName, typeof(RewardsPostTimedEvent).FullName,
            "IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileCmd",
            "IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification",
            "NotificationCommonLib.Models.Notification"
        };

        /// <summary>
        /// For example, List&lt;PerseusRevMsg&gt; passes because both List&lt;&gt; and
        /// PerseusRevMsg are listed. List&lt;Dictionary&lt;string,int&gt;&gt; fails because
        /// Dictionary&lt;,&gt; is not listed, and int[] fails because its full name
        /// "System.Int32[]" is not in the set.
        /// </summary>
        private static bool IsMessageType(Type type)
        {
            return type.IsConstructedGenericType
                ? IsMessageType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsMessageType)
                : MessageTypeNames.Contains(type.FullName);
        }

        internal object Deserialize(string pipeData)
        {
            BaseMessage msgObject = JsonConvert.DeserializeObject<BaseMessage>(pipeData);
            // The check runs before the inner deserialization, so no unlisted type is ever
            // instantiated from pipe data.
            if (!IsMessageType(msgObject.MsgType))
            {
                throw new JsonSerializationException($"Unexpected message type in pipe data: {msgObject.MsgType}");
            }
            // The sender's settings are used here too, so members omitted as defaults come back at
            // their default values.
            object msgData = JsonConvert.DeserializeObject(msgObject.MsgObjectString, msgObject.MsgType, _setting);

            return msgData;
        }
    }
}
