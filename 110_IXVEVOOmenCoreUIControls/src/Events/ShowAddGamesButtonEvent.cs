using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Controls.Events
{
    /// <summary>
    /// Carries whether the game library's add-games button is to be shown; the library tutorial
    /// shows it for its tip and hides it again.
    /// </summary>
    public class ShowAddGamesButtonEvent : PubSubEvent<bool>
    {
    }
}
