// Stands in for Microsoft.Xaml.Behaviors.TriggerBase, EventTrigger, TriggerAction and
// InvokeCommandAction (Microsoft.Xaml.Behaviors.Wpf). An EventTrigger hooks the named event of the
// element it is attached to and, each time the event fires, invokes its actions with the event args.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Microsoft.Xaml.Behaviors
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable, IAttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new PropertyMetadata());

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        private DependencyObject _associatedObject;

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        public DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }
            _associatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }
            OnDetaching();
            Actions.Detach();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>Runs every enabled action with the given parameter.</summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger),
                new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private EventInfo _hookedEvent;
        private Delegate _handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            HookEvent();
        }

        protected override void OnDetaching()
        {
            UnhookEvent();
            base.OnDetaching();
        }

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            if (trigger.AssociatedObject != null)
            {
                trigger.UnhookEvent();
                trigger.HookEvent();
            }
        }

        private void HookEvent()
        {
            var source = AssociatedObject;
            if (source == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }
            var eventInfo = source.GetType().GetEvent(EventName);
            if (eventInfo == null)
            {
                throw new ArgumentException($"The event '{EventName}' was not found on type '{source.GetType().Name}'.");
            }
            var method = typeof(EventTrigger).GetMethod(nameof(OnSourceEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(source, _handler);
            _hookedEvent = eventInfo;
        }

        private void UnhookEvent()
        {
            if (_hookedEvent != null && AssociatedObject != null)
            {
                _hookedEvent.RemoveEventHandler(AssociatedObject, _handler);
            }
            _hookedEvent = null;
            _handler = null;
        }

        private void OnSourceEvent(object sender, EventArgs eventArgs)
        {
            OnEvent(eventArgs);
        }
    }

    public abstract class TriggerAction : Freezable, IAttachedObject
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(TriggerAction), new PropertyMetadata(true));

        private DependencyObject _associatedObject;

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
        }

        public void Detach()
        {
            _associatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            if (IsEnabled)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
    }

    /// <summary>Executes Command with CommandParameter (or, with PassEventArgsToCommand and no CommandParameter, the
    /// event's arguments) when its trigger fires and the command can execute.</summary>
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool PassEventArgsToCommand { get; set; }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            var value = CommandParameter ?? (PassEventArgsToCommand ? parameter : null);
            if (AssociatedObject != null && command != null && command.CanExecute(value))
            {
                command.Execute(value);
            }
        }
    }
}
