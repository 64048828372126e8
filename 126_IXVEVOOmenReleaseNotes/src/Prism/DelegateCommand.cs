using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace IXVEVO.Omen.ReleaseNotes.Prism
{
    /// <summary>
    /// A command that runs the given action; it can always execute.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _executeMethod();
    }

    /// <summary>
    /// A command that runs the given action with the command parameter; it can always execute.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _executeMethod((T)parameter);
    }
}
