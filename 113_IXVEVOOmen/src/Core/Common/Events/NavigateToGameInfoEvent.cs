using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// The event used when the user tries to view the GameInfo
    /// </summary>
    public sealed class NavigateToGameInfoEvent : PubSubEvent
    {
    }
}
