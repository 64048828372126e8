using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Tells the Prime bar which tutorial its tutorial button now opens (NONE hides it).
    /// </summary>
    public class TutorialButtonToggleEvent : OmenPubSubEventBase<TutorialButtonToggleEvent, CommonTutorialEnum>
    {
    }
}
