/*
 * Prism pub-sub event that carries no payload; subscribers learn only that it fired.
 */
using Prism.Events;

namespace IXVEVO.Omen.GameLauncher.Events;

public class ImageDownloadedEvent: PubSubEvent
{

}
