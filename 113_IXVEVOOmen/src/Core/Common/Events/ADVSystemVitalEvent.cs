using IXVEVO.Omen.Core.Common.Structs;

namespace IXVEVO.Omen.Core.Common.Events
{
    public class ADVSystemVitalEvent : OmenPubSubEventBase<ADVSystemVitalEvent, SystemVitalInfo>
    {
    }
}
