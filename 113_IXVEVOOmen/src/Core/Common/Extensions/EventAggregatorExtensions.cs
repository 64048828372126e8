using System;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Extensions
{
    /// <summary>
    /// Shorthand for GetEvent&lt;TEvent&gt;() followed by Publish, Subscribe or Unsubscribe.
    /// </summary>
    public static class EventAggregatorExtensions
    {
        public static void Publish<TEvent>(this IEventAggregator eventAggregator) where TEvent : PubSubEvent, new()
        {
            eventAggregator.GetEvent<TEvent>().Publish();
        }

        public static void Publish<TEvent, TPayload>(this IEventAggregator eventAggregator, TPayload payload) where TEvent : PubSubEvent<TPayload>, new()
        {
            eventAggregator.GetEvent<TEvent>().Publish(payload);
        }

        public static SubscriptionToken Subscribe<TEvent>(this IEventAggregator eventAggregator, Action action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false) where TEvent : PubSubEvent, new()
        {
            return eventAggregator.GetEvent<TEvent>().Subscribe(action, threadOption, keepSubscriberReferenceAlive);
        }

        public static SubscriptionToken Subscribe<TEvent, TPayload>(this IEventAggregator eventAggregator, Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null) where TEvent : PubSubEvent<TPayload>, new()
        {
            return eventAggregator.GetEvent<TEvent>().Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }

        public static void Unsubscribe<TEvent>(this IEventAggregator eventAggregator, Action action) where TEvent : PubSubEvent, new()
        {
            eventAggregator.GetEvent<TEvent>().Unsubscribe(action);
        }

        public static void Unsubscribe<TEvent>(this IEventAggregator eventAggregator, SubscriptionToken token) where TEvent : EventBase, new()
        {
            eventAggregator.GetEvent<TEvent>().Unsubscribe(token);
        }

        public static void Unsubscribe<TEvent, TPayload>(this IEventAggregator eventAggregator, Action<TPayload> action) where TEvent : PubSubEvent<TPayload>, new()
        {
            eventAggregator.GetEvent<TEvent>().Unsubscribe(action);
        }
    }
}
