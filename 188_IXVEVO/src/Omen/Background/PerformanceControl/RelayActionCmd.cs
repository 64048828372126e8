using System;
using System.Windows.Input;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    /// <summary>
    /// A command whose sole job is to relay its functionality to other
    /// objects by invoking delegates. The default return value for the
    /// CanExecute method is 'true'.
    /// </summary>
    public class RelayActionCmd : ICommand
    {
        private readonly Action<object> _execute;
        /// <summary>
        /// Takes no parameter, so CanExecute ignores the command parameter.
        /// </summary>
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public RelayActionCmd(Action<object> execute) : this(execute, null)
        {
        }

        public RelayActionCmd(Action<object> execute, Func<bool> canExecute)
        {
            // A command without an action is rejected up front, so Execute never has to check for
            // null.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this._execute = execute;
            this._canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // Without a canExecute delegate, the command is always enabled.
            return this._canExecute == null || this._canExecute();
        }

        public void Execute(object parameter)
        {
            this._execute(parameter);
        }

        /// <summary>
        /// Manual trigger for CanExecuteChanged event
        /// Example Usage:
        /// _myProperty = value;
        /// MyCommand.RaiseCanexecuteChanged();
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Nothing raises CanExecuteChanged automatically; callers must invoke this method
            // after any state that canExecute reads has changed.
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
