/*
 * Prism pub-sub event whose payload is a single boolean value.
 */
using Prism.Events;

namespace IXVEVO.Omen.GameLauncher.Events;

public class BoostAllEvent : PubSubEvent<bool>
{
}
