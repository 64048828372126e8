/*
 * Contract for handling one social notification event carried in an MqttBgRevMsg.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Core.Common.Mqtt
{
    public interface ISocialNotificationHelper
    {
        void ProcessSocialNotificationEvent(MqttBgRevMsg revMsg);
    }
}
