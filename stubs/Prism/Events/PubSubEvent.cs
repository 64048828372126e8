// Stand-in for Prism 7.2 (Prism.Core): PubSubEvent and PubSubEvent<TPayload>.
using System;
using System.Linq;

namespace Prism.Events
{
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            EventSubscription subscription;
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription(actionReference);
                    break;
                case ThreadOption.UIThread:
                    subscription = new DispatcherEventSubscription(actionReference, RequireSynchronizationContext());
                    break;
                default:
                    subscription = new EventSubscription(actionReference);
                    break;
            }
            return InternalSubscribe(subscription);
        }

        public virtual void Publish() => InternalPublish();

        public virtual void Unsubscribe(Action subscriber)
        {
            lock (Subscriptions)
            {
                var subscription = Subscriptions.Cast<EventSubscription>().FirstOrDefault(evt => evt.Action == subscriber);
                if (subscription != null)
                {
                    Subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(Action subscriber)
        {
            lock (Subscriptions)
            {
                return Subscriptions.Cast<EventSubscription>().Any(evt => evt.Action == subscriber);
            }
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterReference = filter != null
                ? new DelegateReference(filter, keepSubscriberReferenceAlive)
                : new DelegateReference(new Predicate<TPayload>(_ => true), true);
            EventSubscription<TPayload> subscription;
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
                    break;
                case ThreadOption.UIThread:
                    subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, RequireSynchronizationContext());
                    break;
                default:
                    subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
            }
            return InternalSubscribe(subscription);
        }

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                var subscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);
                if (subscription != null)
                {
                    Subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                return Subscriptions.Cast<EventSubscription<TPayload>>().Any(evt => evt.Action == subscriber);
            }
        }
    }
}
