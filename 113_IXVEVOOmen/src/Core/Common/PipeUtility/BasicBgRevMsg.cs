/*
 * Serializable message holding a function-type string and an untyped parameter as public fields.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public class BasicBgRevMsg
    {
        public string FuncType;
        public object SendParameter;
    }
}
