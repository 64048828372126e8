using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Asks the page that owns the given tutorial to show it (sent by the Prime bar's tutorial button).
    /// </summary>
    public class TutorialShowEvent : PubSubEvent<CommonTutorialEnum>
    {
    }
}
