/*
 * A Prism event with no payload; subscribers receive only the signal, without data.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class SyncGameListEvent : PubSubEvent
    {
    }
}
