using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class DispatcherService : IDispatcherService
    {
        public void Invoke(Action action)
        {
            // Runs synchronously on the UI thread and blocks the caller until the action finishes.
            Application.Current.Dispatcher.Invoke(action);
        }

        public Task InvokeAsync(Func<Task> action)
        {
            // The returned task completes when the inner Task returned by the delegate completes,
            // and carries its exceptions.
            return Application.Current.Dispatcher.InvokeAsync(action).Task.Unwrap();
        }
    }
}
