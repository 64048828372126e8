/*
 * Payload serialized to JSON inside the pipe message sent to the background process.
 */
using System;

namespace IXVEVO.Omen.Core.Common.DaisyChain.Structs
{
    [Serializable]
    public class DaisyChainFanSendParameter
    {

        public string FanId { get; set; } = string.Empty;
        public string GroupId { get; set; } = string.Empty;

        public int FanRPM { get; set; }

    }
}
