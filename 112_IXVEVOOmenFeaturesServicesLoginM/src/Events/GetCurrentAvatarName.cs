/*
 * Declares an internal event type with a string payload, on OmenPubSubEventBase.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.Events
{
    using IXVEVO.Omen.Core.Common.Events;

    internal sealed class GetCurrentAvatarName : OmenPubSubEventBase<GetCurrentAvatarName, string>
    {
    }
}
