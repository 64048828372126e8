/*
 * A Prism event with no payload; publishing it signals subscribers without any data.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class CloseDialogBackgroundEvent : PubSubEvent
    {
    }
}
