using System;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Subscribes a handler to a given event instance with all of Prism's options in one call,
    /// and removes it again.
    /// </summary>
    public static class EventSubscribeHelper
    {
        public static SubscriptionToken Subscribe<TPayload>(PubSubEvent<TPayload> pubSubEvent, Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
        {
            return pubSubEvent.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }

        public static void Unsubscribe<TPayload>(PubSubEvent<TPayload> pubSubEvent, Action<TPayload> action)
        {
            pubSubEvent.Unsubscribe(action);
        }
    }
}
