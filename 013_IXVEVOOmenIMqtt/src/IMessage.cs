namespace IXVEVO.Omen.IMqtt
{
    /// <summary>
    /// Marker for anything passed between the MQTT process and its clients.
    /// </summary>
    public interface IMessage
    {
    }
}
