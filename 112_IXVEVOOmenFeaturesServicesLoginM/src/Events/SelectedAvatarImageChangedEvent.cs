/*
 * Declares an event type with a string payload, built on OmenPubSubEventBase.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.Events
{
    using IXVEVO.Omen.Core.Common.Events;

    public class SelectedAvatarImageChangedEvent : OmenPubSubEventBase<SelectedAvatarImageChangedEvent, string>
    {
    }
}
