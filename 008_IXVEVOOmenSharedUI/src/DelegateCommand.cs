/*
 * Wraps a parameterless action and an optional parameterless predicate as a WPF ICommand. The
 * command parameter passed to CanExecute and Execute is ignored by both.
 */
using System;
using System.Windows.Input;

namespace IXVEVO.Omen.Shared.UI
{
    public class DelegateCommand : ICommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            this._execute = execute;
            this._canExecute = canExecute;
        }

        public DelegateCommand(Action execute) : this(execute, null)
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // With no predicate the command always reports that it can run.
            return this._canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            this._execute();
        }
    }
}
