/*
 * Declares this module's pub/sub event, one distinct event per payload type, with behaviour
 * inherited from the base.
 */
#region Using Directives

using IXVEVO.Omen.Core.Common.Events;

#endregion Using Directives

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    internal sealed class AccessoryMouseLightingEvents<TPayload>
        : OmenPubSubEventBase<AccessoryMouseLightingEvents<TPayload>, TPayload>
    {
    }
}
