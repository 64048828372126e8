using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Custom event aggregator which inherits Prism IEventAggregator
    /// used to avoid two cache layers in PubSubEvents/>.
    /// </summary>
    public sealed class OmenEventAggregator : IEventAggregator
    {
        #region Instance Members
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        /// <summary>
        /// Captured once, from the thread that constructs the aggregator, and handed to every event
        /// it later creates.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            // The first lookup is done under its own short lock. It is repeated under the lock so that
            // each event type maps to a single instance.
            EventBase eventInstance;
            bool found;
            lock (_events)
            {
                found = _events.TryGetValue(typeof(TEventType), out eventInstance);
            }
            if (!found)
            {
                lock (_events)
                {
                    if (!_events.TryGetValue(typeof(TEventType), out eventInstance))
                    {
                        var tmp = new TEventType();
                        tmp.SynchronizationContext = _synchronizationContext;
                        eventInstance = tmp;
                        _events[typeof(TEventType)] = eventInstance;
                    }
                }
            }
            return (TEventType)eventInstance;
        }
        #endregion
    }
}
