/*
 * Serializable message shapes: a named integer event, a named event with optional start and end
 * times, and a function-type message that carries an untyped parameter object.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public class RewardsPostEvent
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }


    [Serializable]
    public class RewardsPostTimedEvent
    {
        public string Name { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; } // value can be null
    }


    [Serializable]
    public class RewardsRevMsg
    {
        public string FuncType;
        public object SendParameter;
    }
}
