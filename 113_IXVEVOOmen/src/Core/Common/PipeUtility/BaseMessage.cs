/*
 * Serializable pair of a Type and a string form of a message object, with a parameterless
 * constructor for serializers that need one.
 */
using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public class BaseMessage
    {
        public Type MsgType { get; set; }

        public string MsgObjectString { get; set; }

        public BaseMessage()
        {
        }

        public BaseMessage(Type msgType, string msgObject)
        {
            MsgType = msgType;
            MsgObjectString = msgObject;
        }
    }
}
