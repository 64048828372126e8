// Stand-in for Prism 7.2 (Prism.Core): event aggregation core (EventBase, SubscriptionToken, ThreadOption,
// subscriptions and weak/strong delegate references).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    var newEvent = new TEventType { SynchronizationContext = _syncContext };
                    _events[typeof(TEventType)] = newEvent;
                    return newEvent;
                }
                return (TEventType)existing;
            }
        }
    }

    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            _unsubscribeAction = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other) => other != null && _token.Equals(other._token);

        public override bool Equals(object obj) => ReferenceEquals(this, obj) || Equals(obj as SubscriptionToken);

        public override int GetHashCode() => _token.GetHashCode();

        public void Dispose()
        {
            _unsubscribeAction?.Invoke(this);
            _unsubscribeAction = null;
        }
    }

    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }

    public interface IDelegateReference
    {
        Delegate Target { get; }
    }

    // Holds a delegate strongly, or only its target weakly so the subscriber can be collected.
    public class DelegateReference : IDelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _weakReference;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null) throw new ArgumentNullException(nameof(@delegate));
            if (keepReferenceAlive)
            {
                _delegate = @delegate;
            }
            else
            {
                _weakReference = new WeakReference(@delegate.Target);
                _method = @delegate.GetMethodInfo();
                _delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (_delegate != null) return _delegate;
                if (_method.IsStatic) return _method.CreateDelegate(_delegateType, null);
                var target = _weakReference.Target;
                return target != null ? _method.CreateDelegate(_delegateType, target) : null;
            }
        }
    }

    public class EventSubscription : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;

        public EventSubscription(IDelegateReference actionReference)
        {
            _actionReference = actionReference ?? throw new ArgumentNullException(nameof(actionReference));
        }

        public Action Action => (Action)_actionReference.Target;

        public SubscriptionToken SubscriptionToken { get; set; }

        public virtual Action<object[]> GetExecutionStrategy()
        {
            var action = Action;
            if (action == null) return null;
            return arguments => InvokeAction(action);
        }

        public virtual void InvokeAction(Action action) => action();
    }

    public class DispatcherEventSubscription : EventSubscription
    {
        private readonly SynchronizationContext _syncContext;

        public DispatcherEventSubscription(IDelegateReference actionReference, SynchronizationContext context) : base(actionReference)
        {
            _syncContext = context;
        }

        public override void InvokeAction(Action action) => _syncContext.Post(_ => action(), null);
    }

    public class BackgroundEventSubscription : EventSubscription
    {
        public BackgroundEventSubscription(IDelegateReference actionReference) : base(actionReference)
        {
        }

        public override void InvokeAction(Action action) => Task.Run(action);
    }

    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;
        private readonly IDelegateReference _filterReference;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        {
            _actionReference = actionReference ?? throw new ArgumentNullException(nameof(actionReference));
            _filterReference = filterReference ?? throw new ArgumentNullException(nameof(filterReference));
        }

        public Action<TPayload> Action => (Action<TPayload>)_actionReference.Target;

        public Predicate<TPayload> Filter => (Predicate<TPayload>)_filterReference.Target;

        public SubscriptionToken SubscriptionToken { get; set; }

        public virtual Action<object[]> GetExecutionStrategy()
        {
            var action = Action;
            var filter = Filter;
            if (action == null || filter == null) return null;
            return arguments =>
            {
                TPayload argument = default;
                if (arguments != null && arguments.Length > 0 && arguments[0] != null)
                {
                    argument = (TPayload)arguments[0];
                }
                if (filter(argument))
                {
                    InvokeAction(action, argument);
                }
            };
        }

        public virtual void InvokeAction(Action<TPayload> action, TPayload argument) => action(argument);
    }

    public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        private readonly SynchronizationContext _syncContext;

        public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, SynchronizationContext context)
            : base(actionReference, filterReference)
        {
            _syncContext = context;
        }

        public override void InvokeAction(Action<TPayload> action, TPayload argument) => _syncContext.Post(o => action((TPayload)o), argument);
    }

    public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
            : base(actionReference, filterReference)
        {
        }

        public override void InvokeAction(Action<TPayload> action, TPayload argument) => Task.Run(() => action(argument));
    }

    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected ICollection<IEventSubscription> Subscriptions => _subscriptions;

        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null) throw new ArgumentNullException(nameof(eventSubscription));
            eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        protected virtual void InternalPublish(params object[] arguments)
        {
            foreach (var executionStrategy in PruneAndReturnStrategies())
            {
                executionStrategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(evt => evt.SubscriptionToken == token);
                if (subscription != null)
                {
                    _subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(evt => evt.SubscriptionToken == token);
            }
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var returnList = new List<Action<object[]>>();
            lock (_subscriptions)
            {
                for (var i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var strategy = _subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        returnList.Add(strategy);
                    }
                }
            }
            returnList.Reverse();
            return returnList;
        }

        // UIThread subscriptions need the context the aggregator captured on the UI thread.
        internal SynchronizationContext RequireSynchronizationContext()
        {
            return SynchronizationContext ?? throw new InvalidOperationException(
                "To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");
        }
    }
}
