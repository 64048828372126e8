using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when a feature tutorial starts, so other views can react (e.g. close popups).
    /// </summary>
    public class TutorialStartEvent : OmenPubSubEventBase<TutorialStartEvent>
    {
    }
}
