using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    /// <summary>
    /// Runs work on the UI thread.
    /// </summary>
    public interface IDispatcherService
    {
        void Invoke(Action action);

        Task InvokeAsync(Func<Task> action);
    }
}
