using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events {
    /// <summary>
    /// This event is published after the privacy configuration has changed, carrying the GA consent state.
    /// </summary>
    public sealed class ConsentChangedEvent : OmenPubSubEventBase<ConsentChangedEvent, ConsentChangedEventArgs> { }
}
