using IXVEVO.Omen.Core.Common.Enums;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using Windows.Foundation;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public static partial class Utility
    {
        /// <summary>
        /// Toast with two title lines (title1, title2) above the two content lines; empty lines
        /// after title1 are left out. Tag, group, remote id, launch string and callbacks are
        /// applied as in SendToast.
        /// </summary>
        public static void SendNewToast(string title1, string title2, string content1, string content2 = null, string imagePath = null, ToastTag tag = ToastTag.Default, bool allowTimeOut = true,
            ToastButton[] toastButtons = null, ToastScenario toastScenario = ToastScenario.Default, string remoteId = null, string toastTag = null, string toastGroup = null,
            string launchString = null, int millisecondsTimeOffset = 0,
            TypedEventHandler<ToastNotification, object> toastActivatedCallback = null,
            TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback = null,
            TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback = null)
        {
            try
            {
                var builder = new ToastContentBuilder().AddText(title1);
                foreach (var line in new[] { title2, content1, content2 })
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        builder.AddText(line);
                    }
                }
                ShowToast(builder, imagePath, tag, allowTimeOut, toastButtons, toastScenario, remoteId, toastTag, toastGroup, launchString, millisecondsTimeOffset,
                    toastActivatedCallback, toastDismissedCallback, toastFailedCallback);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SendNewToast({tag}): {ex.Message}");
            }
        }
    }
}
