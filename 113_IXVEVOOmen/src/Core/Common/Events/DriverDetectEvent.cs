using IXVEVO.Omen.Core.Common.MessageHook.Struct;

namespace IXVEVO.Omen.Core.Common.Events
{
    public class DriverDetectEvent : OmenPubSubEventBase<DriverDetectEvent, DriverDetecInfo>
    {
    }
}
