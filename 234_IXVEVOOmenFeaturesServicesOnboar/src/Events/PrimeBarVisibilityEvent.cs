/*
 * Prism pub/sub event whose payload is a single bool value.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events {
    public sealed class PrimeBarVisibilityEvent : PubSubEvent<bool> { }
}
