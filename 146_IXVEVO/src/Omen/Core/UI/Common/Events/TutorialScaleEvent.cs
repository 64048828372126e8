using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Carries the main window's scale to the tutorial overlays; the last value published is kept in
    /// TutorialScaleValue for tutorials built later.
    /// </summary>
    public class TutorialScaleEvent : OmenPubSubEventBase<TutorialScaleEvent, double>
    {
        public static double TutorialScaleValue { get; set; } = 1.0;
    }
}
