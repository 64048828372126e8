/*
 * Offers an awaitable check for the main window's first render and a static event for passing
 * configuration data. The await reads a TaskCompletionSource<bool> from the application properties
 * and returns false at once when none is stored.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Core.Utilities
{
    public class MainWindowContentRenderedEventHandler
    {
        public static event EventHandler EventHandler = null;

        public static async Task<bool> AwaitMainWindowContentRendered()
        {
            var isRenderedTask = (Application.Current.Properties[Constants.MAIN_CONTENT_RENDERED_SIGNAL] as System.Threading.Tasks.TaskCompletionSource<bool>);
            return isRenderedTask != null && await isRenderedTask.Task;
        }

        public void RaiseEvent(JObject obj)
        {
            EventHandler?.Invoke(this, new ConfigEventArg() { EventArg = obj });
        }

        public void RaiseEvent()
        {
            // Handlers receive null event arguments from this overload, so they cannot assume a
            // ConfigEventArg.
            EventHandler?.Invoke(this, null);
        }

        public void RaiseEvent(ConfigEventArg args)
        {
            EventHandler?.Invoke(this, args);
        }

    }
}
