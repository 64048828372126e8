using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Asks the main window to start the sign-in dialog; the payload names the calling module (or step label)
    /// for the sign-in analytics.
    /// </summary>
    public class OCCLoginSelectedEvent : OmenPubSubEventBase<OCCLoginSelectedEvent, string>
    {
    }
}
