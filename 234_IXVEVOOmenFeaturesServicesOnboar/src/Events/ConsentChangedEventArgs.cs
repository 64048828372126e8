/*
 * Payload for the consent event: whether analytics consent changed, and its new value.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events {
    public sealed class ConsentChangedEventArgs {
        public bool GaConsentChanged { get; set; }
        public bool GaConsentValue { get; set; }
    }
}
