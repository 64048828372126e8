// Stand-in for Prism 7.2 (Prism.Core): DelegateCommandBase, DelegateCommand, DelegateCommand<T>.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private readonly HashSet<string> _observedPropertiesExpressions = new HashSet<string>();

        public event EventHandler CanExecuteChanged;

        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null) return;
            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(_ => handler.Invoke(this, EventArgs.Empty), null);
            }
            else
            {
                handler.Invoke(this, EventArgs.Empty);
            }
        }

        public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

        void ICommand.Execute(object parameter) => Execute(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        protected abstract void Execute(object parameter);

        protected abstract bool CanExecute(object parameter);

        protected internal void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            var key = propertyExpression.ToString();
            if (!_observedPropertiesExpressions.Add(key))
            {
                throw new ArgumentException($"{key} is already being observed.", nameof(propertyExpression));
            }
            PropertyObserver.Observe(propertyExpression.Body, RaiseCanExecuteChanged);
        }
    }

    // Watches a property chain such as () => A.B.C on INotifyPropertyChanged owners and calls back on change.
    internal sealed class PropertyObserver
    {
        private readonly List<string> _names;
        private readonly Action _action;
        private readonly object[] _owners;

        private PropertyObserver(object root, List<string> names, Action action)
        {
            _names = names;
            _action = action;
            _owners = new object[names.Count];
            Attach(0, root);
        }

        public static void Observe(Expression body, Action action)
        {
            var names = new List<string>();
            var current = body;
            while (current is MemberExpression member)
            {
                if (!(member.Member is PropertyInfo))
                {
                    break;
                }
                names.Insert(0, member.Member.Name);
                current = member.Expression;
            }
            if (names.Count == 0)
            {
                throw new NotSupportedException("Only property expressions are supported: " + body);
            }
            object root = current switch
            {
                ConstantExpression constant => constant.Value,
                MemberExpression field when field.Member is FieldInfo fi && field.Expression is ConstantExpression c => fi.GetValue(c.Value),
                null => null,
                _ => throw new NotSupportedException("Unsupported property expression: " + body)
            };
            new PropertyObserver(root, names, action);
        }

        private void Attach(int level, object owner)
        {
            for (int i = level; i < _owners.Length; i++)
            {
                if (_owners[i] is INotifyPropertyChanged old)
                {
                    old.PropertyChanged -= OnPropertyChanged;
                }
                _owners[i] = null;
            }
            for (int i = level; i < _names.Count && owner != null; i++)
            {
                _owners[i] = owner;
                if (owner is INotifyPropertyChanged inpc)
                {
                    inpc.PropertyChanged += OnPropertyChanged;
                }
                owner = i + 1 < _names.Count ? owner.GetType().GetProperty(_names[i])?.GetValue(owner) : null;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int level = Array.IndexOf(_owners, sender);
            if (level < 0) return;
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _names[level]) return;
            if (level + 1 < _names.Count)
            {
                Attach(level + 1, sender.GetType().GetProperty(_names[level])?.GetValue(sender));
            }
            _action();
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");
            }
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public void Execute() => _executeMethod();

        public bool CanExecute() => _canExecuteMethod();

        protected override void Execute(object parameter) => Execute();

        protected override bool CanExecute(object parameter) => CanExecute();

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecuteMethod = canExecuteExpression.Compile();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");
            }
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public void Execute(T parameter) => _executeMethod(parameter);

        public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

        protected override void Execute(object parameter) => Execute((T)parameter);

        protected override bool CanExecute(object parameter) => CanExecute((T)parameter);

        public DelegateCommand<T> ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            var canExecute = canExecuteExpression.Compile();
            _canExecuteMethod = _ => canExecute();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }
}
