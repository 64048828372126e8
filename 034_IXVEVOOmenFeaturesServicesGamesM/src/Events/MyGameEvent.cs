/*
 * Declares six Prism events. One carries a string and five carry a MyGame. Because MyGame is a
 * class, subscribers receive the same instance that was published, so any change they make to it
 * is seen by other holders.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class MyGameGameInstalledEvent : PubSubEvent<string>
    {
    }

    public class MyGameFavoriteEvent : PubSubEvent<MyGame>
    {
    }

    public class MyGameDeleteEvent : PubSubEvent<MyGame>
    {
    }

    public class MyGameLaunchEvent : PubSubEvent<MyGame>
    {
    }

    public class MyGameSelectionEvent : PubSubEvent<MyGame>
    {
    }

    public class MyGameBoostEvent : PubSubEvent<MyGame>
    {
    }
}
