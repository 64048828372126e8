using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Asks the main window to open the shared settings dialog at the named tab.
    /// </summary>
    public class ShowSharedSettingsEvent : PubSubEvent<string>
    {
    }
}
