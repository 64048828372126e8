using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    /// <summary>
    /// Message with an integer function code and a parameter of no fixed type. The receiver is
    /// expected to convert the parameter, for example with ConvertToObject.
    /// </summary>
    [Serializable]
    public class PerseusRevMsg : BasePipeMessage
    {
        public int FuncType;
        public object SendParameter;
    }
}
