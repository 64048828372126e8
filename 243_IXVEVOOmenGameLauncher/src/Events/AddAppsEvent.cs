/*
 * Prism pub-sub event that carries no payload; subscribers learn only that it was published.
 */
using Prism.Events;

namespace IXVEVO.Omen.GameLauncher.Events;
public class AddAppsEvent : PubSubEvent
{

}
