/*
 * Names a pub-sub event carrying a TPayload, adding nothing to its base.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using Prism.Events;

    public class SnowballLightingDataEvent<TPayload> : IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<SnowballLightingDataEvent<TPayload>, TPayload>
    {
    }
}
