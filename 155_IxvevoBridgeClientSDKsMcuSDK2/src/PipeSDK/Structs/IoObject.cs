using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs
{
    /// <summary>
    /// A batch of reports for one device: the commands sent in order, the replies that come back,
    /// or a message from the device monitor (see IoObjectMessage).
    /// </summary>
    [Serializable]
    public class IoObject
    {
        public HIDIdentity Identity;
        public List<IoCommand> CommandList;
        public byte Message;
        /// <summary>Milliseconds to wait after each command.</summary>
        public int CommandDelay;
        /// <summary>Milliseconds to wait for each reply.</summary>
        public double ReadTimeout = 2000;
    }
}
