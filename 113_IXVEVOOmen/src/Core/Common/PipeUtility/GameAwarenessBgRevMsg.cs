/*
 * Serializable message pairing a function type name with an untyped parameter.
 */
using System;
using Newtonsoft.Json;


namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public class GameAwarenessBgRevMsg
    {
        public string FuncType;
        public object SendParameter;
    }
}
