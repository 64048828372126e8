using IXVEVO.Omen.GamesCommonLib.GameList;
using Prism.Events;

namespace IXVEVO.Omen.GamesCommonLib.Events
{
    /// <summary>
    /// Event that gets triggered when a notification to boost a game it sent.
    /// </summary>
    public class BoostNotificationEvent : PubSubEvent<App>
    {
    }
}
