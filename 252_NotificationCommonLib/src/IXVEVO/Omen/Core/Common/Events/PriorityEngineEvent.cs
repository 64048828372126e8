/*
 * Declares a Prism publish/subscribe event. Its payload is a tuple of a notification, a bool flag
 * and a string, passed from publishers to subscribers.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using NotificationCommonLib;
using NotificationCommonLib.Enums;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utilities;
using Prism.Events;
using System;

namespace IXVEVO.Omen.Core.Common.Events
{
    public class PriorityEngineEvent : PubSubEvent<Tuple<NotificationCommonLib.Models.Notification, bool, string>>
    {
    }
}
