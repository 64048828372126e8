/*
 * Declares an event type whose payload is a bool, built on OmenPubSubEventBase.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.Events
{
    using IXVEVO.Omen.Core.Common.Events;

    public class ChooseAvatarChangeSaveEnabledEvent : OmenPubSubEventBase<ChooseAvatarChangeSaveEnabledEvent, bool>
    {
    }
}
