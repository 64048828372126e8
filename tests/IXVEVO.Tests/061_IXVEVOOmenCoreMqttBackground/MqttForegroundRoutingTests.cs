using System.Collections.Generic;
using System.Reflection;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Mqtt.Background.Notifications;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Mqtt;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using Xunit;

namespace IXVEVO.Tests.MqttBackground
{
    // Which MQTT push messages the background forwards to the foreground app, and under which
    // function type; with user notifications switched off no toast is raised but the forwards stay.
    public class MqttForegroundRoutingTests
    {
        public class ToggleOff : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.ReturnType == typeof(bool) ? false : null;
        }

        private static OmenBaseNotification Message(string subCategory) =>
            new OmenBaseNotification("bgsys-routing", "user-1", "cloud", "ALERTS_EVENTS", subCategory, null, "100", "200",
                true, null, null, null, null);

        [Fact]
        public void ProcessNotification_ForwardsAccountEventsBySubCategory()
        {
            var sent = new List<MqttBgRevMsg>();
            var token = OmenPubSubEventBase<SendToForegroundEvent, object>.Instance.Subscribe(
                m => { if (m is MqttBgRevMsg { SendParameter: OmenBaseNotification { NotificationId: "bgsys-routing" } } msg) lock (sent) sent.Add(msg); }, true);
            try
            {
                var toggle = DispatchProxy.Create<IFeatureToggle, ToggleOff>();
                var handler = new OtherOmenNotifications();

                var deleted = Message(UserAccountUpdateSubCategory.USER_ACCOUNT_DELETED);
                handler.ProcessNotification(deleted, toggle, null);
                var offensive = Message(AlertsEventsSubCategory.OFFENSIVE_GH_DEACTIVATED);
                handler.ProcessNotification(offensive, toggle, null);
                handler.ProcessNotification(Message("SOMETHING_ELSE"), toggle, null);
                var password = Message("Password Changed");
                handler.ProcessChangePasswordNotification(password);

                Assert.Collection(sent,
                    m => { Assert.Equal("UserAccountUpdateMqttTopicPublished", m.FuncType); Assert.Same(deleted, m.SendParameter); },
                    m => { Assert.Equal("offensive_gh_deactivated_message_popup", m.FuncType); Assert.Same(offensive, m.SendParameter); },
                    m => { Assert.Equal("PasswordChangedUserLogoutMqttTopicPublished", m.FuncType); Assert.Same(password, m.SendParameter); });
            }
            finally
            {
                OmenPubSubEventBase<SendToForegroundEvent, object>.Instance.Unsubscribe(token);
            }
        }
    }
}
