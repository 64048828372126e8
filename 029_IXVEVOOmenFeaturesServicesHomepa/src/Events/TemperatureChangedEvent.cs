/*
 * Declares the pub/sub event type used to signal a temperature change.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Events
{
    internal sealed class TemperatureChangedEvent : OmenPubSubEventBase<TemperatureChangedEvent>
    {
    }
}
