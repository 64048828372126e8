/*
 * Reads an MQTT message as an OmenBaseNotification and keeps it in the public BaseNotification
 * field. It then reacts only to the account-deleted sub-category, publishing
 * UnifiedLoginSignOutEvent to sign the user out. Any other sub-category, or a null notification,
 * is logged and otherwise ignored.
 */
namespace IXVEVO.Omen.Core.Common.Mqtt
{
    using Events;
    using Extensions;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Mqtt;
    using IXVEVO.UnifiedLogin.Events;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Prism.Events;

    public class UserAccountUpdateNotificationHelper : IUserAccountUpdateNotificationHelper
    {
        private readonly IEventAggregator _eventAggregator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>();
        /// <summary>
        /// Replaced on every call, so after a call it holds the latest notification, or null if
        /// deserialization produced none.
        /// </summary>
        public OmenBaseNotification BaseNotification;

        public void ProcessUserAccountUpdateNotificationEvent(MqttBgRevMsg revMsg)
        {
            this.LogInfo($"---------Received Message entry---------: {revMsg}");
            if (revMsg.SendParameter is JToken jtoken)
            {
                // Convert JToken to OmenBaseNotification
                BaseNotification = jtoken.ToObject<OmenBaseNotification>();
            }
            else
            {
                // Fallback for other cases
                BaseNotification = JsonConvert.DeserializeObject<OmenBaseNotification>(
                    JsonConvert.SerializeObject(revMsg.SendParameter)
                );
            }
            this.LogInfo($"---------Received notification message with category = {BaseNotification?.Category}");
            // A null notification gives a null sub-category, which matches no case, so nothing is
            // published.
            switch (BaseNotification?.SubCategory)
            {
                case string subCategory when subCategory == UserAccountUpdateSubCategory.USER_ACCOUNT_DELETED:
                    //when User Account Deleted Event is recieved, we log user out of G+O
                    this.LogInfo($"---------User account delete message received. Sending logout message---------");
                    // The event carries no payload; ?. skips it when the aggregator resolved at
                    // construction is null.
                    _eventAggregator?.GetEvent<UnifiedLoginSignOutEvent>().Publish();
                    break;
            }
        }
    }
}
