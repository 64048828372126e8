/*
 * Foreground-side MQTT proxy that reacts to messages relayed from a background process through a
 * pipe server. The constructor creates the pipe server, resets its subscriptions and attaches
 * ReceiveMsg as an extra receive handler. ReceiveMsg then chooses by the message's function type:
 * it processes account-update notifications, marks the gamer handle as offensive in app settings,
 * or publishes a sign-out event for a password change.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.Omen.Core.Common.Mqtt
{
    public class MqttPipeProxy : MqttProxy
    {
        private readonly MqttFgPipeServer _mqttFgPipeServer;
        
        public MqttPipeProxy(): base()
        {
            _mqttFgPipeServer = new MqttFgPipeServer();
            _mqttFgPipeServer.ResetSubscriptions();
            _mqttFgPipeServer.AdditionalReceieveHandler += ReceiveMsg;
        }

        public void ReceiveMsg(object sender, MqttBgRevMsg revMsg)
        {
            this.LogInfo($"ReceiveMsg - {revMsg?.FuncType ?? "null"}");
            //not sure if there will be more case for Fg Process to action, hence use switch instead
            switch (revMsg.FuncType)
            {
                case "UserAccountUpdateMqttTopicPublished":
                    {
                        // A new helper is created for each account-update message and given the
                        // whole message.
                        var userAccountUpdateProcesser = new UserAccountUpdateNotificationHelper();
                        userAccountUpdateProcesser.ProcessUserAccountUpdateNotificationEvent(revMsg);
                        break;
                    }
                case "offensive_gh_deactivated_message_popup":
                    {
                        AppSettingsHelper.SetIsOffensiveGamerHandle(true);
                        break;
                    }
                case "PasswordChangedUserLogoutMqttTopicPublished":
                    {
                        this.LogInfo("Logging user out from change password.");
                        // If the service locator returns no event aggregator, the sign-out publish
                        // is skipped.
                        CommonServiceLocator.ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>()?.GetEvent<UnifiedLoginSignOutEvent>().Publish();
                        break;
                    }
                // Any other function type is ignored.
                default:
                    break;
            }
        }  
    }
}
