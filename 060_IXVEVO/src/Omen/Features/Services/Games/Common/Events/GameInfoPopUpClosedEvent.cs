/*
 * Prism pub/sub event with no payload, signalling that the game info pop-up closed.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.Events
{
    using Prism.Events;

    public class GameInfoPopUpClosedEvent : PubSubEvent { }
}
