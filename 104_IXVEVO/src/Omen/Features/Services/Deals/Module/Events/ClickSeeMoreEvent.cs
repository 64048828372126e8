/*
 * Prism pub/sub event whose string payload is the category name passed to the See All command.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Events
{
    public class ClickSeeMoreEvent : PubSubEvent<string>
    {
    }
}
