namespace IXVEVO.Omen.FourZoneModule.Models
{
    /// <summary>
    /// To define event by FourZone module, need to provide a templete TPayload to
    /// contain actual event data. Also, need to define a EventName to be used during
    /// publishing/subscribe
    /// </summary>
    internal sealed class FourZoneEvents<TPayload> : Core.Common.Events.OmenPubSubEventBase<FourZoneEvents<TPayload>, TPayload>
    {
    
    }
}
