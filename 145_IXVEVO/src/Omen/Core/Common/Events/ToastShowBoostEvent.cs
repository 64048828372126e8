/*
 * Prism pub/sub event whose payload is a tuple of a notification, four strings and a handler
 * taking a ToastNotification and an object.
 */
namespace IXVEVO.Omen.Core.Common.Events {
    using Prism.Events;
    using System;
    using Windows.Foundation;
    using Windows.UI.Notifications;

    public class ToastShowBoostEvent : PubSubEvent<Tuple<IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification, string, string, string, string, TypedEventHandler<ToastNotification, object>>>
    {
    }
}
