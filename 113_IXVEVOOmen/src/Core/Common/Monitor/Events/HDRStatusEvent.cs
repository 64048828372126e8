using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.Monitor.Events
{
    /// <summary>
    /// HDR state of each connected monitor (by physical monitor handle).
    /// </summary>
    public class HDRStatusEvent : OmenPubSubEventBase<HDRStatusEvent, Dictionary<IntPtr, OnOffSwitch>>
    {
    }
}
