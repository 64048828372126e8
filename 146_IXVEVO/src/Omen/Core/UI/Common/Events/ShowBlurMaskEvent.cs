using IXVEVO.Omen.Core.Common.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Shows or hides the blur mask laid over the main window.
    /// </summary>
    public class ShowBlurMaskEvent : OmenPubSubEventBase<ShowBlurMaskEvent, Visibility>
    {
    }
}
