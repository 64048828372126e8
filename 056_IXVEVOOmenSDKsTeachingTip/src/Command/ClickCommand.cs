/*
 * Execute wraps its parameter in ClickEventArgs and raises CanExecuteChanged, which the view model
 * handles as the click; CanExecute is always true.
 */
using System;
using System.Windows.Input;

namespace IXVEVO.Omen.SDKs.TeachingTip.Command
{

    public class ClickCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter)
        {
            ClickEventArgs eventArgs = new ClickEventArgs() { Data = parameter };
            CanExecuteChanged?.Invoke(this, eventArgs);
        }
    }
}
