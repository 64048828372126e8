/*
 * Serializable holder for a string array of arguments.
 */
using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public class ProtocolPostEvent
    {
        public string[] Args { get; set; }
        public ProtocolPostEvent() : base()
        {
        }
    }
}
