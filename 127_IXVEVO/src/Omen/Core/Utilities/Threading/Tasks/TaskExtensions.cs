using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Threading.Tasks
{
    /// <summary>
    /// Awaits a task and hands any exception to the caller's handler instead of throwing.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Fire-and-forget: the task is awaited without blocking the caller.
        /// </summary>
        public static async void Await(this Task task, bool continueOnCapturedContext = true, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }

        /// <summary>
        /// Awaits the task; a failure is passed to onException and the returned task completes.
        /// </summary>
        public static async Task AwaitAsync(this Task task, Action<Exception> onException = null, bool continueOnCapturedContext = false)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }
    }
}
