/*
 * Prism pub-sub event whose payload is the MyGame it concerns.
 */
using Prism.Events;
using IXVEVO.Omen.GameLauncher.Models;

namespace IXVEVO.Omen.GameLauncher.Events;

public class MyGameSelectionEvent : PubSubEvent<MyGame>
{
}
