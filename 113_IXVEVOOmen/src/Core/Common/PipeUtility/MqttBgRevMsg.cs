/*
 * Serializable message holding a function-type string and an untyped parameter as properties.
 */
using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public class MqttBgRevMsg
    {
        public string FuncType { get; set; }
        public Object SendParameter { get; set; }
    }
}
