namespace IXVEVO.Omen.IMqtt
{
    /// <summary>
    /// The user a notification comes from.
    /// </summary>
    public interface IRequester
    {
        string UserId { get; set; }
    }
}
