/*
 * Prism pub/sub event with no payload, tied by name to a tutorial reset.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    public class ResetTutorialEvent : PubSubEvent {}
}
