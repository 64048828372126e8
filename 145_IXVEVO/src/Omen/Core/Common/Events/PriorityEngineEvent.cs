/*
 * Prism pub/sub event whose payload is a tuple of a notification, a boolean flag and a string.
 */
namespace IXVEVO.Omen.Core.Common.Events {
    using Prism.Events;
    using System;

        public class PriorityEngineEvent : PubSubEvent<Tuple<IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification, bool, string>>
        {
        }
}
