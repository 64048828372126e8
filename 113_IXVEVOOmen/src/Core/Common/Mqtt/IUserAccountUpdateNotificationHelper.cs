/*
 * Contract for handling a user account update notification carried in an MqttBgRevMsg.
 */
namespace IXVEVO.Omen.Core.Common.Mqtt
{
    using IXVEVO.Omen.Core.Common.PipeUtility;

    public interface IUserAccountUpdateNotificationHelper
    {
        void ProcessUserAccountUpdateNotificationEvent(MqttBgRevMsg revMsg);
    }
}
