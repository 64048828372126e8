using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// The event used when the Window State switches between Maximized and Restore Down (Normal)
    /// </summary>   
    public class WindowStateChangedEvent : PubSubEvent<WindowState>
    {
    }
}
