using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Events
{
    /// <summary>
    /// Represents the event fired when the loader screen is to be hidden.
    /// </summary>
    public sealed class HideLoaderEvent : PubSubEvent
    {
    }
}
