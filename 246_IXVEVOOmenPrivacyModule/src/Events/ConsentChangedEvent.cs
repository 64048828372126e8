/*
 * Declares a publish/subscribe event whose payload reports whether Google Analytics consent
 * changed and the consent value to apply.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.PrivacyModule.Events
{
    public sealed class ConsentChangedEvent : OmenPubSubEventBase<ConsentChangedEvent, ConsentChangedEventPlayload>
    {
    }
    public sealed class ConsentChangedEventPlayload
    {
        public bool GaConsentChanged { get; set; }
        public bool GaConsentValue { get; set; }
    }
}
