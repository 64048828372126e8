// Stands in for Microsoft.Practices.EnterpriseLibrary.SemanticLogging.ObservableEventListener and
// EventEntry (Semantic Logging): an EventListener that hands every event written by the enabled
// EventSources to its subscribed sinks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging
{
    public class ObservableEventListener : EventListener, IObservable<EventEntry>
    {
        private readonly object _sync = new object();
        private List<IObserver<EventEntry>> _observers = new List<IObserver<EventEntry>>();

        public IDisposable Subscribe(IObserver<EventEntry> observer)
        {
            lock (_sync)
            {
                _observers = new List<IObserver<EventEntry>>(_observers) { observer };
            }
            return new Unsubscriber(this, observer);
        }

        protected override void OnEventWritten(EventWrittenEventArgs eventData)
        {
            var observers = _observers;
            if (observers.Count == 0)
            {
                return;
            }
            var entry = EventEntry.Create(eventData);
            foreach (var observer in observers)
            {
                observer.OnNext(entry);
            }
        }

        /// <summary>Stops listening and completes every sink, which flushes and closes its output.</summary>
        public override void Dispose()
        {
            base.Dispose();
            List<IObserver<EventEntry>> observers;
            lock (_sync)
            {
                observers = _observers;
                _observers = new List<IObserver<EventEntry>>();
            }
            foreach (var observer in observers)
            {
                observer.OnCompleted();
            }
        }

        private void Unsubscribe(IObserver<EventEntry> observer)
        {
            lock (_sync)
            {
                _observers = _observers.Where(o => o != observer).ToList();
            }
        }

        private sealed class Unsubscriber : IDisposable
        {
            private readonly ObservableEventListener _owner;
            private readonly IObserver<EventEntry> _observer;

            public Unsubscriber(ObservableEventListener owner, IObserver<EventEntry> observer)
            {
                _owner = owner;
                _observer = observer;
            }

            public void Dispose() => _owner.Unsubscribe(_observer);
        }
    }

    /// <summary>One event as the sinks see it.</summary>
    public sealed class EventEntry
    {
        public Guid ProviderId { get; private set; }
        public string ProviderName { get; private set; }
        public int EventId { get; private set; }
        public string EventName { get; private set; }
        public EventLevel Level { get; private set; }
        public EventKeywords Keywords { get; private set; }
        public EventOpcode Opcode { get; private set; }
        public EventTask Task { get; private set; }
        public byte Version { get; private set; }
        public string FormattedMessage { get; private set; }
        public ReadOnlyCollection<string> PayloadNames { get; private set; }
        public ReadOnlyCollection<object> Payload { get; private set; }
        public DateTimeOffset Timestamp { get; private set; }
        public int ProcessId { get; private set; }
        public int ThreadId { get; private set; }

        internal static EventEntry Create(EventWrittenEventArgs e)
        {
            var payload = e.Payload ?? new ReadOnlyCollection<object>(new object[0]);
            return new EventEntry
            {
                ProviderId = e.EventSource.Guid,
                ProviderName = e.EventSource.Name,
                EventId = e.EventId,
                EventName = e.EventName,
                Level = e.Level,
                Keywords = e.Keywords,
                Opcode = e.Opcode,
                Task = e.Task,
                Version = e.Version,
                FormattedMessage = Format(e.Message, payload),
                PayloadNames = e.PayloadNames ?? new ReadOnlyCollection<string>(new string[0]),
                Payload = payload,
                Timestamp = e.TimeStamp == default ? DateTimeOffset.Now : new DateTimeOffset(e.TimeStamp.ToLocalTime()),
                ProcessId = Environment.ProcessId,
                ThreadId = Environment.CurrentManagedThreadId,
            };
        }

        private static string Format(string message, ReadOnlyCollection<object> payload)
        {
            if (string.IsNullOrEmpty(message))
            {
                return message;
            }
            try
            {
                return string.Format(CultureInfo.InvariantCulture, message, payload.ToArray());
            }
            catch (FormatException)
            {
                return message;
            }
        }
    }

    /// <summary>A sink attached to an event stream; disposing it detaches and closes the sink.</summary>
    public sealed class SinkSubscription<T> : IDisposable where T : IObserver<EventEntry>
    {
        internal SinkSubscription(IDisposable subscription, T sink)
        {
            Subscription = subscription;
            Sink = sink;
        }

        public IDisposable Subscription { get; }

        public T Sink { get; }

        public void Dispose()
        {
            Subscription.Dispose();
            (Sink as IDisposable)?.Dispose();
        }
    }
}
