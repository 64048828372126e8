/*
 * Prism pub/sub event with no payload; subscribers react to the publish alone.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    public class StartHomepageTutorialEvent : PubSubEvent
    {
    }
}
