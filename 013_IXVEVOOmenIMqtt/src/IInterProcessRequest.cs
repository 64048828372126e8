/*
 * Declares a message that extends IMessage with one string holding a process request.
 */
namespace IXVEVO.Omen.IMqtt
{
    public interface IInterProcessRequest : IMessage
    {
        string MqttProcessRequest { get; set; }
    }
}
