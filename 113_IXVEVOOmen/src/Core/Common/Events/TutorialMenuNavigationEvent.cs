using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Method to change tutorial page inside main window, operation only manually via PubSubEvent
    /// </summary>
    public class TutorialMenuNavigationEvent : PubSubEvent<string>
    {
    }
}
