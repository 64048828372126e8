using System;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.Extensions
{
    /// <summary>
    /// Runs work on the application's UI thread.
    /// </summary>
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Runs the action at once when called on the UI thread, else waits for the UI thread to run it.
        /// </summary>
        public static void RunOnApplicationThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
