using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify Main Menu Control to change default to collapse 
    /// </summary>
    public class MenuButtonDefaultVisibilityChange : PubSubEvent<bool>
    {
    }
}
