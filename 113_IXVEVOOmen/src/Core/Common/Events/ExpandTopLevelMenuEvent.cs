using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Asks the main menu to expand the top-level entry that holds the named feature page.
    /// </summary>
    public sealed class ExpandTopLevelMenuEvent : PubSubEvent<string>
    {
    }
}
