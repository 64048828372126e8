/*
 * Declares an event type with no payload, built on OmenPubSubEventBase.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.Events
{
    using IXVEVO.Omen.Core.Common.Events;

    public class CloseCommonModalEvent : OmenPubSubEventBase<CloseCommonModalEvent>
    {
    }
}
