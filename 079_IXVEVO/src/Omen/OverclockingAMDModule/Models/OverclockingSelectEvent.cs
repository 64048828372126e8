using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// Prism-style pub/sub event whose payload type is chosen per subclass.
    /// </summary>
    public class OverclockingSelectEvent<TPayload> : OmenPubSubEventBase<OverclockingSelectEvent<TPayload>, TPayload>
    {
    }
}
