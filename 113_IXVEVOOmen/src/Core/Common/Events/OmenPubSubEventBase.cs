using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Provides a base which implements singleton event instances for specialized PubSubEvent
    /// </summary>
    /// <typeparam name="TEvent"></typeparam>
    public abstract class OmenPubSubEventBase<TEvent> : PubSubEvent where TEvent : EventBase, new()
    {
        /// <summary>
        /// Resolved once per event type, on first use, from the shared Mediator aggregator.
        /// Instance and GetEvent&lt;TEvent&gt;() on that aggregator therefore return the same
        /// object.
        /// </summary>
        public static TEvent Instance { get; } = Mediator.EventAggregator.GetEvent<TEvent>();
    }

    /// <summary>
    /// Provides a base which implements singleton event instances for specialized PubSubEvent<TPayload>
    /// </summary>
    /// <typeparam name="TEvent"></typeparam>
    /// <typeparam name="TPayload"></typeparam>
    public abstract class OmenPubSubEventBase<TEvent, TPayload> : PubSubEvent<TPayload> where TEvent : PubSubEvent<TPayload>, new()
    {
        /// <summary>
        /// Same as above: one shared instance per event type, taken from Mediator.EventAggregator.
        /// </summary>
        public static TEvent Instance { get; } = Mediator.EventAggregator.GetEvent<TEvent>();
    }
}
