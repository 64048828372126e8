/*
 * Prism pub-sub event that carries a BackgroundBoostNotificationEventParameters payload to its
 * subscribers.
 */
using IXVEVO.Omen.GamesCommonLib.Models;
using Prism.Events;

namespace IXVEVO.Omen.GamesCommonLib.Events
{
    public class BackgroundBoostNotificationEvent : PubSubEvent<BackgroundBoostNotificationEventParameters>
    {
    }
}
