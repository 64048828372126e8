// Stands in for DesktopNotifications.NotificationActivator, NotificationUserInput and
// NotificationUserInputData (Microsoft's desktop toast sample). The activator derives from
// Microsoft.Toolkit.Uwp.Notifications.NotificationActivator, which the toolkit's registration
// creates on a toast click; its activation is passed on to OnActivated with this namespace's types.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Toolkit = Microsoft.Toolkit.Uwp.Notifications;

namespace DesktopNotifications
{
    public abstract class NotificationActivator : Toolkit.NotificationActivator, NotificationActivator.INotificationActivationCallback
    {
        /// <summary>Called when a toast of this app is clicked.</summary>
        public abstract void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId);

        public sealed override void OnActivated(string arguments, Toolkit.NotificationUserInput userInput, string appUserModelId)
        {
            OnActivated(arguments, new NotificationUserInput(userInput), appUserModelId);
        }

        public void Activate(string appUserModelId, string invokedArgs, NotificationUserInputData[] data, uint dataCount)
        {
            OnActivated(invokedArgs, new NotificationUserInput(data, dataCount), appUserModelId);
        }

        /// <summary>The shell's toast activation callback (INotificationActivationCallback).</summary>
        [ComImport]
        [Guid("53E31837-6600-4A81-9395-75CFFE746F94")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComVisible(true)]
        public new interface INotificationActivationCallback
        {
            void Activate(
                [In, MarshalAs(UnmanagedType.LPWStr)] string appUserModelId,
                [In, MarshalAs(UnmanagedType.LPWStr)] string invokedArgs,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] NotificationUserInputData[] data,
                [In, MarshalAs(UnmanagedType.U4)] uint dataCount);
        }
    }

    /// <summary>One key/value entry of the user input of a toast.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NotificationUserInputData
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Key;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Value;
    }

    /// <summary>The text boxes and selections of a toast, by input id.</summary>
    public class NotificationUserInput
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        internal NotificationUserInput(NotificationUserInputData[] data, uint dataCount)
        {
            for (int i = 0; data != null && i < dataCount && i < data.Length; i++)
            {
                _values[data[i].Key] = data[i].Value;
            }
        }

        internal NotificationUserInput(Toolkit.NotificationUserInput input)
        {
            if (input != null)
            {
                foreach (var pair in input)
                {
                    _values[pair.Key] = pair.Value;
                }
            }
        }

        public string this[string key] => _values[key];
    }
}
